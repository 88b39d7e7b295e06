/*
 * Wraps the ole32 calls that publish an object as a COM class factory, so other processes can ask
 * this one for an instance. A caller sets ClassId, ClassContext and Flags, then calls
 * RegisterClassObject, which stores the cookie that COM returns. RevokeClassObject hands that
 * cookie back, so it only works after a successful registration. COM requests arrive at
 * CreateInstance, which defers to the virtual VirtualCreateInstance; AutomationClassFactory
 * overrides it to hand out the interface of the application object.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace torneTec.Veos.Components.AutomationFacade.ComAdapter
{
    using COMInterop;

    class ClassFactoryBase : IClassFactory
    {
        /// <summary>
        /// Registration handle from CoRegisterClassObject, which CoRevokeClassObject needs later.
        /// </summary>
        private uint cookie;
        private Guid classId;

        [DllImport("ole32.dll")]
        static extern Int32 CoRegisterClassObject(
            [In] ref Guid rclsid,
            [MarshalAs(UnmanagedType.IUnknown)] object unk,
            UInt32 context,
            UInt32 flags,
            out UInt32 register);   
      
        [DllImport("ole32.dll")]
        static extern Int32 CoResumeClassObjects();
        [DllImport("ole32.dll")]
        static extern Int32 CoRevokeClassObject(
            UInt32 register);
        public ClassFactoryBase()
        {
            ClassContext = (UInt32)ClsCtxs.ClsCtxLocalServer;
        }

        public UInt32 ClassContext { get; set; }
        public Guid ClassId
        {
            set { this.classId = value; }
        }
        public UInt32 Flags { get; set; }
        public static bool ResumeClassObjects()
        {
            Int32 ret;

            ret = CoResumeClassObjects();

            return ret == 0;
        }
        public virtual void VirtualCreateInstance(IntPtr unkOuter, ref Guid riid, out IntPtr ppvObject)
        {
            ppvObject = IntPtr.Zero;
        }

        public bool RegisterClassObject()
        {
            Int32 hr;

            hr = CoRegisterClassObject(ref this.classId, this, ClassContext, Flags, out this.cookie);

            // Only an HRESULT of exactly zero counts as success; any other value, including a
            // positive success code, yields false.
            return hr == 0;
        }

        public bool RevokeClassObject()
        {
            Int32 hr;

            hr = CoRevokeClassObject(this.cookie);

            return hr == 0;
        }

        #region IClassFactory Members

        public void CreateInstance(IntPtr unkOuter, ref Guid riid, out IntPtr ppvObject)
        {
             VirtualCreateInstance(unkOuter, ref riid, out ppvObject);
        }

        public void LockServer(bool lockParameter)
        {
         
        }

        #endregion
    }

    class AutomationClassFactory : ClassFactoryBase
    {
        /// <summary>
        /// These are static, so every instance shares them; constructing another factory overwrites
        /// both values.
        /// </summary>
        internal static AutomationFacadePart AutomationFacadePart { get; private set; }
        internal static Control AutomationWindow { get; private set; }

        public AutomationClassFactory(AutomationFacadePart automationFacadePart,Control automationWin)
        {
            AutomationFacadePart = automationFacadePart;
            AutomationWindow = automationWin;
        }


        public override void VirtualCreateInstance(IntPtr unkOuter, ref Guid riid, out IntPtr ppvObject)
        {
            if (riid == Marshal.GenerateGuidForType(typeof(IApplication)) || riid == ComServerObjects.IDispatchGuid || riid == ComServerObjects.IUnknownGuid)
            {
                // Each accepted request, whichever of the three IIDs it names, receives the
                // IApplication interface of the same ApplicationInternal object; the COM caller
                // owns the returned pointer.
                ppvObject = Marshal.GetComInterfaceForObject(torneTec.Veos.Components.AutomationFacade.AutomationFacadePart.ApplicationInternal, typeof(IApplication));              
            }
            else
            {
                throw new System.Runtime.InteropServices.COMException("No interface", -2147467262);
            }
        }
    }
}
