using System.Runtime.InteropServices;

namespace torneTec.Veos.Components.AutomationFacade.Entities
{
    /// <summary>
    /// The projects of the application: at most the one that is open.
    /// </summary>
    [ComVisible(true)]
    [Guid("95557B67-2031-411E-A246-10227C656C26")]
    public interface IProjects
    {
        int Count { get; }

        string[] Names { get; }

        IProject Active { get; }

        IProject[] Elements { get; }

        IProject Open(string projectFileName);

        IProject Item(string nameParam);

        IProject CreateNew();
    }
}
