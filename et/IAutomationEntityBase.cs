using System.Runtime.InteropServices;

namespace torneTec.Veos.Components.AutomationFacade
{
    /// <summary>
    /// Automation object that stands for an entity of the simulation.
    /// </summary>
    [ComVisible(true)]
    [Guid("0A29B270-4C8B-4B86-AEBA-7BACF518281A")]
    public interface IAutomationEntityBase : IAutomationBase
    {
    }
}
