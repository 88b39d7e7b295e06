/*
 * Read-only COM wrapper that passes a bus entity's bit rate, type and id through on each access.
 */
using System;
using System.Runtime.InteropServices;
using torneTec.Veos.Components.AutomationFacade.Core;
using torneTec.Veos.Components.SimulationControl.Entities;

namespace torneTec.Veos.Components.AutomationFacade.Entities
{
    [ClassInterface(ClassInterfaceType.None)]
    [Guid("87D394BD-5F0C-4EB2-AEEE-FD57ABD4C2B3")]
    [ComVisible(true)]
    public class Bus : AutomationEntityBase<IBusEntity>, IBus
    {
        /// <summary>
        /// The root is forwarded to the base, which stores it for the factory and thread
        /// marshalling.
        /// </summary>
        internal Bus(torneTec.Veos.Components.AutomationFacade.IApplication root, IBusEntity entity)
            : base(entity, root)
        {
        }

        public uint BitsPerSecond
        {
            get { return Entity.BitsPerSecond; }
        }

        public string Type
        {
            get { return Entity.Type; }
        }
 
        public Guid Id
        {
            get { return Entity.Id; }
        }
    }
}
