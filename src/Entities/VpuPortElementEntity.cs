/*
 * Wraps one data element of a VPU port, exposing its indexes, the names of its port and VPU, its
 * initial value and the elements it is connected to.
 */
using System;
using System.Runtime.InteropServices;
using torneTec.Veos.Common.Entities;
using torneTec.Veos.Components.SimulationControl.Entities;
using torneTec.Veos.Components.AutomationFacade.ShareElements;
using torneTec.Veos.Components.AutomationFacade.Core;

namespace torneTec.Veos.Components.AutomationFacade.Entities 
{
    [Guid("36E01700-6379-4E53-AFF6-E6EC11F53AAB")]
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.None)]
    public class VpuPortElementEntity : AutomationEntityBase<IVpuPortDataElementEntity>, IVpuPortElementEntity
    {
        /// <summary>
        /// Public, unlike the other wrappers' constructors, so it can be created outside this
        /// assembly.
        /// </summary>
        public VpuPortElementEntity(IApplication root, IVpuPortDataElementEntity entity)
            :base(entity, root)
        {
        }

        #region IVpuPortElementEntity

        /// <summary>
        /// Reads come from InitialValue, while writes set InitialValueChangeable on the entity
        /// directly.
        /// </summary>
        public double InitialValue
        {
            get
            {
                return Entity.InitialValue;
            }

            set
            {
                Entity.InitialValueChangeable = value;
            }
        }

        public uint InternalAccessIndex
        {
            get 
            {
                return Entity.InternalAccessIndex;
            }
        }

        public uint ElementIndex
        {
            get
            {
                return Entity.ElementIndex;
            }
        }
        
        public string VpuPortName
        {
            get 
            {
                return Entity.VpuPortName;
            }
        }

        public string VpuName
        {
            get 
            {
                return Entity.VpuName;
            }
        }

        /// <summary>
        /// The returned list is owned by this element's host port, not by the element itself, and
        /// is built anew on each read.
        /// </summary>
        public IVpuPortElementEntities ConnectedTo
        {
            get 
            {
                return new VpuPortElementEntities(Root, Entity.ConnectedTo, Entity.HostVpuPort);
            }
        }

        #endregion
    }
}
