/*
 * Declares the COM-visible collection of a project's VPUs: a count, element and name arrays,
 * lookup by name, and membership and index queries.
 */
using System.Runtime.InteropServices;

namespace torneTec.Veos.Components.AutomationFacade.Entities
{
    /// <summary>
    /// The VPUs of a project.
    /// </summary>
    [ComVisible(true)]
    [Guid("198B7101-B291-4343-ACC9-2CBCD8B7373B")]
    public interface IVpus
    {
        int Count { get; }

        IVpu[] Elements { get; }

        string[] Names { get; }

        IVpu Item(string nameParam);

        bool Contains(IVpu element);

        int IndexOf(IVpu element);
    }
}
