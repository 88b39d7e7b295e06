using System;
using System.Diagnostics;
using System.IO;
using Microsoft.Win32;
using torneTec.Veos.Common.Libraries.VeosCore.ComponentFoundation;
using torneTec.Veos.Components.AutomationFacade;
using torneTec.Veos.Components.AutomationFacade.ComAdapter;
using torneTec.Veos.Components.AutomationFacade.Entities;
using torneTec.Veos.Components.AutomationFacade.Exceptions;
using IEntity = torneTec.Veos.Components.SimulationControl.Entities.IEntity;
using torneTec.Veos.Libraries.EnvironmentManager;
using Xunit;

namespace AutomationFacade.Tests
{
    public class ApplicationTests
    {
        private const string IndependentProgId = @"SOFTWARE\Classes\VeosPlayer.Application";

        /// <summary>
        /// Looked up from the same default container that Player.Start fills, so it is the
        /// registration part of the running automation facade.
        /// </summary>
        private static IAutomationRegistrationUtility Registration
        {
            get { return ComponentContainer.Default.GetProvidedComponentPart<IAutomationRegistrationUtility>(false); }
        }

        [Fact]
        public void ConnectServesTheApplicationForItsInterfacesOnlyAndStaysRegistered()
        {
            IApplication application = Player.Connect();
            Guid classId = Player.ApplicationClassId;
            object instance;

            // These are the interfaces the application should be served for: IApplication itself,
            // then IDispatch and IUnknown, whose identifiers are fixed by COM.
            foreach (Guid served in new[] { typeof(IApplication).GUID, new Guid("00020400-0000-0000-C000-000000000046"), new Guid("00000000-0000-0000-C000-000000000046") })
            {
                // A foreach variable cannot be passed by ref, so each identifier is copied into a
                // local first.
                Guid interfaceId = served;
                // Zero is S_OK. Every request has to yield the very object Connect returned, so
                // one application instance answers all three interfaces.
                Assert.Equal(0, Player.CoCreateInstance(ref classId, IntPtr.Zero, (uint)ClsCtxs.ClsCtxLocalServer, ref interfaceId, out instance));
                Assert.Same(application, instance);
            }

            Guid other = typeof(IProject).GUID;
            // Asking for an interface the application does not implement has to fail with
            // E_NOINTERFACE rather than return some other object.
            Assert.Equal(unchecked((int)0x80004002), Player.CoCreateInstance(ref classId, IntPtr.Zero, (uint)ClsCtxs.ClsCtxLocalServer, ref other, out instance));

            // Forcing a collection and running finalizers checks that the class registration is
            // held alive by something other than the test's own references. After this, Connect
            // must still hand out the same application.
            GC.Collect();
            GC.WaitForPendingFinalizers();
            Assert.Same(application, Player.Connect());
        }

        [Fact]
        public void ApplicationIsTheRootAndReportsThePlayerEnvironment()
        {
            IApplication application = Player.Connect();

            Assert.Equal("3.0", application.Version);
            Assert.Equal(Path.GetDirectoryName(typeof(EnvironmentManager).Assembly.Location), application.ApplicationRootDir);
            Assert.Same(application, application.Root);
            Assert.Null(application.Parent);
            // Reading Constants twice must return one cached object, and that object's Root leads
            // back to the application.
            Assert.Same(application.Constants, application.Constants);
            Assert.Same(application, application.Constants.Root);
        }

        [Fact]
        public void SettingsReachTheSimulationControl()
        {
            IApplication application = Player.Connect();

            // Each setting is set to true and then to false, so a setting that only ever passes
            // one value on, or ignores the value, fails in one of the two rounds.
            foreach (bool value in new[] { true, false })
            {
                application.HideReadonlyProjectInformation = value;
                application.ExportVariableDescriptionFilesAfterSaving = value;
                application.Visible = value;

                // HideReadonlyProjectInformation on the facade maps onto HideReadonlyProperties on
                // the simulation control, even though the two names differ.
                Assert.Equal(value, Player.SimulationControl.HideReadonlyProperties);
                Assert.Equal(value, Player.SimulationControl.ExportVariableDescriptionFilesAfterSaving);
                Assert.Equal(value, Player.SimulationControl.Visible);
                Assert.Equal(value, application.HideReadonlyProjectInformation);
            }
        }

        [Fact]
        public void ExampleOpensTheProjectThenQuitsAndEnds()
        {
            // The example program is looked for beside the test assembly. It gets the path of a
            // freshly written copy of ProjectXml as its only argument.
            string example = Path.Combine(Path.GetDirectoryName(typeof(Player).Assembly.Location), "AutomationFacade.Example.exe");
            // UseShellExecute has to be false for standard output to be redirected.
            ProcessStartInfo start = new ProcessStartInfo("mono", "\"" + example + "\" \"" + Player.WriteProject(Player.ProjectXml) + "\"")
            {
                UseShellExecute = false,
                RedirectStandardOutput = true
            };

            using (Process process = Process.Start(start))
            {
                // The example has one minute to open the project, print and quit. A false result
                // means it hung.
                Assert.True(process.WaitForExit(60000));
                string output = process.StandardOutput.ReadToEnd();
                Assert.Contains("Version: 3.0", output);
                Assert.Contains("Project: Demo", output);
                // The names appear in the order the Vpu elements have in ProjectXml.
                Assert.Contains("VPUs: Engine, Brake", output);
                Assert.Equal(0, process.ExitCode);
            }
        }

