/*
 * Declares the COM-visible collection of a VPU's bus controllers: a count, the controllers and
 * their names as arrays, lookup by name, and membership and position queries.
 */
using System.Runtime.InteropServices;

namespace torneTec.Veos.Components.AutomationFacade.Entities
{
    /// <summary>
    /// The bus controllers of a VPU.
    /// </summary>
    [ComVisible(true)]
    [Guid("F60A5B04-5EEB-4650-9DB3-77640A611AF6")]
    public interface IBusControllers
    {
        int Count { get; }

        IBusController[] Elements { get; }

        string[] Names { get; }

        IBusController Item(string nameParam);

        bool Contains(IBusController element);

        int IndexOf(IBusController element);
    }
}
