// Plays the player's part for the automation component: starts it with the stand-ins, handles the
// registration switches, and given a project file plays one automation script against it.
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;
using torneTec.Veos.Common.Libraries.VeosCore.ComponentFoundation;
using torneTec.Veos.Components.AutomationFacade;
using torneTec.Veos.Components.AutomationFacade.ComAdapter;
using torneTec.Veos.Components.AutomationFacade.Entities;
using torneTec.Veos.Components.SimulationControl.Internal;

namespace AutomationFacade.Example
{
    internal static class Program
    {
        [DllImport("ole32.dll")]
        private static extern int CoCreateInstance(ref Guid classId, IntPtr outer, uint context, ref Guid interfaceId,
                                                   [MarshalAs(UnmanagedType.Interface)] out object instance);

        [DllImport("libc", EntryPoint = "_exit")]
        private static extern void ExitProcess(int status);

        [STAThread]
        private static int Main(string[] args)
        {
            ComponentContainer.Default.Add(new SimulationControlComponent());
            ComponentContainer.Default.Add(new AutomationFacadeComponent());
            ComponentContainer.Default.Startup();
            int exitCode = 0;

            if (args.Length > 0 && (args[0] == "/regserver" || args[0] == "/unregserver"))
            {
                IAutomationRegistrationUtility registration =
                    ComponentContainer.Default.GetProvidedComponentPart<IAutomationRegistrationUtility>(true);
                bool done = args[0] == "/regserver"
                    ? registration.RegisterComAutomationServer()
                    : registration.UnregisterComAutomationServer();
                exitCode = done ? 0 : 1;
            }
            else
            {
                if (args.Length > 0)
                {
                    string projectFile = Path.GetFullPath(args[0]);
                    new Thread(() => RunScript(projectFile)) { IsBackground = true }.Start();
                }

                System.Windows.Forms.Application.Run();
            }

            // The process ends here: Mono's shutdown finalizes every object in no set order, so the
            // component's finalizer could write to a console stream that is already finalized.
            ExitProcess(exitCode);
            return exitCode;
        }

        /// <summary>
        /// An automation script that connects to the running player, opens the project and quits.
        /// </summary>
        private static void RunScript(string projectFile)
        {
            Guid classId = typeof(torneTec.Veos.Components.AutomationFacade.Application.Application).GUID;
            Guid interfaceId = typeof(IApplication).GUID;
            object instance;
            Marshal.ThrowExceptionForHR(CoCreateInstance(ref classId, IntPtr.Zero, (uint)ClsCtxs.ClsCtxLocalServer,
                                                         ref interfaceId, out instance));
            IApplication application = (IApplication)instance;

            IProject project = application.Projects.Open(projectFile);
            Console.WriteLine("Version: " + application.Version);
            Console.WriteLine(project == null
                ? "Cannot open " + projectFile
                : "Project: " + project.Name + Environment.NewLine + "VPUs: " + string.Join(", ", project.Vpus.Names));
            application.Quit();
        }
    }
}
