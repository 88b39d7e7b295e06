using System;

namespace torneTec.Veos.Components.AutomationFacade.ComAdapter
{
    /// <summary>
    ///   For documentation see https://msdn.microsoft.com/en-us/library/windows/desktop/ms693417(v=vs.85).aspx
    /// </summary>
    [Flags]
    public enum CoInits : uint
    {
        /// <summary>
        ///  None
        /// </summary>
        None = 0x0,

        /// <summary>
        ///  Specifies single-threaded apparatment.
        /// </summary>
        CoInitAparmentThreaded = 0x2,

        /// <summary>
        ///  Disables DDE for OLE1 support.
        /// </summary>
        CoInitDisableOle1Dde = 0x00000004,

        /// <summary>
        /// Trade memory for speed.
        /// </summary>
        CoInitSpeedOverMemory = 0x00000008
    }
}
