/*
 * Wraps one VPU port entity for COM clients, exposing its direction, links, description, unit and
 * data elements, and lets clients add or remove connections between data elements. Reads come
 * straight from the entity, with InitValue parsed from text. Connection changes unwrap the facade
 * element to its underlying entity and apply the change through ThreadInvokeVoid.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Runtime.InteropServices;
using torneTec.Veos.Common.Entities;
using torneTec.Veos.Components.SimulationControl.Entities;
using torneTec.Veos.Components.AutomationFacade.ShareElements;
using torneTec.Veos.Components.AutomationFacade.Core;

namespace torneTec.Veos.Components.AutomationFacade.Entities 
{
    [Guid("1B8D6931-A934-46C0-8409-35F6D5CD4566")]
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.None)]
    public class VpuPort : AutomationEntityBase<torneTec.Veos.Components.SimulationControl.Entities.IVpuPortEntity>, IVpuPort
    {
        internal VpuPort(IApplication root, torneTec.Veos.Components.SimulationControl.Entities.IVpuPortEntity entity)
            :base(entity, root)
        {
        }

        #region IVpuPort

        public string Direction
        {
            get
            {
                return Entity.Direction;
            }
        }

        public double InitValue
        {
            get 
            {
                // The entity stores the initial value as culture-invariant text; an empty value
                // reads as 0, and non-numeric text throws.
                return String.IsNullOrEmpty(Entity.InitialValue) ? 0 : Double.Parse(Entity.InitialValue, CultureInfo.InvariantCulture);
            }
        }

        /// <summary>
        /// ToArray copies the entity's targets into a new array, so changing the returned array
        /// leaves the entity's collection untouched.
        /// </summary>
        public string[] SendsTo
        {
            get 
            {
                return Entity.SendsTo.ToArray<string>();
            }
        }

        public string ReceivesFrom
        {
            get 
            { 
                return Entity.ReceivesFrom;
            }
        }

        public string Description
        {
            get 
            {
                return Entity.Description;
            }
        }

        public string Origin
        {
            get 
            { 
                return Entity.Origin;
            }
        }

        public string Unit
        {
            get 
            {
                return Entity.Unit;
            }
        }

        /// <summary>
        /// A fresh list wrapper on each read, with this port's entity as its owner.
        /// </summary>
        public IVpuPortElementEntities DataElements
        {
            get
            {
                return  new VpuPortElementEntities(Root, Entity.DataElements, Entity);
            }
        }

        #endregion

        #region IVpuPort

        /// <summary>
        /// vpuPortDataElement must be a VpuPortElementEntity created by this facade. For any other
        /// implementation the as-cast gives null, and ent.Entity, which is evaluated as an argument
        /// before ThreadInvokeVoid is entered, then throws on the caller's thread. elementIndex
        /// goes to the entity unchanged.
        /// </summary>
        public void AddVpuPortConnection(
            uint elementIndex, 
            IVpuPortElementEntity vpuPortDataElement)
        {
            VpuPortElementEntity ent = vpuPortDataElement as VpuPortElementEntity;
            this.ThreadInvokeVoid(
                (args) =>
                {
                    Entity.AddVpuPortConnection(elementIndex, ent.Entity);
                }, elementIndex, ent.Entity);
        }

        /// <summary>
        /// Follows the same unwrapping rule as AddVpuPortConnection; this overload passes only the
        /// element.
        /// </summary>
        public void RemoveVpuPortConnection(IVpuPortElementEntity vpuPortEntityElement)
        {
            VpuPortElementEntity ent = vpuPortEntityElement as VpuPortElementEntity;
            this.ThreadInvokeVoid(
                (args) =>
                {
                    Entity.RemoveVpuPortConnection(ent.Entity);
                }, ent.Entity);
        }

        /// <summary>
        /// Also follows the unwrapping rule, but passes both the source and target element indexes
        /// along with the element.
        /// </summary>
        public void RemoveVpuPortConnection(
            IVpuPortElementEntity vpuPortEntityElement, 
            uint sourcePortElementIndex, 
            uint targetPortElementIndex)
        {
            VpuPortElementEntity ent = vpuPortEntityElement as VpuPortElementEntity;
            this.ThreadInvokeVoid(
                (args) =>
                {
                    Entity.RemoveVpuPortConnection(ent.Entity, sourcePortElementIndex, targetPortElementIndex);
                }, ent.Entity, sourcePortElementIndex, targetPortElementIndex);
        }
        #endregion
    }
}
