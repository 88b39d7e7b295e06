using System;

namespace torneTec.Veos.Components.AutomationFacade.ComAdapter
{
    /// <summary>
    /// About RegCls see https://msdn.microsoft.com/en-us/library/windows/desktop/ms685787(v=vs.85).aspx for details.
    /// </summary>
    [Flags]
    public enum RegCls : uint
    {
        /// <summary>
        /// The class object is removed from public view after one application has connected to it.
        /// </summary>
        RegClsSingleUse = 0x0,

        /// <summary>
        /// Multiple applications can connect to the class object.
        /// </summary>
        RegClsMultipleUse = 0x1,

        /// <summary>
        /// Each call to CoRegisterClassObject needs its own registration for in-process use.
        /// </summary>
        RegClsMultiSeparate = 0x2,

        /// <summary>
        /// The class object is registered in a suspended mode until resumed.
        /// </summary>
        RegClsSuspended = 0x4,

        /// <summary>
        /// The class object is a surrogate process class object.
        /// </summary>
        RegClsSurrogate = 0x8
    }
}
