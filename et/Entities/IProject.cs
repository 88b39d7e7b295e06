/*
 * Declares the COM-visible view of a simulation project. Scripts can edit its name, author and
 * description, but the date and system fields are read-only. It exposes its simulation
 * configuration and its VPU and bus collections. Its operations save or close the project, import
 * or remove VPUs, and wire VPU ports either one by one or by matching names.
 */
using System.Runtime.InteropServices;

namespace torneTec.Veos.Components.AutomationFacade.Entities
{
    /// <summary>
    /// A simulation project with its VPUs, buses and configuration.
    /// </summary>
    [ComVisible(true)]
    [Guid("8F5C706C-F3D6-4E03-99E0-74EE1417B7B7")]
    public interface IProject
    {
        string Name { get; set; }

        bool IsModified { get; }

        ISimulationConfiguration Configuration { get; }

        IVpus Vpus { get; }

        IBuses Buses { get; }

        string ProjectAuthor { get; set; }

        string ProjectDescription { get; set; }

        string ProjectDate { get; }

        string SystemFile { get; }

        string SystemAuthor { get; }

        string SystemDescription { get; }

        void Save(string filename);

        void Close(bool saveChanges);

        void ConnectUnconnectedPortsByName();

        /// <summary>
        /// The two element indexes pick which data element of the source and destination port is
        /// joined.
        /// </summary>
        void ConnectVpuPorts(string sourceVpu, string sourcePortName, string destVpu, string desPortName,
                             uint sourceElementIndex, uint destElementIndex);

        void ImportVpus(string osaFilePath, bool importConnectedBus);

        void ImportNamedVpu(string osaFilePath, string vpuName, bool importConnectedBus);

        void RemoveVpu(string vpuName);
    }
}
