// Stand-in for the player's project entities: the project with its configuration, VPUs, ports,
// data elements, buses and bus controllers, read from and written to the stand-in's project file
// (plain XML: an element per entity, attributes named after its members).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using torneTec.Veos.Components.SimulationControl.Entities;

namespace torneTec.Veos.Common.Entities
{
    /// <summary>
    /// Shared base of the entities: a name, and the attributes of the entity's XML element.
    /// </summary>
    public abstract class EntityBase : IEntity
    {
        public string Name { get; set; } = string.Empty;

        /// <summary>
        /// Sets each public property that an attribute of the element names; others keep their value.
        /// </summary>
        internal void ReadAttributes(XElement element)
        {
            foreach (XAttribute attribute in element.Attributes())
            {
                PropertyInfo property = GetType().GetProperty(attribute.Name.LocalName);

                if (property != null && property.CanWrite)
                {
                    property.SetValue(this, property.PropertyType == typeof(Guid)
                        ? new Guid(attribute.Value)
                        : Convert.ChangeType(attribute.Value, property.PropertyType, CultureInfo.InvariantCulture));
                }
            }
        }

        internal IEnumerable<XAttribute> WriteAttributes(params string[] propertyNames)
        {
            return propertyNames.Select(name => new XAttribute(name, GetType().GetProperty(name).GetValue(this)));
        }
    }
}

namespace torneTec.Veos.Components.SimulationControl.Internal.Entities
{
    using torneTec.Veos.Common.Entities;

    public class Project : EntityBase, IProject
    {
        internal readonly List<VpuEntity> VpuList = new List<VpuEntity>();
        internal readonly List<Bus> BusList = new List<Bus>();

        public string Author { get; set; } = string.Empty;

        public string Description { get; set; } = string.Empty;

        public string Created { get; set; } = string.Empty;

        public string SystemFile { get; set; } = string.Empty;

        public ProjectConfiguration Configuration { get; } = new ProjectConfiguration();

        string IProject.ProjectName
        {
            get { return Name; }
            set { Name = value; }
        }

        string IProject.ProjectAuthor
        {
            get { return Author; }
            set { Author = value; }
        }

        string IProject.ProjectDescription
        {
            get { return Description; }
            set { Description = value; }
        }

        string IProject.ProjectCreated
        {
            get { return Created; }
        }

        IProjectConfigurationEntity IProject.ProjectConfiguration
        {
            get { return Configuration; }
        }

        public IEnumerable<IVpuEntity> Vpus
        {
            get { return VpuList; }
        }

        public IEnumerable<IBusEntity> Buses
        {
            get { return BusList; }
        }

        internal IEnumerable<VpuPortDataElementEntity> DataElements
        {
            get { return VpuList.SelectMany(vpu => vpu.Ports).SelectMany(port => port.Elements); }
        }

        public void ConnectVpuPorts(string sourceVpu, string sourcePort, string targetVpu, string targetPort,
                                    uint sourceIndex, uint targetIndex)
        {
            VpuPortDataElementEntity.Link(FindPort(sourceVpu, sourcePort).Elements[(int)sourceIndex],
                                          FindPort(targetVpu, targetPort).Elements[(int)targetIndex]);
        }

