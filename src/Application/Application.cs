using System;
using System.Globalization;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using torneTec.Veos.Components.AutomationFacade.Constants;
using torneTec.Veos.Components.AutomationFacade.Entities;
using torneTec.Veos.Components.AutomationFacade.ShareElements;
using torneTec.Veos.Components.SimulationControl;
using torneTec.Veos.Libraries.EnvironmentManager;

namespace torneTec.Veos.Components.AutomationFacade.Application
{
    /// <summary>
    /// Definition of the application interface.
    /// </summary>
    [ComVisible(true),
     Guid("F86DDDE2-CCC4-4F1D-82CF-0E227BD632F7"),
     ClassInterface(ClassInterfaceType.None),
     ProgId("VeosPlayer.Application.3.0"),
     ComDefaultInterface(typeof(IApplication))]
    public class Application : IApplication
    {
        #region Member variables

        /// <summary>
        /// Backing field for simulator
        /// </summary>
        private ISimulator simulator;

        /// <summary>
        /// Backing field for constants
        /// </summary>
        private IAutomationConstants constants;

        /// <summary>
        /// Backing field for automationFacadePart
        /// </summary>
        private AutomationFacadePart automationFacadePart;

        /// <summary>
        /// Backing field for projects
        /// </summary>
        private IProjects projects;

        #endregion

        #region constructors

        /// <summary>
        /// Constructor 
        /// </summary>     
        public Application()
        {
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="automationFacadePart">Interface to the Automation Facade part</param>
        internal Application(AutomationFacadePart automationFacadePart)
        {
            // The part supplies SimulationControl, which the settings and Quit rely on.
            this.automationFacadePart = automationFacadePart;
        }

        #endregion

        #region IApplication Members

        /// <summary>
        /// Get the application version of the VEOS Player.
        /// VEOS Player version is for example "5.2".
        /// </summary>
        public string Version
        {
            get
            {
                // Formatted with one decimal and the invariant culture so the result uses a dot on
                // every system, e.g. 5.2 gives "5.2" and 5.25 gives "5.3" under the usual rounding
                // of that format.
                return
                    EnvironmentManager.Instance.ApplicationInformation.ApplicationVersionAsDouble.ToString("0.0",
                        CultureInfo.InvariantCulture);
            }
        }

        /// <summary>
        /// Access to current single instance of the type <see cref="IProjects"/>
        /// </summary>
        public IProjects Projects
        {
            get
            {
                // Created on first access and then reused, so every caller sees the same instance;
                // there is no locking, so first access from two threads at once may create two.
                if (null == this.projects)
                {
                    this.projects = new Projects(this);
                }

                return this.projects;
            }
        }

        /// <summary>
        /// Get the root of the object model.
        /// The root is always the application itself.
        /// </summary>
        public IApplication Root
        {
            get { return this; }
        }

        /// <summary>
        /// Get the parent, always null because the application object is the root of the object model.
        /// </summary>
        public object Parent
        {
            // Returning null marks this object as the top of the object model.
            get { return null; }
        }

        /// <summary>
        /// Access to current single instance of the type <see cref="ISimulator"/>
        /// </summary>
        public ISimulator Simulator
        {
            get
            {
                // Lazily created once and kept for the lifetime of this object; not guarded
                // against concurrent first access.
                if (null == this.simulator)
                {
                    this.simulator = new Simulator(this);
                }

                return this.simulator;
            }
        }

        /// <summary>
        /// Access to current single instance of the type <see cref="IAutomationConstants"/>
        /// </summary>
        public IAutomationConstants Constants
        {
            get
            {
                // Lazily created once and kept for the lifetime of this object; not guarded
                // against concurrent first access.
                if (null == this.constants)
                {
                    this.constants = new AutomationConstants(this);
                }

                return this.constants;
            }
        }

        /// <summary>
        /// Returns the application root dir of the VEOS Player
        /// </summary>
        public string ApplicationRootDir
        {
            get
            {
                return
                    torneTec.Veos.Libraries.EnvironmentManager.EnvironmentManager.Instance.ApplicationEnvironment.
                        ApplicationRootDirectory;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the Information Panel with system project information
        /// should be hidden.
        /// </summary>
        public bool HideReadonlyProjectInformation
        {
            get { return this.SimulationControl.HideReadonlyProperties; }
            set
            {
                // The value is captured by the lambda, so the arguments array is only carried
                // along and never read.
                ThreadInvokeVoid(
                    arguments =>
                    {
                        SimulationControl.HideReadonlyProperties = value;
                    }, new object[] { value });
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the Variable Description files 
        /// (Real Time Exported Variable Description Files) should be
        /// exported automatically after the model has been saved. Setting also possible
        /// if no real-time application is loaded.
        /// </summary>
        public bool ExportVariableDescriptionFilesAfterSaving
        {
            get { return this.SimulationControl.ExportVariableDescriptionFilesAfterSaving; }
            set
            {
                ThreadInvokeVoid(
                    arguments =>
                    {
                        SimulationControl.ExportVariableDescriptionFilesAfterSaving = value;
                    }, new object[] { value });
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the main window should be visible.
        /// </summary>
        public bool Visible
        {
            get { return this.SimulationControl.Visible; }
            // Unlike the other setters, Visible is assigned on the calling thread without going
            // through ThreadInvokeVoid.
            set { this.SimulationControl.Visible = value; }
        }

        #endregion

        #region internal members

        /// <summary>
        /// Access the simulation control, created by the automation facade part.
        /// </summary>
        internal ISimulationControl SimulationControl
        {
            // Requires the internal constructor; an instance made with the public constructor has
            // no part, and this throws a NullReferenceException.
            get { return this.automationFacadePart.SimulationControl; }
        }

        /// <summary>
        /// Get or sets the main application thread.
        /// </summary>
        internal Control MainThread { get; set; }

        #endregion

        #region private methods

        /// <summary>
        /// Encapsulates IApplication.Quit() called by other COM classes.
        /// </summary>
        public void Quit()
        {
            // Quit passes null arguments because the body uses none; the call blocks until the
            // work has run on the main thread.
            ThreadInvokeVoid(
                arguments =>
                {
                    // Order matters: the simulation is closed before the control is shut down, and
                    // the message loop is exited last so the first two calls still run on a live
                    // user interface thread.
                    SimulationControl.Close(true);
                    SimulationControl.ShutDown();
                    System.Windows.Forms.Application.Exit();
                }, null);
        }

        /// <summary>
        /// Invokes the passed method in the main thread
        /// </summary>
        /// <param name="method">Method to invoke.</param>
        /// <param name="arguments">Object for method arguments.</param>
        private void ThreadInvokeVoid(ThreadInvokeVoidDelegate method, object arguments)
        {
            // Invoke marshals the call onto the thread that created MainThread, so it must be set
            // before any setter or Quit runs; a null MainThread throws here.
            if (MainThread.InvokeRequired)
            {
                // The arguments object is wrapped in a one-element array so Invoke passes it as
                // the single object[] parameter of the delegate.
                MainThread.Invoke(method, new[] { arguments });
            }
            else
            {
                // On the main thread the delegate runs directly; arguments must be null or an
                // object[], otherwise the cast throws.
                method((object[])arguments);
            }
        }

        #endregion
    }
}
