namespace torneTec.Veos.Components.AutomationFacade
{
    /// <summary>
    /// Port through which the player's other components reach the automation object model.
    /// </summary>
    public interface IAutomationFacade
    {
        IApplication Application { get; }
    }
}
