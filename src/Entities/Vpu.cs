/*
 * Wraps one SimulationControl VPU entity as a COM-visible automation object. Descriptive
 * properties, the XCP port numbers and the baud rate are read straight from the entity. Drift,
 * Offset and ComPortId can also be written, and those writes go through ThreadInvokeVoid with the
 * new value as argument. Bus controllers and ports are exposed as list wrappers that name this
 * VPU's entity as their owner.
 */
using System;
using System.Runtime.InteropServices;
using torneTec.Veos.Common.Entities;
using torneTec.Veos.Components.SimulationControl.Entities;
using torneTec.Veos.Components.AutomationFacade.ShareElements;
using torneTec.Veos.Components.AutomationFacade.Core;


namespace torneTec.Veos.Components.AutomationFacade.Entities 
{
    [Guid("C4C7EB85-36B1-4FFC-B0D2-1F445C301388")]
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.None)]
    public class Vpu : AutomationEntityBase<torneTec.Veos.Components.SimulationControl.Entities.IVpuEntity>, IVpu
    {
        /// <summary>
        /// root is the owning application and entity is the VPU being wrapped; both go to the base
        /// class.
        /// </summary>
        internal Vpu(IApplication root, torneTec.Veos.Components.SimulationControl.Entities.IVpuEntity entity)
            :base(entity, root)
        {
        }

        #region IVpu

        public string Author
        {
            get
            {
                return Entity.Author;
            }
        }

        public string Description
        {
            get
            {
                return Entity.Description;
            }
        }

        public string Date
        {
            get
            {
                return Entity.Date;
            }
        }

        /// <summary>
        /// Written through ThreadInvokeVoid; the value reaches the entity as given, with no range
        /// check here.
        /// </summary>
        public double Drift
        {
            get
            {
                return Entity.Drift;
            }

            set
            {
                ThreadInvokeVoid(
                (args) =>
                {
                    Entity.Drift = value;
                }, value);
            }
        }

        /// <summary>
        /// Same pattern as Drift: read directly, written through ThreadInvokeVoid with no check.
        /// </summary>
        public double Offset
        {
            get
            {
                return Entity.Offset;
            }

            set
            {
                ThreadInvokeVoid(
                (args) =>
                {
                    Entity.Offset = value;
                }, value);
            }
        }

        /// <summary>
        /// Built anew on each read over the entity's current bus controllers.
        /// </summary>
        public IBusControllers BusControllers
        {
            get 
            { 
                return new BusControllers(Root, Entity.BusControllers, this.Entity);
            }
        }

        /// <summary>
        /// Built anew on each read, with this VPU's entity as owner of the port list.
        /// </summary>
        public IVpuPorts VpuPorts
        {
            get 
            {
                return new VpuPorts(Root, Entity.VpuPorts, this.Entity);
            }
        }

        public uint XcpOnEthPort1
        {
            get 
            {
                return Entity.XcpOnEthPort1;
            }
        }

        public uint XcpOnEthPort2
        {
            get 
            {
                return Entity.XcpOnEthPort2;
            }
        }

        /// <summary>
        /// The only port number here with a setter, which goes through ThreadInvokeVoid like Drift.
        /// </summary>
        public uint ComPortId
        {
            get
            {
                return Entity.ComPortId;
            }

            set
            {
                ThreadInvokeVoid(
                (args) =>
                {
                    Entity.ComPortId = value;
                }, value);
            }
        }

        public uint SerialBaudRate
        {
            get
            {
                return Entity.SerialBaudRate;
            }
        }

        # endregion
    }
}
