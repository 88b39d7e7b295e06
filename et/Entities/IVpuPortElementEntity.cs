/*
 * Declares the COM-visible view of one data element of a port: its name and indexes, owning port
 * and VPU, settable initial value, and connected elements.
 */
using System.Runtime.InteropServices;

namespace torneTec.Veos.Components.AutomationFacade.Entities
{
    /// <summary>
    /// One data element of a port.
    /// </summary>
    [ComVisible(true)]
    [Guid("6D3219BA-23DD-4678-96BF-F1E1408DB804")]
    public interface IVpuPortElementEntity
    {
        string Name { get; }

        double InitialValue { get; set; }

        uint InternalAccessIndex { get; }

        uint ElementIndex { get; }

        string VpuPortName { get; }

        string VpuName { get; }

        IVpuPortElementEntities ConnectedTo { get; }
    }
}
