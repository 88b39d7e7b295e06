using torneTec.Veos.Components.SimulationControl.Entities;

namespace torneTec.Veos.Components.AutomationFacade
{
    /// <summary>
    /// Port through which the player registers the COM server and wraps its entities for automation.
    /// </summary>
    public interface IAutomationRegistrationUtility
    {
        bool RegisterComAutomationServer();

        bool UnregisterComAutomationServer();

        object GetAutomationEntity(IEntity entityBase);
    }
}
