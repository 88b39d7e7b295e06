// Stand-in for the player's simulation control: the port through which the automation component
// reaches the current project, its entities and the simulator.
using System;
using System.Collections.Generic;

namespace torneTec.Veos.Components.SimulationControl
{
    public delegate void SimulationNotificationHandler();

    public enum SimulationProgress
    {
        SimulationStarted,
        SimulationCompleted,
        SimulationPaused,
        SimulationResumedFromPause
    }

    public interface ISimulationControl
    {
        event SimulationNotificationHandler SimulationStarted;

        event SimulationNotificationHandler SimulationCompleted;

        event SimulationNotificationHandler SimulationPaused;

        event SimulationNotificationHandler SimulationResumedFromPause;

        bool HideReadonlyProperties { get; set; }

        bool ExportVariableDescriptionFilesAfterSaving { get; set; }

        bool Visible { get; set; }

        bool IsDirty { get; }

        Entities.IProject CurrentProject { get; }

        string SimulatorState { get; }

        double SimulationTime { get; }

        bool Open(string path);

        bool New();

        void Save(string path);

        void Close(bool discardChanges);

        IEnumerable<Entities.IVpuEntity> GetVpusFromOsa(string path);

        bool Download();

        bool Start();

        bool Step();

        bool Pause();

        bool Stop();

        void ShutDown();
    }
}

namespace torneTec.Veos.Components.SimulationControl.Entities
{
    public interface IEntity
    {
        string Name { get; }
    }

    public interface IProject : IEntity
    {
        string ProjectName { get; set; }

        string ProjectAuthor { get; set; }

        string ProjectDescription { get; set; }

        string ProjectCreated { get; }

        string SystemFile { get; }

        IProjectConfigurationEntity ProjectConfiguration { get; }

        IEnumerable<IVpuEntity> Vpus { get; }

        IEnumerable<IBusEntity> Buses { get; }

        void ConnectVpuPorts(string sourceVpu, string sourcePort, string targetVpu, string targetPort,
                             uint sourceIndex, uint targetIndex);

        void ConnectUnconnectedPortsByName();

        void ImportVpu(IVpuEntity vpu, bool importConnectedBus);

        void RemoveVpu(string name);
    }

    public interface IProjectConfigurationEntity : IEntity
    {
        double SimulationTime { get; set; }

        double BreakAtTime { get; set; }

        double SingleStepTime { get; set; }

        double AccelerationFactor { get; set; }

        bool EnableSimulationLog { get; set; }

        bool EnableBusSimulationLog { get; set; }
    }

    public interface IVpuEntity : IEntity
    {
        string Author { get; }

        string Description { get; }

        string Date { get; }

        double Drift { get; set; }

        double Offset { get; set; }

        uint XcpOnEthPort1 { get; }

        uint XcpOnEthPort2 { get; }

        uint ComPortId { get; set; }

        uint SerialBaudRate { get; }

        IEnumerable<IVpuPortEntity> VpuPorts { get; }

        IEnumerable<IBusControllerEntity> BusControllers { get; }
    }

    public interface IVpuPortEntity : IEntity
    {
        string Direction { get; }

        string InitialValue { get; }

        string Unit { get; }

        string Description { get; }

        string Origin { get; }

        IEnumerable<string> SendsTo { get; }

        string ReceivesFrom { get; }

        IEnumerable<IVpuPortDataElementEntity> DataElements { get; }

        void AddVpuPortConnection(uint index, IVpuPortDataElementEntity element);

        void RemoveVpuPortConnection(IVpuPortDataElementEntity element);

        void RemoveVpuPortConnection(IVpuPortDataElementEntity element, uint sourceIndex, uint targetIndex);
    }

    public interface IVpuPortDataElementEntity : IEntity
    {
        double InitialValue { get; }

        double InitialValueChangeable { set; }

        uint ElementIndex { get; }

        uint InternalAccessIndex { get; }

        string VpuPortName { get; }

        string VpuName { get; }

        IEnumerable<IVpuPortDataElementEntity> ConnectedTo { get; }

        IVpuPortEntity HostVpuPort { get; }
    }

    public interface IBusEntity : IEntity
    {
        Guid Id { get; }

        string Type { get; }

        uint BitsPerSecond { get; }
    }

    public interface IBusControllerEntity : IEntity
    {
        uint ControllerId { get; }

        string Type { get; }

        string ConnectedTo { get; }
    }
}
