using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;
using torneTec.Veos.Common.Libraries.VeosCore.ComponentFoundation;
using torneTec.Veos.Components.AutomationFacade;
using torneTec.Veos.Components.AutomationFacade.ComAdapter;
using torneTec.Veos.Components.SimulationControl;
using torneTec.Veos.Components.SimulationControl.Internal;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace AutomationFacade.Tests
{
    /// <summary>
    /// Starts the player once per test run as the example does, on a UI thread of its own, and
    /// connects automation clients to it through the COM stand-in.
    /// </summary>
    internal static class Player
    {
        /// <summary>
        /// Tests rely on the name Demo and on the VPU order Engine, Brake. Both VPUs have a
        /// two-element Speed port, and the connection links element 0 of Engine's port to element 0
        /// of Brake's. The Chassis bus has no Id attribute.
        /// </summary>
        internal const string ProjectXml =
            @"<Project Name='Demo' Author='Ann' Description='Two units' Created='2026-12-14' SystemFile='demo.sdf'>
                <Configuration SimulationTime='1000' SingleStepTime='0.5' AccelerationFactor='1'/>
                <Vpu Name='Engine' Author='Ann' Description='Engine control' Date='2026-12-01' Drift='0.5' Offset='2'
                     XcpOnEthPort1='5001' XcpOnEthPort2='5002' ComPortId='3' SerialBaudRate='115200'>
                  <Port Name='Speed' Direction='Out' InitialValue='1.5' Width='2' Unit='km/h' Description='Vehicle speed' Origin='Model'/>
                  <BusController Name='Can1' Id='7' Type='CAN' ConnectedTo='Body'/>
                </Vpu>
                <Vpu Name='Brake'>
                  <Port Name='Speed' Direction='In' Width='2'/>
                </Vpu>
                <Bus Name='Body' Id='{5A7A8BCE-323D-486E-A4AD-8DBE01851100}' Type='CAN' BitsPerSecond='500000'/>
                <Bus Name='Chassis' Type='FlexRay'/>
                <Connection Source='Engine/Speed' SourceIndex='0' Target='Brake/Speed' TargetIndex='0'/>
              </Project>";

        /// <summary>
        /// This GUID is the class identifier passed to CoCreateInstance, and it is also the CLSID
        /// under which the registry test writes its keys.
        /// </summary>
        internal static readonly Guid ApplicationClassId =
            typeof(torneTec.Veos.Components.AutomationFacade.Application.Application).GUID;

        /// <summary>
        /// Lazy's default thread-safe mode runs Start only once. Its result, including false after
        /// a startup timeout, is cached for every later Connect.
        /// </summary>
        private static readonly Lazy<bool> Started = new Lazy<bool>(Start);

        internal static ISimulationControl SimulationControl
        {
            get { return ComponentContainer.Default.GetProvidedComponentPart<ISimulationControl>(false); }
        }

        /// <summary>
        /// The HRESULT is returned as the int result rather than thrown, so callers can test for
        /// specific failure codes.
        /// </summary>
        [DllImport("ole32.dll")]
        internal static extern int CoCreateInstance(ref Guid classId, IntPtr outer, uint context, ref Guid interfaceId,
                                                    [MarshalAs(UnmanagedType.Interface)] out object instance);

        /// <summary>
        /// What an automation script does to reach the running player.
        /// </summary>
        internal static IApplication Connect()
        {
            // The first call blocks until the player thread has finished startup, or fails after
            // one minute.
            Assert.True(Started.Value);
            Guid classId = ApplicationClassId;
            Guid interfaceId = typeof(IApplication).GUID;
            object instance;
            // Requests a local server, as a script in another process would. Any failing HRESULT
            // is turned into an exception.
            Marshal.ThrowExceptionForHR(CoCreateInstance(ref classId, IntPtr.Zero, (uint)ClsCtxs.ClsCtxLocalServer, ref interfaceId, out instance));
            return (IApplication)instance;
        }

        internal static string WriteProject(string xml)
        {
            // A new GUID in each file name keeps every call's file separate. The file is not
            // deleted afterwards.
            string path = Path.Combine(Path.GetTempPath(), "automation-" + Guid.NewGuid() + ".xml");
            File.WriteAllText(path, xml);
            return path;
        }

        private static bool Start()
        {
            ManualResetEvent ready = new ManualResetEvent(false);
            Thread thread = new Thread(() =>
            {
                ComponentContainer.Default.Add(new SimulationControlComponent());
                ComponentContainer.Default.Add(new AutomationFacadeComponent());
                ComponentContainer.Default.Startup();
                // Ready is signalled after Startup and before Run, so waiting callers go on as
                // soon as the components are started.
                ready.Set();
                // Run never returns. It keeps the STA thread pumping messages, which COM needs in
                // order to deliver calls to objects created on that thread.
                System.Windows.Forms.Application.Run();
            }) { IsBackground = true };
            // The apartment state has to be set before the thread starts.
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            // WaitOne returns false if startup has not signalled within a minute.
            return ready.WaitOne(TimeSpan.FromMinutes(1));
        }
    }
}
