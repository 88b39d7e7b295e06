using System;
using System.Runtime.InteropServices;

namespace torneTec.Veos.Components.AutomationFacade.Constants
{
    /// <summary>
    /// the center of constants
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    [Guid("1D314AD0-858C-4BF2-8714-E9FBAF6A987B")]
    [ComVisible(true)]
    public class AutomationConstants : ShareElements.AutomationEntityBase, IAutomationConstants
    {
        /// <summary>
        /// Central constants class
        /// </summary>
        /// <param name="app">Application object</param>
        public AutomationConstants(IApplication app) :
            base(null)
        {
            // Root is set directly because the base is constructed without an application.
            Root = app;
        }
    }
}
