namespace torneTec.Veos.Components.AutomationFacade
{
    /// <summary>
    /// Delegate for start events of the simulation.
    /// </summary>
    public delegate void SimulationStartedDelegate();
}
