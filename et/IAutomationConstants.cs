using System.Runtime.InteropServices;

namespace torneTec.Veos.Components.AutomationFacade
{
    /// <summary>
    /// The center of constants.
    /// </summary>
    [ComVisible(true)]
    [Guid("797DCAA8-DFB6-4762-89ED-AE40BBCA12A6")]
    public interface IAutomationConstants : IAutomationEntityBase
    {
    }
}
