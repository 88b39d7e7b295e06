/*
 * COM collection of bus controllers. All listing, lookup and wrapping comes from
 * AutomationEntityList, with an IVpuEntity as the list owner.
 */
using System.Collections.Generic;
using System.Runtime.InteropServices;
using torneTec.Veos.Components.AutomationFacade.Core;
using torneTec.Veos.Components.SimulationControl.Entities;

namespace torneTec.Veos.Components.AutomationFacade.Entities
{
    [ComDefaultInterface(typeof(IBusControllers))]
    [Guid("84C3258E-2E77-4E8A-9DF3-EED5E66052AA")]
    [ClassInterface(ClassInterfaceType.None)]
    [ComVisible(true)]
    public class BusControllers : AutomationEntityList<BusController, IBusController, IBusControllerEntity, IVpuEntity>, IBusControllers
    {
        /// <summary>
        /// The controllers are copied into the base list at construction time.
        /// </summary>
        internal BusControllers(torneTec.Veos.Components.AutomationFacade.IApplication root, IEnumerable<IBusControllerEntity> list, IVpuEntity listOwner)
            : base(root, list, listOwner)
        {
        }
    }
}
