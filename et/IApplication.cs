using System.Runtime.InteropServices;
using torneTec.Veos.Components.AutomationFacade.Entities;

namespace torneTec.Veos.Components.AutomationFacade
{
    /// <summary>
    /// Root of the automation object model, served to scripts by the COM class factory.
    /// </summary>
    [ComVisible(true)]
    [Guid("8B961992-6198-412F-B265-6A605905D6EB")]
    public interface IApplication
    {
        string Version { get; }

        IProjects Projects { get; }

        IApplication Root { get; }

        object Parent { get; }

        ISimulator Simulator { get; }

        IAutomationConstants Constants { get; }

        string ApplicationRootDir { get; }

        bool HideReadonlyProjectInformation { get; set; }

        bool ExportVariableDescriptionFilesAfterSaving { get; set; }

        bool Visible { get; set; }

        void Quit();
    }
}
