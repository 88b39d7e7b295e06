/*
 * Declares the COM-visible view of one VPU port. It carries read-only metadata and initial value,
 * and the names it sends to and receives from. It also exposes its data elements and methods that
 * add or remove connections between its elements and another port's element.
 */
using System.Runtime.InteropServices;

namespace torneTec.Veos.Components.AutomationFacade.Entities
{
    /// <summary>
    /// A port of a VPU, with its data elements and connections.
    /// </summary>
    [ComVisible(true)]
    [Guid("A99C607E-7EC1-4DF2-8F8A-CB48D0406821")]
    public interface IVpuPort
    {
        string Name { get; }

        string Direction { get; }

        double InitValue { get; }

        string[] SendsTo { get; }

        string ReceivesFrom { get; }

        string Description { get; }

        string Origin { get; }

        string Unit { get; }

        IVpuPortElementEntities DataElements { get; }

        void AddVpuPortConnection(uint elementIndex, IVpuPortElementEntity vpuPortDataElement);

        void RemoveVpuPortConnection(IVpuPortElementEntity vpuPortEntityElement);

        /// <summary>
        /// Unlike the single-argument overload, this one names the element index on each side of
        /// the connection.
        /// </summary>
        void RemoveVpuPortConnection(IVpuPortElementEntity vpuPortEntityElement, uint sourcePortElementIndex,
                                     uint targetPortElementIndex);
    }
}
