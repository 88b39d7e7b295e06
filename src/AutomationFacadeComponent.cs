/*
 * Hosts the automation facade inside the component framework and publishes it as a COM local
 * server. CreateParts builds the facade part, ConnectRequiredInternal hands that part the
 * simulation control, and InitializeComponentsImpl creates a hidden window control on the
 * initializing thread. StartupCompletedImpl passes the part and the window to ComServerObjects,
 * which registers the class factory, and then empties the entity cache of AutomationFacadeFactory.
 * StartupCompletedImpl needs the results of both earlier steps, so it must run after them.
 */
using torneTec.Veos.Common.Libraries.VeosCore.ComponentFoundation;
using torneTec.Veos.Components.AutomationFacade.Core;
using torneTec.Veos.Components.SimulationControl;
using torneTec.Veos.Components.AutomationFacade.ComAdapter;
using System.Windows.Forms;

namespace torneTec.Veos.Components.AutomationFacade
{
    /// <summary>
    /// Implementation class of the automation interface, instantiated through component multiplexer
    /// </summary>
    [MultiPortProviderAttribute(typeof(IAutomationFacade))]
    [MultiPortConsumerAttribute(typeof(torneTec.Veos.Components.SimulationControl.ISimulationControl))]     //needed for connect between this parts
    [MultiPortProviderAttribute(typeof(IAutomationRegistrationUtility))]
    public class AutomationFacadeComponent : ComponentBase
    {
        private AutomationFacadePart automationFacadePart;
        private Control automationWindow;
        /// <summary>
        /// Kept in a field so the registration object stays reachable while the component lives;
        /// its finalizer revokes the COM class factory.
        /// </summary>
        private ComServerObjects comServerObjects;


        /// <summary>
        /// Initializes the the ConnectRequiredInternal method of the current veos.
        /// </summary>
        protected override void ConnectRequiredInternal()
        {
            this.automationFacadePart.SimulationControl = ComponentContainer.Default.GetProvidedComponentPart<ISimulationControl>(false);
        }

        /// <summary>
        /// Initializes and instantiates components automation part faccade.
        /// </summary>
        protected override void CreateParts()
        {
            this.automationFacadePart = CreateIncludedComponentPart<AutomationFacadePart>();

        }

        protected override void InitializeComponentsImpl()
        {
            automationWindow = new Control();

            // Creates the window handle now, on this thread; a WinForms control's Invoke calls run
            // on the thread that created its handle.
            automationWindow.CreateControl();
            automationWindow.Visible = false;
            base.InitializeComponentsImpl();
        }

        protected override void StartupCompletedImpl()
        {
            this.comServerObjects = new ComServerObjects(this.automationFacadePart, automationWindow);
            AutomationFacadeFactory.Instance.Clear();
            base.StartupCompletedImpl();
        }
    }
}
