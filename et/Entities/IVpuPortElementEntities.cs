using System.Runtime.InteropServices;

namespace torneTec.Veos.Components.AutomationFacade.Entities
{
    /// <summary>
    /// Data elements of a port, or the elements connected to one.
    /// </summary>
    [ComVisible(true)]
    [Guid("E731CE55-99A4-41BE-AE48-08FE8752F097")]
    public interface IVpuPortElementEntities
    {
        int Count { get; }

        IVpuPortElementEntity[] Elements { get; }

        string[] Names { get; }

        IVpuPortElementEntity Item(string nameParam);

        bool Contains(IVpuPortElementEntity element);

        int IndexOf(IVpuPortElementEntity element);
    }
}
