/*
 * Publishes the automation application class to COM for as long as this object lives. The
 * constructor records the calling thread id and builds an AutomationClassFactory for the
 * Application type. It registers the factory as a multiple-use local server in suspended state and
 * then resumes class objects so clients can reach it. The finalizer revokes the registration
 * again.
 */
using System;
using System.Runtime.InteropServices;


namespace torneTec.Veos.Components.AutomationFacade.ComAdapter
{
    using System.Windows.Forms;
    using COMInterop;

    internal class ComServerObjects
    {
        /// <summary>
        /// Standard COM interface IDs; the factory also accepts them as requests for the
        /// application interface.
        /// </summary>
        static Guid unknownGuid = new Guid("{00000000-0000-0000-C000-000000000046}");
        static Guid dispatchGuid = new Guid("{00020400-0000-0000-C000-000000000046}");

        private AutomationClassFactory factory;

        [DllImport("kernel32.dll")]
        private static extern UInt32 GetCurrentThreadId();

        /// <summary>
        /// Gets IUnknown Guid
        /// </summary>
        public static Guid IUnknownGuid
        {
            get { return ComServerObjects.unknownGuid; }
        }

        /// <summary>
        /// Gets IDispatch Guid
        /// </summary>
        public static Guid IDispatchGuid
        {
            get { return ComServerObjects.dispatchGuid; }
        }

        public static UInt32 MainThreadId { get; private set; }

        public ComServerObjects(AutomationFacadePart automationFacadePart, Control mainThread)
        {
            MainThreadId = GetCurrentThreadId();

            factory = new AutomationClassFactory(automationFacadePart, mainThread);

            factory.ClassContext = (uint)ClsCtxs.ClsCtxLocalServer;
            factory.ClassId = Marshal.GenerateGuidForType(typeof(AutomationFacade.Application.Application));
            // Because the factory is registered suspended, clients can see it only once
            // CoResumeClassObjects runs just below.
            factory.Flags = (uint)RegCls.RegClsMultipleUse | (uint)RegCls.RegClsSuspended;
                        
            factory.RegisterClassObject();

            AutomationClassFactory.ResumeClassObjects();
        }



        ~ComServerObjects()
        {
            factory.RevokeClassObject();
            Console.WriteLine("AutomationClassFactory Revoked.");
        }

    }
}
