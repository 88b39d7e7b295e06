namespace torneTec.Veos.Components.AutomationFacade
{
    /// <summary>
    /// Delegate for resume events of the simulation.
    /// </summary>
    public delegate void SimulationResumedDelegate();
}
