/*
 * Common base for automation objects: it holds the application root, splits slash-separated paths,
 * and runs delegates on the root application's MainThread when the caller is on another thread.
 */
using System.Runtime.InteropServices;
using torneTec.Veos.Components.AutomationFacade.Application;

namespace torneTec.Veos.Components.AutomationFacade.ShareElements
{
    [ComVisible(true)]
    [Guid("A4CEBC69-606C-47D8-840E-B3EFD743A405")]
    [ClassInterface(ClassInterfaceType.None)]
    public abstract class AutomationBase : IAutomationBase
    {
        #region Constructor

        protected AutomationBase()
        {
        }
 
        protected AutomationBase(IApplication root)
        {
            Root = root;
        }

        #endregion

        public IApplication Root { get; set; }

        /// <summary>
        /// Splits at the first '/': "a/b/c" gives objectName "a" and retPath "b/c". Without a
        /// slash, the whole path becomes objectName and retPath is empty. A null path throws.
        /// </summary>
        public void SplitPath(string path, ref string objectName, ref string retPath)
        {
            int splitterPosition = path.IndexOf('/');

            if (splitterPosition > -1)
            {
                objectName = path.Substring(0, splitterPosition);
                retPath = path.Substring(splitterPosition + 1);
            }
            else
            {
                objectName = path;
                retPath = string.Empty;
            }
        }

        /// <summary>
        /// Requires Root to be an Application.Application, or the cast throws. The arguments array
        /// is wrapped in a one-element array, so Invoke passes it as the delegate's single
        /// parameter instead of spreading it into separate arguments.
        /// </summary>
        protected object ThreadInvoke(ThreadInvokeDelegate method, params object[] arguments)
        {
            if (((Application.Application)Root).MainThread.InvokeRequired)
            {
                return ((Application.Application)Root).MainThread.Invoke(method, new []{arguments});
            }

            return method(arguments);
        }

        protected void ThreadInvokeVoid(ThreadInvokeVoidDelegate method, params object[] arguments)
        {
            if (((Application.Application)Root).MainThread.InvokeRequired)
            {
                ((Application.Application)Root).MainThread.Invoke(method, new []{arguments});
            }
            else
            {
                // Already on the owning thread, so the delegate runs directly.
                method(arguments);
            }
        }
    }
}