        [Fact]
        public void GetAutomationEntityWrapsEachPlayerEntityOnce()
        {
            IApplication application = Player.Connect();
            application.Projects.Open(Player.WriteProject(Player.ProjectXml));
            IEntity entity = Player.SimulationControl.CurrentProject;

            object wrapper = Registration.GetAutomationEntity(entity);
            Assert.Equal("Demo", ((IProject)wrapper).Name);
            // A second lookup for the same entity yields the same wrapper, and the facade's active
            // project is that wrapper too, so each player entity gets one wrapper only.
            Assert.Same(wrapper, Registration.GetAutomationEntity(entity));
            Assert.Same(wrapper, application.Projects.Active);
            // A null entity gives null instead of an exception.
            Assert.Null(Registration.GetAutomationEntity(null));

            FacadeFactoryElementNotExistException exception =
                Assert.Throws<FacadeFactoryElementNotExistException>(() => Registration.GetAutomationEntity(new UnknownEntity()));
            Assert.Contains(typeof(UnknownEntity).FullName, exception.Message);
        }

        [Fact]
        public void UnregisterRemovesTheRegistrationOrHandsTheProgIdToAnotherVersion()
        {
            string classKey = @"CLSID\" + Player.ApplicationClassId.ToString("B");
            try
            {
                // First case: only this version is registered, so unregistering removes the class
                // key and the whole version-independent ProgID.
                WriteRegistration();
                Assert.True(Registration.UnregisterComAutomationServer());
                Assert.Null(Registry.ClassesRoot.OpenSubKey(classKey));
                Assert.Null(Registry.LocalMachine.OpenSubKey(IndependentProgId));

                WriteRegistration();
                // Second case: a 2.0 ProgID with its own CLSID is added beside the keys this
                // version writes.
                Registry.LocalMachine.CreateSubKey(IndependentProgId + @".2.0\CLSID").SetValue(null, "{OTHER}");
                Assert.True(Registration.UnregisterComAutomationServer());
                Assert.Null(Registry.ClassesRoot.OpenSubKey(classKey));
                // Instead of being deleted, the version-independent ProgID is pointed at the 2.0
                // ProgID and takes over its CLSID. The third argument makes the CurVer comparison
                // ignore case.
                Assert.Equal("VeosPlayer.Application.2.0", (string)Registry.LocalMachine.OpenSubKey(IndependentProgId + @"\CurVer").GetValue(null), true);
                Assert.Equal("{OTHER}", Registry.LocalMachine.OpenSubKey(IndependentProgId + @"\CLSID").GetValue(null));

                // A version-independent ProgID that names another version is left as it is.
                Assert.True(Registration.UnregisterComAutomationServer());
                Assert.Equal("VeosPlayer.Application.2.0", (string)Registry.LocalMachine.OpenSubKey(IndependentProgId + @"\CurVer").GetValue(null), true);
            }
            finally
            {
                // Passing false means a missing key raises no error, so cleanup works whichever
                // keys the assertions left behind.
                Registry.LocalMachine.DeleteSubKeyTree(IndependentProgId, false);
                Registry.LocalMachine.DeleteSubKeyTree(IndependentProgId + ".2.0", false);
            }
        }

        [Fact]
        public void SplitPathSplitsAtTheFirstSlash()
        {
            IAutomationConstants constants = Player.Connect().Constants;
            string objectName = null, retPath = null;

            // Only the first slash splits, so "Speed/0" stays whole in retPath.
            constants.SplitPath("Engine/Speed/0", ref objectName, ref retPath);
            Assert.Equal("Engine", objectName);
            Assert.Equal("Speed/0", retPath);

            // With no slash the whole path becomes the object name and retPath is set to the empty
            // string. The values from the previous call do not remain.
            constants.SplitPath("Engine", ref objectName, ref retPath);
            Assert.Equal("Engine", objectName);
            Assert.Equal(string.Empty, retPath);
        }

        private static void WriteRegistration()
        {
            Registry.ClassesRoot.CreateSubKey(@"CLSID\" + Player.ApplicationClassId.ToString("B") + @"\LocalServer32");
            // The CLSID value is written in braces and upper case, as the registration of this
            // version would appear.
            Registry.LocalMachine.CreateSubKey(IndependentProgId + @"\CLSID").SetValue(null, Player.ApplicationClassId.ToString("B").ToUpper());
            Registry.LocalMachine.CreateSubKey(IndependentProgId + @"\CurVer").SetValue(null, "VeosPlayer.Application.3.0");
        }

        /// <summary>
        /// Implements the player's IEntity but is no entity type the facade maps, so
        /// GetAutomationEntity has no wrapper to build for it.
        /// </summary>
        private class UnknownEntity : IEntity
        {
            public string Name
            {
                get { return "Unknown"; }
            }
        }
    }
}
