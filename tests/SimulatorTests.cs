/*
 * Drives the simulator through its lifecycle on the sample project. Start fails before Download;
 * after that it starts the run, and Pause, Step, resume through Start, and Stop each return true.
 * A short configured simulation time then lets a run finish, and the test waits up to 30 seconds
 * for OnSimulationCompleted.
 */
using System;
using System.Threading;
using torneTec.Veos.Components.AutomationFacade;
using torneTec.Veos.Components.AutomationFacade.Entities;
using Xunit;

namespace AutomationFacade.Tests
{
    public class SimulatorTests
    {
        [Fact]
        public void SimulatorDownloadsRunsPausesStepsResumesStopsAndCompletes()
        {
            IApplication application = Player.Connect();
            IProject project = application.Projects.Open(Player.WriteProject(Player.ProjectXml));
            ISimulator simulator = application.Simulator;
            int started = 0, resumed = 0;
            // The completion handler sets this event, and WaitOne returns false after 30 seconds,
            // which fails the test instead of letting it hang.
            ManualResetEvent completed = new ManualResetEvent(false);
            simulator.OnSimulationStarted += () => started++;
            simulator.OnSimulationResumed += () => resumed++;
            simulator.OnSimulationCompleted += (errorState, message) => completed.Set();

            // Start returns false until Download has succeeded.
            Assert.False(simulator.Start());
            Assert.True(simulator.Download());
            Assert.True(simulator.Start());
            Assert.Equal(1, started);
            Assert.Equal("Running", simulator.SimulatorState);

            Assert.True(simulator.Pause());
            double time = simulator.CurrentSimulationTime;
            Assert.True(simulator.Step());
            // One step while paused advances the simulation time by exactly 0.5.
            Assert.Equal(time + 0.5, simulator.CurrentSimulationTime);
            // Start on a paused simulation resumes it and raises OnSimulationResumed.
            Assert.True(simulator.Start());
            Assert.Equal(1, resumed);
            Assert.True(simulator.Stop());
            Assert.Equal("Ready", simulator.SimulatorState);
            // Stop returns the simulator to Ready and resets the time to 0.
            Assert.Equal(0, simulator.CurrentSimulationTime);

            // The change made through the project configuration is short enough that the next run
            // completes and raises OnSimulationCompleted.
            project.Configuration.SimulationTime = 0.3;
            Assert.True(simulator.Start());
            Assert.True(completed.WaitOne(TimeSpan.FromSeconds(30)));
        }
    }
}
