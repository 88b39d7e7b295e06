/*
 * Declares the COM-visible collection of a project's buses: a count, element and name arrays,
 * lookup by name, and membership and index queries.
 */
using System.Runtime.InteropServices;

namespace torneTec.Veos.Components.AutomationFacade.Entities
{
    /// <summary>
    /// The buses of a project.
    /// </summary>
    [ComVisible(true)]
    [Guid("3274A85D-EFD2-4427-B11B-6A2C628A0E8B")]
    public interface IBuses
    {
        int Count { get; }

        IBus[] Elements { get; }

        string[] Names { get; }

        IBus Item(string nameParam);

        bool Contains(IBus element);

        int IndexOf(IBus element);
    }
}
