/*
 * Declares the COM-visible view of one virtual processing unit. It carries read-only descriptive
 * fields, settable drift and offset, and its bus controllers and ports as collections. Of its XCP
 * and serial settings, only the COM port id can be set.
 */
using System.Runtime.InteropServices;

namespace torneTec.Veos.Components.AutomationFacade.Entities
{
    /// <summary>
    /// A virtual processing unit of a project.
    /// </summary>
    [ComVisible(true)]
    [Guid("83AC08E2-4FF2-4027-9150-F12563A9F02A")]
    public interface IVpu
    {
        string Name { get; }

        string Author { get; }

        string Description { get; }

        string Date { get; }

        double Drift { get; set; }

        double Offset { get; set; }

        IBusControllers BusControllers { get; }

        IVpuPorts VpuPorts { get; }

        uint XcpOnEthPort1 { get; }

        uint XcpOnEthPort2 { get; }

        uint ComPortId { get; set; }

        uint SerialBaudRate { get; }
    }
}
