using System;

namespace torneTec.Veos.Components.AutomationFacade.ComAdapter
{
    /// <summary>
    /// See https://msdn.microsoft.com/en-us/library/windows/desktop/aa379623(v=vs.85).aspx for documentation.
    /// </summary>
    [Flags]
    public enum ClsCtxs : uint
    {
        /// <summary>
        /// The code that creates and manages objects of this class is a DLL that runs in the same process as the caller of the function specifying the class context. 
        /// </summary>
        ClsCtxInprocServer = 0x1,

        /// <summary>
        /// The code that manages objects of this class is an in-process handler that is, a DLL that runs in the client process and implements client-side structures of this class when instances of the class are accessed remotely.
        /// </summary>
        ClsCtxInprocHandler = 0x2,

        /// <summary>
        /// The EXE code that creates and manages objects of this class runs on same machine but is loaded in a separate process space.
        /// </summary>
        ClsCtxLocalServer = 0x4,

        /// <summary>
        /// Obsolete.
        /// </summary>
        ClsCtxInprocServer16 = 0x8,

        /// <summary>
        /// The EXE code that creates and manages objects of this class is loaded in a different process space, which may be on a remote computer.
        /// </summary>
        ClsCtxRemoteServer = 0x10,

        /// <summary>
        /// Obsolete.
        /// </summary>
        ClsCtxInprocHandler16 = 0x20,

        /// <summary>
        /// Reserved for future use.
        /// </summary>
        ClsCtxReserved1 = 0x40,

        /// <summary>
        /// Reserved for future use.
        /// </summary>
        ClsCtxReserved2 = 0x80,

        /// <summary>
        /// Reserved for future use.
        /// </summary>
        ClsCtxReserved3 = 0x100,

        /// <summary>
        /// Reserved for future use.
        /// </summary>
        ClsCtxReserved4 = 0x200,

        /// <summary>
        /// Disables activation by downloaded code.
        /// </summary>
        ClsCtxNoCodeDownload = 0x400,

        /// <summary>
        /// Reserved for future use.
        /// </summary>
        ClsCtxReserved5 = 0x800,

        /// <summary>
        /// Disables instantiation using custom marshalling handlers (MSHLFLAGS_NOCUSTOMMARSHAL in v.1.1 and later).
        /// </summary>
        ClsCtxNoCustomMarshal = 0x1000,

        /// <summary>
        /// Enables activation by downloaded code.
        /// </summary>
        ClsCtxEnableCodeDownload = 0x2000,

        /// <summary>
        /// Disables logging of activation failures.
        /// </summary>
        ClsCtxNoFailureLog = 0x4000,

        /// <summary>
        /// Turns off Authentication Capabilities authentication for remote activations.
        /// </summary>
        ClsCtxDisableAaa = 0x8000,

        /// <summary>
        /// Enables Authentication Capabilities authentication for remote activations.
        /// </summary>
        ClsCtxEnableAaa = 0x10000,

        /// <summary>
        /// Begin this activation from the default context of the current apartment.
        /// </summary>
        ClsCtxFromDefaultContext = 0x20000,

        /// <summary>
        /// Combination of in-process server and in-process handler.
        /// </summary>
        ClsCtxInproc = ClsCtxInprocServer | ClsCtxInprocHandler,

        /// <summary>
        /// Combination of in-process, local and remote server.
        /// </summary>
        ClsCtxServer = ClsCtxInprocServer | ClsCtxLocalServer | ClsCtxRemoteServer,

        /// <summary>
        /// This value is for convenience only.
        /// </summary>
        ClsCtxAll = ClsCtxInprocServer | ClsCtxInprocHandler | ClsCtxLocalServer | ClsCtxRemoteServer
    }
}
