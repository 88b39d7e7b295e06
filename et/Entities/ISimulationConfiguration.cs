/*
 * Declares the COM-visible simulation settings of a project. The name is read-only, while scripts
 * can set the run length, break time, single-step time, acceleration factor and both log switches.
 */
using System.Runtime.InteropServices;

namespace torneTec.Veos.Components.AutomationFacade.Entities
{
    /// <summary>
    /// The simulation settings of a project.
    /// </summary>
    [ComVisible(true)]
    [Guid("58AB6E00-04F7-446E-9D1B-AF59BB27DD46")]
    public interface ISimulationConfiguration
    {
        string Name { get; }

        double SimulationTime { get; set; }

        double BreakAtTime { get; set; }

        bool EnableSimulationLog { get; set; }

        bool EnableBusSimulationLog { get; set; }

        double AccelerationFactor { get; set; }

        double SingleStepTime { get; set; }
    }
}
