using System.Runtime.InteropServices;

namespace torneTec.Veos.Components.AutomationFacade
{
    /// <summary>
    /// Members shared by every automation object.
    /// </summary>
    [ComVisible(true)]
    [Guid("AC07B8EC-4445-41D4-B30D-2E5CD45E2849")]
    public interface IAutomationBase
    {
        IApplication Root { get; set; }

        void SplitPath(string path, ref string objectName, ref string retPath);
    }
}
