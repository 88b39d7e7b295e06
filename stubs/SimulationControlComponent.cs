// Stand-in for the player's simulation control component: it owns the current project, reads and
// writes project files, keeps the player's settings and runs a simulator on a timer.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using System.Xml.Linq;
using torneTec.Veos.Common.Libraries.VeosCore.ComponentFoundation;
using torneTec.Veos.Components.SimulationControl.Entities;
using torneTec.Veos.Components.SimulationControl.Internal.Entities;

namespace torneTec.Veos.Components.SimulationControl.Internal
{
    [MultiPortProvider(typeof(ISimulationControl))]
    public class SimulationControlComponent : ComponentBase
    {
        protected internal override void CreateParts()
        {
            CreateIncludedComponentPart<SimulationControlPart>();
        }
    }

    /// <summary>
    /// The simulator's states are Disconnected, Ready, Running and Paused. An event is raised on the
    /// thread that causes it: within the call that starts, resumes, steps or pauses the simulator,
    /// and on the timer thread for a run that completes or reaches its break time.
    /// </summary>
    internal class SimulationControlPart : ISimulationControl
    {
        private const int TickMilliseconds = 20;

        private readonly object sync = new object();
        private readonly Stopwatch clock = Stopwatch.StartNew();
        private readonly Timer timer;
        private Project currentProject;
        private string projectPath;
        private string savedForm;
        private double lastTick;

        public SimulationControlPart()
        {
            SimulatorState = "Disconnected";
            timer = new Timer(Tick, null, TickMilliseconds, TickMilliseconds);
        }

        public event SimulationNotificationHandler SimulationStarted;

        public event SimulationNotificationHandler SimulationCompleted;

        public event SimulationNotificationHandler SimulationPaused;

        public event SimulationNotificationHandler SimulationResumedFromPause;

        public bool HideReadonlyProperties { get; set; }

        public bool ExportVariableDescriptionFilesAfterSaving { get; set; }

        public bool Visible { get; set; }

        public IProject CurrentProject
        {
            get { return currentProject; }
        }

        /// <summary>
        /// True when the current project's form differs from the one last opened or saved.
        /// </summary>
        public bool IsDirty
        {
            get { return currentProject != null && currentProject.Write().ToString() != savedForm; }
        }

        public string SimulatorState { get; private set; }

        public double SimulationTime { get; private set; }

        public bool Open(string path)
        {
            Project project;

            try
            {
                project = Project.Read(XElement.Load(path));
            }
            catch (Exception)
            {
                return false;
            }

            SetProject(project, path);
            return true;
        }

        public bool New()
        {
            SetProject(new Project(), null);
            return true;
        }

        public void Save(string path)
        {
            XElement form = currentProject.Write();
            form.Save(path);
            savedForm = form.ToString();
            projectPath = path;
        }

        public void Close(bool discardChanges)
        {
            if (!discardChanges && projectPath != null)
            {
                Save(projectPath);
            }

            SetProject(null, null);
        }

        public IEnumerable<IVpuEntity> GetVpusFromOsa(string path)
        {
            return Project.Read(XElement.Load(path)).Vpus;
        }

        public bool Download()
        {
            lock (sync)
            {
                if (currentProject == null || (SimulatorState != "Disconnected" && SimulatorState != "Ready"))
                {
                    return false;
                }

                SimulatorState = "Ready";
                SimulationTime = 0;
                return true;
            }
        }

        public bool Start()
        {
            lock (sync)
            {
                SimulationProgress progress;

                if (SimulatorState == "Ready")
                {
                    SimulationTime = 0;
                    progress = SimulationProgress.SimulationStarted;
                }
                else if (SimulatorState == "Paused")
                {
                    progress = SimulationProgress.SimulationResumedFromPause;
                }
                else
                {
                    return false;
                }

                SimulatorState = "Running";
                lastTick = clock.Elapsed.TotalSeconds;
                Raise(progress);
                return true;
            }
        }

        public bool Step()
        {
            lock (sync)
            {
                if (SimulatorState == "Ready")
                {
                    SimulationTime = 0;
                }
                else if (SimulatorState != "Paused")
                {
                    return false;
                }

                MoveTo(SimulationTime + currentProject.Configuration.SingleStepTime, true);
                return true;
            }
        }

        public bool Pause()
        {
            lock (sync)
            {
                if (SimulatorState != "Running")
                {
                    return false;
                }

                SimulatorState = "Paused";
                Raise(SimulationProgress.SimulationPaused);
                return true;
            }
        }

        public bool Stop()
        {
            lock (sync)
            {
                if (SimulatorState == "Disconnected")
                {
                    return false;
                }

                SimulatorState = "Ready";
                SimulationTime = 0;
                return true;
            }
        }

        public void ShutDown()
        {
            timer.Dispose();
        }

        private void SetProject(Project project, string path)
        {
            lock (sync)
            {
                currentProject = project;
                projectPath = path;
                savedForm = project == null ? null : project.Write().ToString();
                SimulatorState = "Disconnected";
                SimulationTime = 0;
            }
        }

        /// <summary>
        /// Moves the simulation time on: the run completes at SimulationTime, and pauses at BreakAtTime
        /// when it passes it, or after a step.
        /// </summary>
        private void MoveTo(double time, bool step)
        {
            ProjectConfiguration configuration = currentProject.Configuration;

            if (time >= configuration.SimulationTime)
            {
                SimulationTime = configuration.SimulationTime;
                SimulatorState = "Ready";
                Raise(SimulationProgress.SimulationCompleted);
                return;
            }

            bool breaks = configuration.BreakAtTime > SimulationTime && configuration.BreakAtTime <= time;
            SimulationTime = breaks && !step ? configuration.BreakAtTime : time;

            if (breaks || step)
            {
                SimulatorState = "Paused";
                Raise(SimulationProgress.SimulationPaused);
            }
        }

        private void Raise(SimulationProgress progress)
        {
            SimulationNotificationHandler handler =
                progress == SimulationProgress.SimulationStarted ? SimulationStarted :
                progress == SimulationProgress.SimulationCompleted ? SimulationCompleted :
                progress == SimulationProgress.SimulationPaused ? SimulationPaused : SimulationResumedFromPause;

            if (handler != null)
            {
                handler();
            }
        }

        private void Tick(object state)
        {
            lock (sync)
            {
                double now = clock.Elapsed.TotalSeconds;

                if (SimulatorState == "Running")
                {
                    MoveTo(SimulationTime + (now - lastTick) * currentProject.Configuration.AccelerationFactor, false);
                }

                lastTick = now;
            }
        }
    }
}
