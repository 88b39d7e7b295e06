using System.Runtime.InteropServices;

namespace torneTec.Veos.Components.AutomationFacade
{
    /// <summary>
    /// Source interface of the simulator: COM clients receive its events through these methods.
    /// </summary>
    [ComVisible(true)]
    [Guid("12A8D897-CF01-4DAF-961C-ADEE2BDD4E26")]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface ISimulatorEvents
    {
        [DispId(1)]
        void OnSimulationStarted();

        [DispId(2)]
        void OnSimulationCompleted(string errorState, string message);

        [DispId(3)]
        void OnSimulationPaused();

        [DispId(4)]
        void OnSimulationResumed();
    }
}
