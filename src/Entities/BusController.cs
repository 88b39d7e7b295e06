/*
 * Read-only COM wrapper for a bus controller entity, exposing its controller number in both
 * numeric and string form.
 */
using System.Runtime.InteropServices;
using torneTec.Veos.Components.AutomationFacade.Core;
using torneTec.Veos.Components.SimulationControl.Entities;

namespace torneTec.Veos.Components.AutomationFacade.Entities
{
    [ComVisible(true)]
    [Guid("C8305283-87DA-463B-B901-03162B4680B2")]
    [ClassInterface(ClassInterfaceType.None)]
    public class BusController : AutomationEntityBase<IBusControllerEntity>, IBusController
    {
        internal BusController(torneTec.Veos.Components.AutomationFacade.IApplication root, IBusControllerEntity entity)
            : base(entity, root)
        {
        }
        
        public uint Id
        {
            get { return Entity.ControllerId; }
        }

        public string Type
        {
            get { return Entity.Type; }
        }

        public string UniqueId
        {
            // The same ControllerId as Id, formatted as a decimal string; for example, 7 becomes
            // "7".
            get { return Entity.ControllerId.ToString(); }
        }

        public string ConnectedTo
        {
            get { return Entity.ConnectedTo; }
        }
    }
}
