/*
 * Tests the automation facade's project model against the sample project the Player helper writes.
 * The tests cover opening and creating projects, reading and changing values on projects, units,
 * buses, ports and data elements, saving and closing, importing units from a second file, and
 * making or removing port connections. The expectations describe that sample: units Engine and
 * Brake, buses Body and Chassis, and a link from Engine/Speed to Brake/Speed. The Open helper
 * gives each test a freshly written copy of the sample, and the Port helper reaches the port named
 * Speed that both units carry.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Threading;
using torneTec.Veos.Components.AutomationFacade;
using torneTec.Veos.Components.AutomationFacade.Entities;
using Xunit;

namespace AutomationFacade.Tests
{
    public class ProjectTests
    {
        /// <summary>
        /// Second project used only by the import test. The import test expects its Brake to
        /// replace the sample's Brake, so Engine's link is lost and the Speed port keeps just one
        /// data element. Its Spare bus is connected to no controller and is never imported.
        /// </summary>
        private const string ImportXml =
            @"<Project Name='Parts'>
                <Vpu Name='Gearbox'><BusController Name='Can3' Id='9' ConnectedTo='Drive'/></Vpu>
                <Vpu Name='Brake'><Port Name='Speed' Direction='In'/></Vpu>
                <Bus Name='Drive'/>
                <Bus Name='Spare'/>
              </Project>";

        /// <summary>
        /// xUnit builds a new class instance for each test, so every test gets its own connection
        /// from Player.Connect.
        /// </summary>
        private readonly IApplication application = Player.Connect();

        [Fact]
        public void ProjectsHoldTheOpenedOrNewProject()
        {
            IProjects projects = application.Projects;
            // Open returns the opened project and makes it the active one.
            IProject project = projects.Open(Player.WriteProject(Player.ProjectXml));

            Assert.Same(project, projects.Active);
            Assert.Equal(1, projects.Count);
            Assert.Equal(new[] { "Demo" }, projects.Names);
            Assert.Same(project, projects.Item("Demo"));
            // Item looks names up case-sensitively, so "demo" does not find "Demo" and returns
            // null rather than throwing.
            Assert.Null(projects.Item("demo"));
            Assert.Same(project, projects.Elements.Single());
            // Opening a path that does not exist is expected to return null instead of throwing.
            Assert.Null(projects.Open(Player.WriteProject(Player.ProjectXml) + ".missing"));

            // CreateNew makes the new, empty project the active one.
            IProject created = projects.CreateNew();
            Assert.Same(created, projects.Active);
            Assert.Equal(0, created.Vpus.Count);
        }

        [Fact]
        public void ProjectValuesComeFromTheFileAndChange()
        {
            IProject project = Open();
            Assert.Equal("Ann", project.ProjectAuthor);
            Assert.Equal("Two units", project.ProjectDescription);
            Assert.Equal("2026-12-14", project.ProjectDate);
            Assert.Equal("demo.sdf", project.SystemFile);
            // A freshly opened project is not modified, and any of the setters below marks it
            // modified.
            Assert.False(project.IsModified);

            project.Name = "Renamed";
            project.ProjectAuthor = "Bob";
            project.ProjectDescription = "Changed";
            Assert.Equal("Renamed", project.Name);
            Assert.Equal("Bob", project.ProjectAuthor);
            Assert.Equal("Changed", project.ProjectDescription);
            Assert.True(project.IsModified);
        }

        [Fact]
        public void SaveWritesTheChangesAndCloseSavesOrDiscardsThem()
        {
            string file = Player.WriteProject(Player.ProjectXml);
            string copy = file + ".saved.xml";
            IProject project = application.Projects.Open(file);
            project.ProjectAuthor = "Saved";
            // Saving to another path clears IsModified, and reopening the copy shows the new
            // author, so Save writes to the given path.
            project.Save(copy);
            Assert.False(project.IsModified);
            Assert.Equal("Saved", application.Projects.Open(copy).ProjectAuthor);

            project = application.Projects.Open(file);
            project.ProjectAuthor = "Kept";
            // Close(true) writes the change back to the opened file and removes the project,
            // leaving no active project. Close(false) below drops the change, so the file keeps
            // "Kept".
            project.Close(true);
            Assert.Equal(0, application.Projects.Count);
            Assert.Null(application.Projects.Active);
            Assert.Empty(application.Projects.Elements);

            project = application.Projects.Open(file);
            Assert.Equal("Kept", project.ProjectAuthor);
            project.ProjectAuthor = "Dropped";
            project.Close(false);
            Assert.Equal("Kept", application.Projects.Open(file).ProjectAuthor);
        }

        [Fact]
        public void ConfigurationValuesAreSetAndReadBack()
        {
            ISimulationConfiguration configuration = Open().Configuration;
            // The sample file sets the simulation time to 1000.
            Assert.Equal(1000, configuration.SimulationTime);

            configuration.SimulationTime = 12;
            configuration.BreakAtTime = 3;
            // 0.25 is exactly representable as a double, so the exact Assert.Equal below is
            // reliable.
            configuration.SingleStepTime = 0.25;
            configuration.AccelerationFactor = 2;
            configuration.EnableSimulationLog = true;
            configuration.EnableBusSimulationLog = true;

            Assert.Equal(12, configuration.SimulationTime);
            Assert.Equal(3, configuration.BreakAtTime);
            Assert.Equal(0.25, configuration.SingleStepTime);
            Assert.Equal(2, configuration.AccelerationFactor);
            Assert.True(configuration.EnableSimulationLog);
            Assert.True(configuration.EnableBusSimulationLog);
        }

        [Fact]
        public void VpusListTheFilesUnitsWithTheirValues()
        {
            IProject project = Open();
            IVpus vpus = project.Vpus;
            Assert.Equal(2, vpus.Count);
            // Names keep the order of the units in the file, and lookups by name are
            // case-sensitive.
            Assert.Equal(new[] { "Engine", "Brake" }, vpus.Names);
            Assert.Equal(vpus.Names, vpus.Elements.Select(vpu => vpu.Name));
            Assert.Null(vpus.Item("engine"));

            IVpu brake = project.Vpus.Item("Brake");
            Assert.True(vpus.Contains(brake));
            Assert.Equal(1, vpus.IndexOf(brake));
            // IndexOf is expected to return -1 for null rather than throw.
            Assert.Equal(-1, vpus.IndexOf(null));

            IVpu engine = vpus.Item("Engine");
            Assert.Equal("Ann", engine.Author);
            Assert.Equal("Engine control", engine.Description);
            Assert.Equal("2026-12-01", engine.Date);
            Assert.Equal(0.5, engine.Drift);
            Assert.Equal(2, engine.Offset);
            // The u suffix makes Assert.Equal compare as uint, matching the unsigned port, id and
            // baud rate properties.
            Assert.Equal(5001u, engine.XcpOnEthPort1);
            Assert.Equal(5002u, engine.XcpOnEthPort2);
            Assert.Equal(3u, engine.ComPortId);
            Assert.Equal(115200u, engine.SerialBaudRate);

            engine.Drift = 1.25;
            // Offset is signed and accepts a negative value, unlike the unsigned ComPortId.
            engine.Offset = -4;
            engine.ComPortId = 8;
            Assert.Equal(1.25, engine.Drift);
            Assert.Equal(-4, engine.Offset);
            Assert.Equal(8u, engine.ComPortId);
        }

        [Fact]
        public void BusesAndBusControllersComeFromTheFile()
        {
            IProject project = Open();
            Assert.Equal(new[] { "Body", "Chassis" }, project.Buses.Names);
            IBus body = project.Buses.Item("Body");
            Assert.Equal(500000u, body.BitsPerSecond);
            Assert.Equal("CAN", body.Type);
            // The bus id is read from the file as a Guid.
            Assert.Equal(new Guid("5A7A8BCE-323D-486E-A4AD-8DBE01851100"), body.Id);

            IBusController controller = project.Vpus.Item("Engine").BusControllers.Elements.Single();
            Assert.Equal("Can1", controller.Name);
            Assert.Equal(7u, controller.Id);
            // UniqueId is the numeric Id 7 rendered as a string.
            Assert.Equal("7", controller.UniqueId);
            Assert.Equal("CAN", controller.Type);
            Assert.Equal("Body", controller.ConnectedTo);
        }

        [Fact]
        public void PortsAndDataElementsComeFromTheFile()
        {
            IProject project = Open();
            IVpuPort speed = Port(project, "Engine");
            Assert.Equal("Out", speed.Direction);
            Assert.Equal(1.5, speed.InitValue);
            Assert.Equal(0, Port(project, "Brake").InitValue);
            CultureInfo culture = Thread.CurrentThread.CurrentCulture;
            // German culture uses a comma as the decimal separator, so this checks that InitValue
            // still reads 1.5 regardless of the thread culture. The finally restores the culture
            // so later code on this thread is unaffected.
            Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                Assert.Equal(1.5, speed.InitValue);
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = culture;
            }
            Assert.Equal("km/h", speed.Unit);
            Assert.Equal("Vehicle speed", speed.Description);
            Assert.Equal("Model", speed.Origin);
            // Data elements are named after the port with the element index in brackets.
            Assert.Equal(new[] { "Speed[0]", "Speed[1]" }, speed.DataElements.Names);

            IVpuPortElementEntity element = speed.DataElements.Item("Speed[1]");
            Assert.Equal(1u, element.ElementIndex);
            Assert.Equal("Speed", element.VpuPortName);
            Assert.Equal("Engine", element.VpuName);
            Assert.Equal(1.5, element.InitialValue);
            // Brake's Speed[1] has internal access index 3 in the sample, which differs from its
            // element index 1.
            Assert.Equal(3u, Port(project, "Brake").DataElements.Item("Speed[1]").InternalAccessIndex);

            element.InitialValue = 4;
            Assert.Equal(4, element.InitialValue);
        }

        [Fact]
        public void ImportAddsUnitsWithOrWithoutTheirConnectedBuses()
        {
            string parts = Player.WriteProject(ImportXml);
            IProject project = Open();
            // Importing from a missing path is expected to change nothing and not throw.
            project.ImportVpus(parts + ".missing", true);
            // With false, Gearbox is added without the Drive bus its controller connects to, so
            // the buses stay Body and Chassis.
            project.ImportVpus(parts, false);
            Assert.Equal(new[] { "Engine", "Gearbox", "Brake" }, project.Vpus.Names);
            Assert.Equal(1, Port(project, "Brake").DataElements.Count);
            Assert.Empty(Port(project, "Engine").SendsTo);
            Assert.Equal(new[] { "Body", "Chassis" }, project.Buses.Names);

            project = Open();
            // ImportNamedVpu brings in only Gearbox, appended after the existing units. With true
            // it also adds Drive, the bus Gearbox's controller connects to, but not Spare.
            project.ImportNamedVpu(parts, "Gearbox", true);
            Assert.Equal(new[] { "Engine", "Brake", "Gearbox" }, project.Vpus.Names);
            Assert.Equal(new[] { "Body", "Chassis", "Drive" }, project.Buses.Names);
        }

        [Fact]
        public void RemoveVpuDropsTheUnitAndItsLinks()
        {
            IProject project = Open();
            // Removing Brake also clears Engine's SendsTo entry that pointed at it.
            project.RemoveVpu("Brake");
            Assert.Equal(new[] { "Engine" }, project.Vpus.Names);
            Assert.Empty(Port(project, "Engine").SendsTo);
        }

        [Fact]
        public void ConnectionsAreMadeAndRemoved()
        {
            IProject project = Open();
            IVpuPort engine = Port(project, "Engine");
            IVpuPort brake = Port(project, "Brake");
            IVpuPortElementEntity brake0 = brake.DataElements.Item("Speed[0]");
            // SendsTo lists "unit/port" targets, while ReceivesFrom holds a single "unit/port"
            // source.
            Assert.Equal(new[] { "Brake/Speed" }, engine.SendsTo);
            Assert.Equal("Engine/Speed", brake.ReceivesFrom);

            // brake0 already receives from Engine's element 0, so linking element 1 as well gives
            // it two sources, listed in the order 0, 1.
            engine.AddVpuPortConnection(1, brake0);
            Assert.Equal(new uint[] { 0, 1 }, brake0.ConnectedTo.Elements.Select(element => element.ElementIndex));

            // After this call only the link from element 0 remains, so the call removes just the
            // link from element 1.
            engine.RemoveVpuPortConnection(brake0, 1, 0);
            Assert.Equal(0u, brake0.ConnectedTo.Elements.Single().ElementIndex);

            // The one-argument overload removes every remaining link to brake0, which also clears
            // the port-level link. ReceivesFrom becomes an empty string, not null.
            engine.RemoveVpuPortConnection(brake0);
            Assert.Empty(engine.SendsTo);
            Assert.Equal(string.Empty, brake.ReceivesFrom);

            project.ConnectVpuPorts("Engine", "Speed", "Brake", "Speed", 1, 1);
            project.ConnectUnconnectedPortsByName();
            // Each Brake element must end up with exactly one source, the Engine element with the
            // same index. This means the by-name pass is expected not to add a second link to an
            // element that is already connected.
            foreach (IVpuPortElementEntity element in brake.DataElements.Elements)
            {
                IVpuPortElementEntity source = element.ConnectedTo.Elements.Single();
                Assert.Equal("Engine", source.VpuName);
                Assert.Equal(element.ElementIndex, source.ElementIndex);
            }
        }

        /// <summary>
        /// Returns the project opened from a newly written copy of the sample file.
        /// </summary>
        private IProject Open()
        {
            return application.Projects.Open(Player.WriteProject(Player.ProjectXml));
        }

        /// <summary>
        /// Item returns null for an unknown unit name, so an unknown vpuName throws
        /// NullReferenceException here.
        /// </summary>
        private static IVpuPort Port(IProject project, string vpuName)
        {
            return project.Vpus.Item(vpuName).VpuPorts.Item("Speed");
        }
    }
}