        /// <summary>
        /// Links each unlinked element of an In port to the element of the same index of an Out port
        /// of the same name on another VPU.
        /// </summary>
        public void ConnectUnconnectedPortsByName()
        {
            foreach (VpuEntity vpu in VpuList)
            {
                foreach (VpuPortEntity port in vpu.Ports.Where(port => port.Direction == "In"))
                {
                    foreach (VpuPortDataElementEntity element in port.Elements.Where(element => element.Links.Count == 0))
                    {
                        VpuPortDataElementEntity source = VpuList.Where(other => other != vpu)
                            .SelectMany(other => other.Ports)
                            .Where(other => other.Direction == "Out" && other.Name == port.Name)
                            .Select(other => other.Elements.ElementAtOrDefault((int)element.ElementIndex))
                            .FirstOrDefault(other => other != null);

                        if (source != null)
                        {
                            VpuPortDataElementEntity.Link(source, element);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Adds a VPU read from another file, without its links, in place of one of the same name;
        /// with importConnectedBus also the buses of that file that its bus controllers name.
        /// </summary>
        public void ImportVpu(IVpuEntity vpu, bool importConnectedBus)
        {
            VpuEntity imported = (VpuEntity)vpu;
            RemoveVpu(imported.Name);
            imported.Unlink();

            if (importConnectedBus)
            {
                foreach (Bus bus in imported.HostProject.BusList.Where(bus => imported.Controllers.Any(controller => controller.ConnectedTo == bus.Name)))
                {
                    BusList.RemoveAll(existing => existing.Name == bus.Name);
                    BusList.Add(bus);
                }
            }

            imported.HostProject = this;
            VpuList.Add(imported);
        }

        public void RemoveVpu(string name)
        {
            foreach (VpuEntity vpu in VpuList.Where(vpu => vpu.Name == name).ToList())
            {
                vpu.Unlink();
                VpuList.Remove(vpu);
            }
        }

        internal static Project Read(XElement element)
        {
            Project project = new Project();
            project.ReadAttributes(element);

            foreach (XElement child in element.Elements("Configuration"))
            {
                project.Configuration.ReadAttributes(child);
            }

            foreach (XElement child in element.Elements("Vpu"))
            {
                project.VpuList.Add(VpuEntity.Read(child, project));
            }

            foreach (XElement child in element.Elements("Bus"))
            {
                Bus bus = new Bus();
                bus.ReadAttributes(child);
                project.BusList.Add(bus);
            }

            foreach (XElement child in element.Elements("Connection"))
            {
                VpuPortDataElementEntity.Link(project.FindElement((string)child.Attribute("Source"), (int)child.Attribute("SourceIndex")),
                                              project.FindElement((string)child.Attribute("Target"), (int)child.Attribute("TargetIndex")));
            }

            return project;
        }

        internal XElement Write()
        {
            return new XElement("Project",
                WriteAttributes("Name", "Author", "Description", "Created", "SystemFile"),
                new XElement("Configuration", Configuration.WriteAttributes("SimulationTime", "BreakAtTime", "SingleStepTime",
                    "AccelerationFactor", "EnableSimulationLog", "EnableBusSimulationLog")),
                VpuList.Select(vpu => vpu.Write()),
                BusList.Select(bus => new XElement("Bus", bus.WriteAttributes("Name", "Id", "Type", "BitsPerSecond"))),
                DataElements.Where(source => source.HostPort.Direction == "Out").SelectMany(source => source.Links.Select(target =>
                    new XElement("Connection",
                        new XAttribute("Source", source.PortPath), new XAttribute("SourceIndex", source.ElementIndex),
                        new XAttribute("Target", target.PortPath), new XAttribute("TargetIndex", target.ElementIndex)))));
        }

        private VpuPortEntity FindPort(string vpuName, string portName)
        {
            return VpuList.First(vpu => vpu.Name == vpuName).Ports.First(port => port.Name == portName);
        }

        /// <summary>
        /// The element at index of the port named by a "Vpu/Port" path.
        /// </summary>
        private VpuPortDataElementEntity FindElement(string portPath, int index)
        {
            string[] names = portPath.Split('/');
            return FindPort(names[0], names[1]).Elements[index];
        }
    }

    public class ProjectConfiguration : EntityBase, IProjectConfigurationEntity
    {
        public double SimulationTime { get; set; }

        public double BreakAtTime { get; set; }

        public double SingleStepTime { get; set; }

        public double AccelerationFactor { get; set; }

        public bool EnableSimulationLog { get; set; }

        public bool EnableBusSimulationLog { get; set; }
    }

    public class VpuEntity : EntityBase, IVpuEntity
    {
        internal readonly List<VpuPortEntity> Ports = new List<VpuPortEntity>();
        internal readonly List<BusController> Controllers = new List<BusController>();

        public string Author { get; set; } = string.Empty;

        public string Description { get; set; } = string.Empty;

        public string Date { get; set; } = string.Empty;

        public double Drift { get; set; }

        public double Offset { get; set; }

        public uint XcpOnEthPort1 { get; set; }

        public uint XcpOnEthPort2 { get; set; }

        public uint ComPortId { get; set; }

        public uint SerialBaudRate { get; set; }

        public IEnumerable<IVpuPortEntity> VpuPorts
        {
            get { return Ports; }
        }

        public IEnumerable<IBusControllerEntity> BusControllers
        {
            get { return Controllers; }
        }

        internal Project HostProject { get; set; }

        internal void Unlink()
        {
            foreach (VpuPortDataElementEntity element in Ports.SelectMany(port => port.Elements))
            {
                element.Links.ToList().ForEach(other => VpuPortDataElementEntity.Unlink(element, other));
            }
        }

        internal static VpuEntity Read(XElement element, Project hostProject)
        {
            VpuEntity vpu = new VpuEntity { HostProject = hostProject };
            vpu.ReadAttributes(element);

            foreach (XElement child in element.Elements("Port"))
            {
                VpuPortEntity port = new VpuPortEntity { HostVpu = vpu };
                port.ReadAttributes(child);
                port.CreateElements((int?)child.Attribute("Width") ?? 1);
                vpu.Ports.Add(port);
            }

            foreach (XElement child in element.Elements("BusController"))
            {
                BusController controller = new BusController();
                controller.ReadAttributes(child);
                vpu.Controllers.Add(controller);
            }

            return vpu;
        }

        internal XElement Write()
        {
            return new XElement("Vpu",
                WriteAttributes("Name", "Author", "Description", "Date", "Drift", "Offset", "XcpOnEthPort1", "XcpOnEthPort2",
                                "ComPortId", "SerialBaudRate"),
                Ports.Select(port => new XElement("Port",
                    port.WriteAttributes("Name", "Direction", "InitialValue", "Unit", "Description", "Origin"),
                    new XAttribute("Width", port.Elements.Count))),
                Controllers.Select(controller => new XElement("BusController",
                    controller.WriteAttributes("Name", "Id", "Type", "ConnectedTo"))));
        }
    }

    public class VpuPortEntity : EntityBase, IVpuPortEntity
    {
        internal readonly List<VpuPortDataElementEntity> Elements = new List<VpuPortDataElementEntity>();

        public string Direction { get; set; } = string.Empty;

        public string InitialValue { get; set; } = string.Empty;

        public string Unit { get; set; } = string.Empty;

        public string Description { get; set; } = string.Empty;

        public string Origin { get; set; } = string.Empty;

        /// <summary>
        /// The "Vpu/Port" names that the elements of an Out port send to.
        /// </summary>
        public IEnumerable<string> SendsTo
        {
            get { return Direction == "Out" ? LinkedPortPaths.Distinct() : Enumerable.Empty<string>(); }
        }

        /// <summary>
        /// The "Vpu/Port" name that an In port receives from, empty when none.
        /// </summary>
        public string ReceivesFrom
        {
            get { return Direction == "In" ? LinkedPortPaths.FirstOrDefault() ?? string.Empty : string.Empty; }
        }

        public IEnumerable<IVpuPortDataElementEntity> DataElements
        {
            get { return Elements; }
        }

        internal VpuEntity HostVpu { get; set; }

        private IEnumerable<string> LinkedPortPaths
        {
            get { return Elements.SelectMany(element => element.Links).Select(other => other.PortPath); }
        }

        public void AddVpuPortConnection(uint index, IVpuPortDataElementEntity element)
        {
            VpuPortDataElementEntity.Link(Elements[(int)index], (VpuPortDataElementEntity)element);
        }

        public void RemoveVpuPortConnection(IVpuPortDataElementEntity element)
        {
            Elements.ForEach(own => VpuPortDataElementEntity.Unlink(own, (VpuPortDataElementEntity)element));
        }

        public void RemoveVpuPortConnection(IVpuPortDataElementEntity element, uint sourceIndex, uint targetIndex)
        {
            VpuPortDataElementEntity.Unlink(Elements[(int)sourceIndex],
                                            ((VpuPortDataElementEntity)element).HostPort.Elements[(int)targetIndex]);
        }

        internal void CreateElements(int width)
        {
            double initialValue;
            double.TryParse(InitialValue, NumberStyles.Float, CultureInfo.InvariantCulture, out initialValue);

            for (uint index = 0; index < width; index++)
            {
                Elements.Add(new VpuPortDataElementEntity(this, index, initialValue));
            }
        }
    }

    public class VpuPortDataElementEntity : EntityBase, IVpuPortDataElementEntity
    {
        internal readonly List<VpuPortDataElementEntity> Links = new List<VpuPortDataElementEntity>();

        internal VpuPortDataElementEntity(VpuPortEntity hostPort, uint elementIndex, double initialValue)
        {
            HostPort = hostPort;
            ElementIndex = elementIndex;
            InitialValue = initialValue;
            Name = hostPort.Name + "[" + elementIndex + "]";
        }

        public double InitialValue { get; private set; }

        public double InitialValueChangeable
        {
            set { InitialValue = value; }
        }

        public uint ElementIndex { get; private set; }

        /// <summary>
        /// The element's position among all data elements of its project.
        /// </summary>
        public uint InternalAccessIndex
        {
            get { return (uint)HostPort.HostVpu.HostProject.DataElements.ToList().IndexOf(this); }
        }

        public string VpuPortName
        {
            get { return HostPort.Name; }
        }

        public string VpuName
        {
            get { return HostPort.HostVpu.Name; }
        }

        public IEnumerable<IVpuPortDataElementEntity> ConnectedTo
        {
            get { return Links; }
        }

        public IVpuPortEntity HostVpuPort
        {
            get { return HostPort; }
        }

        internal VpuPortEntity HostPort { get; private set; }

        internal string PortPath
        {
            get { return VpuName + "/" + VpuPortName; }
        }

        internal static void Link(VpuPortDataElementEntity source, VpuPortDataElementEntity target)
        {
            if (!source.Links.Contains(target))
            {
                source.Links.Add(target);
                target.Links.Add(source);
            }
        }

        internal static void Unlink(VpuPortDataElementEntity source, VpuPortDataElementEntity target)
        {
            source.Links.Remove(target);
            target.Links.Remove(source);
        }
    }

    public class Bus : EntityBase, IBusEntity
    {
        public Guid Id { get; set; }

        public string Type { get; set; } = string.Empty;

        public uint BitsPerSecond { get; set; }
    }

    public class BusController : EntityBase, IBusControllerEntity
    {
        public uint Id { get; set; }

        public string Type { get; set; } = string.Empty;

        public string ConnectedTo { get; set; } = string.Empty;

        uint IBusControllerEntity.ControllerId
        {
            get { return Id; }
        }
    }
}
