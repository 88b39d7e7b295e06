namespace torneTec.Veos.Components.AutomationFacade
{
    /// <summary>
    /// Delegate for pause events of the simulation.
    /// </summary>
    public delegate void SimulationPausedDelegate();
}
