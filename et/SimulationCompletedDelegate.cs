namespace torneTec.Veos.Components.AutomationFacade
{
    /// <summary>
    /// Delegate for completion events of the simulation.
    /// </summary>
    /// <param name="errorState">Error state information (default to 'None').</param>
    /// <param name="message">Additional explaining message.</param>
    public delegate void SimulationCompletedDelegate(string errorState, string message);
}
