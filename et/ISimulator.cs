/*
 * Declares the COM-visible control of a simulation run. Its methods download, start, step, stop
 * and pause a run, each returning a bool. It reports the simulator state and current simulation
 * time as read-only values, and raises events when a run starts, completes, pauses or resumes.
 */
using System.Runtime.InteropServices;

namespace torneTec.Veos.Components.AutomationFacade
{
    /// <summary>
    /// Controls the simulation of the active project.
    /// </summary>
    [ComVisible(true)]
    [Guid("A7FAC2A9-5315-4F66-A607-2C4A19025E94")]
    public interface ISimulator
    {
        event SimulationStartedDelegate OnSimulationStarted;

        event SimulationCompletedDelegate OnSimulationCompleted;

        event SimulationPausedDelegate OnSimulationPaused;

        event SimulationResumedDelegate OnSimulationResumed;

        string SimulatorState { get; }

        double CurrentSimulationTime { get; }

        bool Download();

        bool Start();

        bool Step();

        bool Stop();

        bool Pause();
    }
}
