namespace torneTec.Veos.Components.AutomationFacade
{
    /// <summary>
    /// Delegate for progress change events.
    /// </summary>
    /// <param name="time">simulation time.</param>
    /// <param name="percent">progress in percent.</param>
    public delegate void SimulationProgressChangedDelegate(double time, int percent);
}
