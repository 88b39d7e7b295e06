/*
 * Declares the COM-visible collection of a VPU's ports, giving a count, element and name arrays,
 * lookup by name, and membership and index queries.
 */
using System.Runtime.InteropServices;

namespace torneTec.Veos.Components.AutomationFacade.Entities
{
    /// <summary>
    /// The ports of a VPU.
    /// </summary>
    [ComVisible(true)]
    [Guid("3734A206-1A8F-4056-BB56-6551CEA30EC0")]
    public interface IVpuPorts
    {
        int Count { get; }

        IVpuPort[] Elements { get; }

        string[] Names { get; }

        IVpuPort Item(string nameParam);

        bool Contains(IVpuPort element);

        int IndexOf(IVpuPort element);
    }
}
