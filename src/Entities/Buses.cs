/*
 * COM collection of buses. It inherits all listing and lookup from AutomationEntityList, with the
 * simulation project as the list owner.
 */
using System.Collections.Generic;
using System.Runtime.InteropServices;
using torneTec.Veos.Components.AutomationFacade.Core;
using torneTec.Veos.Components.SimulationControl.Entities;

namespace torneTec.Veos.Components.AutomationFacade.Entities
{
    [ComVisible(true)]
    [Guid("EA5D8FB9-B94F-442E-9E4E-821816181DD8")]
    [ClassInterface(ClassInterfaceType.None)]
    [ComDefaultInterface(typeof(IBuses))]
    public class Buses : AutomationEntityList<Bus, IBus, IBusEntity, torneTec.Veos.Components.SimulationControl.Entities.IProject>, IBuses
    {
        /// <summary>
        /// The buses are copied into the base list at construction time, so later project changes
        /// are not reflected.
        /// </summary>
        internal Buses(torneTec.Veos.Components.AutomationFacade.IApplication root, IEnumerable<IBusEntity> list, torneTec.Veos.Components.SimulationControl.Entities.IProject listOwner)
            : base(root, list, listOwner)
        {
        }
    }
}
