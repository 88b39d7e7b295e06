/*
 * Gives COM clients, under a fixed interface GUID, read-only name, numeric id, type, unique id and
 * connection text of one bus controller; no member sets them.
 */
using System.Runtime.InteropServices;

namespace torneTec.Veos.Components.AutomationFacade.Entities
{
    /// <summary>
    /// A bus controller of a VPU.
    /// </summary>
    [ComVisible(true)]
    [Guid("9EA72C84-480D-459E-951B-5B437F8F35DF")]
    public interface IBusController
    {
        string Name { get; }

        uint Id { get; }

        string Type { get; }

        string UniqueId { get; }

        string ConnectedTo { get; }
    }
}
