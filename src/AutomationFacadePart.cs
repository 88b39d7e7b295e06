/*
 * Exposes one lazily created automation application and registers or unregisters the program as an
 * out-of-process COM automation server. Registration first runs a quiet unregister, then exports
 * and registers the type libraries of two assemblies through oleaut32. It registers the classes
 * with RegistrationServices and rewrites the application's CLSID entry to point at the running
 * executable. It then writes a version-independent ProgID under the local machine classes key.
 * Unregistration undoes these steps and deletes the generated .tlb files. Every step logs to
 * standard error, and failures are caught and reported through the boolean results rather than
 * thrown.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using System.Windows.Forms;
using torneTec.Veos.Components.AutomationFacade.ComAdapter;
using torneTec.Veos.Components.AutomationFacade.Core;
using torneTec.Veos.Components.AutomationFacade.Exceptions;
using torneTec.Veos.Components.AutomationFacade.Properties;
using torneTec.Veos.Components.SimulationControl;
using torneTec.Veos.Components.SimulationControl.Entities;
using Microsoft.Win32;
using Assembly = System.Reflection.Assembly;

namespace torneTec.Veos.Components.AutomationFacade
{
    internal class AutomationFacadePart : IAutomationFacade, IAutomationRegistrationUtility
    {
        /// <summary>
        /// Backing field for ApplicationInternal. It is static, so every instance of this class and
        /// every caller of ApplicationInternal shares one application object.
        /// </summary>
        private static Application.Application application;

        // OLE defines
        [DllImport("oleaut32.dll", PreserveSig = false, CharSet = CharSet.Unicode)]
        private static extern void RegisterTypeLib(ITypeLib typeLib, [MarshalAs(UnmanagedType.LPWStr)] string libPath,
                                                  [MarshalAs(UnmanagedType.LPWStr)] string helpDir);

        /// <summary>
        /// PreserveSig keeps its default here, so a failure comes back as an HRESULT return value
        /// instead of an exception. This differs from RegisterTypeLib above, which is declared with
        /// PreserveSig = false.
        /// </summary>
        [DllImport("oleaut32.dll")]
        private static extern int UnRegisterTypeLib(ref Guid libId, short majorVersion, short minorVersion, int lcid,
                                                    System.Runtime.InteropServices.ComTypes.SYSKIND syskind);

        #region IAutomationFacade implementation

        /// <summary>
        /// Returns the same shared instance as ApplicationInternal, so COM clients and internal
        /// code work on one object.
        /// </summary>
        public IApplication Application
        {
            get { return ApplicationInternal; }
        }

        internal static Application.Application ApplicationInternal
        {
            get
            {
                if (application == null)
                {
                    // Created on first access with AutomationClassFactory.AutomationWindow as
                    // MainThread. ThreadInvoke and ThreadInvokeVoid later use MainThread to decide
                    // whether a call must be marshalled.
                    application = new Application.Application(AutomationClassFactory.AutomationFacadePart)
                                      {MainThread = AutomationClassFactory.AutomationWindow};
                }
                return application;
            }
        }

        internal ISimulationControl SimulationControl { get; set; }

        #endregion

        #region IAutomationRegistrationUtility implementation

        /// <summary>
        /// Wraps a simulation entity in its automation counterpart through the factory singleton.
        /// The shared application is passed as the wrapper's root.
        /// </summary>
        public object GetAutomationEntity(IEntity entityBase)
        {
            return AutomationFacadeFactory.Instance.CreateAutomationEntity(ApplicationInternal, entityBase);
        }

        #endregion

        #region internal interface from AutomationFacadePart

        public bool RegisterComAutomationServer()
        {
            return Register();
        }

        public bool UnregisterComAutomationServer()
        {
            return Unregister();
        }

        #endregion

        #region Auxiliary methods

        /// <summary>
        /// Logs where the COM server is currently registered, so Register and UnregisterDo can show
        /// the state before and after. The CLSID is resolved from Resources.IndepentProgID. The
        /// LocalServer32 default value is reported only if the ProgId subkey under that CLSID
        /// equals the ProgIdAttribute on Application.Application. Any exception along the way
        /// counts as not registered.
        /// </summary>
        private static void DumpExecutablePath()
        {
            string path = null;

            try
            {
                Type t = Type.GetTypeFromProgID(Resources.IndepentProgID);

                if (t != null)
                {
                    RegistryKey classes = Registry.ClassesRoot;
                    RegistryKey clsidKey = classes.OpenSubKey("CLSID");

                    if (clsidKey != null)
                    {
                        // Type.GUID formats without braces, while CLSID subkeys are named in
                        // braced form, so the braces are added here.
                        RegistryKey guidKey = clsidKey.OpenSubKey("{" + t.GUID + "}");

                        if (guidKey != null)
                        {
                            RegistryKey progKey = guidKey.OpenSubKey("ProgId");
                            RegistryKey pathKey = guidKey.OpenSubKey("LocalServer32");

                            Type applicationType = typeof (Application.Application);
                            object[] attributes = applicationType.GetCustomAttributes(typeof (ProgIdAttribute), false);
                            // If Application.Application carries no ProgIdAttribute, this indexing
                            // throws. The catch below then reports the server as not registered.
                            ProgIdAttribute progIdAttribute = (ProgIdAttribute) attributes[0];

                            string progId = progIdAttribute.Value;

                            // GetValue(String.Empty) reads the key's default value. If that value
                            // is missing, ToString throws, which is also caught below.
                            if (progKey != null && (progKey.GetValue(String.Empty).ToString() == progId))
                            {
                                if (pathKey != null)
                                {
                                    path = pathKey.GetValue(String.Empty).ToString();
                                }
                            }

                            progKey?.Close();
                            pathKey?.Close();
                            guidKey.Close();
                        }

                        clsidKey.Close();
                    }
                }
            }
            catch (Exception)
            {
                path = null;
            }

            // Show registered VeosPlayer
            if (!String.IsNullOrEmpty(path))
            {
                WriteLogFile("VeosPlayer registered under " + path);
            }
            else
            {
                WriteLogFile("VeosPlayer registration cannot be found. Application is currently not registered.");
            }
        }

        /// <summary>
        /// Places the type library next to the assembly; for example, C:\bin\X.dll becomes
        /// C:\bin\X.tlb. A null assembly yields null.
        /// </summary>
        private static string GetTypeLibName(Assembly assembly)
        {
            string typeLibName = null;

            if (assembly != null)
            {
                typeLibName = Path.ChangeExtension(assembly.Location, ".tlb");
            }

            return typeLibName;
        }

        /// <summary>
        /// All registration logging goes to standard error only; no file is written despite the
        /// name.
        /// </summary>
        private static void WriteLogFile(string textParam)
        {
            Console.Error.WriteLine(textParam);
        }

        private static Assembly GetAutomationAssembly()
        {
            Assembly assembly = Assembly.GetExecutingAssembly();

            if (assembly == null)
            {
                throw new AutomationRegisterException("Cannot get automation assembly");
            }

            return assembly;
        }
 
        /// <summary>
        /// Assembly.Load signals a missing assembly by throwing. Callers catch and log that
        /// exception like any other failure.
        /// </summary>
        private static Assembly GetAutomationExportedTypesAssembly()
        {
            Assembly assembly = Assembly.Load("torneTec.Veos.Components.AutomationFacade.ET");

            if (assembly == null)
            {
                throw new AutomationRegisterException("Cannot get automation exported types assembly");
            }

            return assembly;
        }

        private static string GetGuidFromAssemblyInfo(Assembly assembly)
        {
            // Reads the assembly's GuidAttribute and returns it upper-cased in braces. It throws
            // if the attribute is absent, which UnRegisterAssemblyTlb catches.
            string strGuid = ((GuidAttribute) (assembly.GetCustomAttributes(typeof (GuidAttribute), false)[0])).Value;
            strGuid = "{" + strGuid.ToUpper() + "}";
            return strGuid;
        }
 
        /// <summary>
        /// Exports the assembly's type library through TypeLibExporterCallback.ResolveRef and
        /// returns it. Every pair collected in the callback's AssemblyList is registered, each with
        /// a .tlb path beside its assembly and that folder as help directory. It returns null after
        /// any failure, which Register turns into an AutomationRegisterException.
        /// </summary>
        private static ITypeLib RegisterAssemblyTypeLib(Assembly assembly)
        {
            WriteLogFile("Register assembly type lib (TLB) of " + assembly);

            ITypeLib aTypeLib = null;

            try
            {
                TypeLibExporterCallback aExpCallback = new TypeLibExporterCallback();
                aTypeLib = (ITypeLib) aExpCallback.ResolveRef(assembly);

                foreach (KeyValuePair<ITypeLib, Assembly> keyValuePairValue in aExpCallback.AssemblyList)
                {
                    string typeLibName = GetTypeLibName(keyValuePairValue.Value);
                    // RegisterTypeLib is declared with PreserveSig = false, so a failing HRESULT
                    // is thrown. The throw leaves the loop and lands in the catch below.
                    RegisterTypeLib(keyValuePairValue.Key, typeLibName, Path.GetDirectoryName(typeLibName));
                }
            }
            catch (Exception ex)
            {
                // A partially exported or registered library is not returned, so the caller
                // reports the failure.
                aTypeLib = null;
                WriteLogFile("Register assembly failed: " + ex.Message);
            }
            
            return aTypeLib;
        }

        /// <summary>
        /// Runs the whole registration and logs it between separator lines. The automation assembly
        /// goes first: its type library, then its classes with SetCodeBase, then the CLSID and
        /// ProgID fix-ups that set the result. The exported types assembly's type library follows.
        /// Exceptions are logged, and the finally block logs the registered path again so the log
        /// shows the outcome.
        /// </summary>
        private static bool Register()
        {
            bool success = false;

            WriteLogFile(String.Empty);
            WriteLogFile("===================================================");
            WriteLogFile("Register VeosPlayer automation.");
            DumpExecutablePath();
            WriteLogFile("Unregister existing VeosPlayer automation first.");

            // Clears any earlier registration before writing new entries. Passing false suppresses
            // UnregisterDo's own separator lines, because Register already wrote them.
            UnregisterDo(false);

            try
            {
                WriteLogFile("Get automation assemblies.");
                Assembly automationAssembly = GetAutomationAssembly();

                if (RegisterAssemblyTypeLib(automationAssembly) != null)
                {
                    WriteLogFile("Register assembly classes via InteropServices.RegistrationServices");
                    RegistrationServices registrationServices = new RegistrationServices();
                    // SetCodeBase stores the assembly's file location in the class registration,
                    // so COM can locate an assembly that is not in the global assembly cache.
                    bool isRegistered = registrationServices.RegisterAssembly(automationAssembly,
                                                                              AssemblyRegistrationFlags.
                                                                                  SetCodeBase);

                    if (isRegistered)
                    {
                        // Only this step sets success. Every later failure is reported through the
                        // log.
                        success = AddTypeLibRegistryEntries();
                    }
                    else
                    {
                        throw new AutomationRegisterException("RegistrationServices.RegisterAssembly failed.");
                    }
                }
                else
                {
                    throw new AutomationRegisterException(
                        "RegisterAssembly method for automation assembly failed.");
                }

                Assembly exportedTypesAssembly = GetAutomationExportedTypesAssembly();

                if (RegisterAssemblyTypeLib(exportedTypesAssembly) == null)
                {
                    throw new AutomationRegisterException(
                        "RegisterAssembly method for automation exported types assembly failed.");
                }
            }
            catch (Exception ex)
            {
                WriteLogFile(ex.Message);
            }
            finally
            {
                DumpExecutablePath();
                WriteLogFile("Register done.");
                WriteLogFile("===================================================");
            }

            return success;
        }
 
        /// <summary>
        /// RegistrationServices registers classes as in-process servers. This step rewrites
        /// Application.Application's CLSID key so LocalServer32 holds the running executable's path
        /// and removes InprocServer32. COM then starts the executable as a local server. The
        /// version-independent ProgID is written last. Any exception makes the step return false.
        /// </summary>
        private static bool AddTypeLibRegistryEntries()
        {
            WriteLogFile("Add CLSID entry to Windows registry.");

            try
            {
                // GenerateGuidForType returns the CLSID that RegistrationServices used for the
                // type. Format "B" adds the braces that CLSID key names carry.
                string guid =
                    Marshal.GenerateGuidForType(typeof (Application.Application)).ToString("B");

                RegistryKey clsidKey = Registry.ClassesRoot.CreateSubKey("CLSID\\" + guid);

                if (clsidKey != null)
                {
                    RegistryKey localServerKey = clsidKey.CreateSubKey("LocalServer32");

                    if (localServerKey != null)
                    {
                        // A null value name writes the key's default value, which is where COM
                        // reads the server command line.
                        localServerKey.SetValue((string) null, System.Windows.Forms.Application.ExecutablePath);
                        localServerKey.Close();
                    }

                    string[] names = clsidKey.GetSubKeyNames();

                    // The key is deleted only when it is listed, because DeleteSubKeyTree throws
                    // for a missing subkey.
                    foreach (string name in names)
                    {
                        if (name == "InprocServer32")
                        {
                            clsidKey.DeleteSubKeyTree("InprocServer32");
                            break;
                        }
                    }

                    clsidKey.Close();

                    // The CLSID is stored in upper case here. The key above was created from the
                    // lower-case "B" form, which matches because registry key names ignore case.
                    CreateIndependentProgId(Marshal.GenerateProgIdForType(typeof (Application.Application)),
                                            Marshal.GenerateGuidForType(typeof (Application.Application)).ToString("B").ToUpper());
                }
            }
            catch (Exception ex)
            {
                WriteLogFile("Add CLSID entries failed: " + ex.Message);
                return false;
            }

            return true;
        }
 
        /// <summary>
        /// Failures are only logged, so UnregisterDo continues with the next file.
        /// </summary>
        private static void DeleteTypeLibFile(Assembly assembly)
        {
            try
            {
                string typeLibName = GetTypeLibName(assembly);
               
                if (File.Exists(typeLibName))
                {
                    WriteLogFile("Delete TLB: " + typeLibName);
                    File.Delete(typeLibName);
                }
            }
            catch (Exception ex)
            {
                WriteLogFile("Delete TLB failed: " + ex.Message);
            }
        }
 
        private static void UnRegisterAssemblyTlb(Assembly assembly)
        {
            WriteLogFile("Unregister assembly type lib (TLB) of " + assembly);

            try
            {
                Guid guidLibId = new Guid(GetGuidFromAssemblyInfo(assembly));
                // Unregisters version 1.0, LCID 0, Win32 of the library whose id is the assembly's
                // GuidAttribute. Only exceptions reach the log; the HRESULT is returned as a
                // value.
                UnRegisterTypeLib(ref guidLibId, 1, 0, 0, System.Runtime.InteropServices.ComTypes.SYSKIND.SYS_WIN32);
            }
            catch (Exception ex)
            {
                WriteLogFile("Unregister Type Lib failed: " + ex.Message);
            }
        }

        /// <summary>
        /// Deletes the whole CLSID subtree of Application.Application, including the LocalServer32
        /// key written by AddTypeLibRegistryEntries. If the key is absent, DeleteSubKeyTree throws
        /// and the failure is logged.
        /// </summary>
        private static void RemoveTypeLibRegistryEntries()
        {
            WriteLogFile("Remove CLSID entry to Windows registry.");
            try
            {
                // Remove registry under CLSID
                string typeLibGuid =
                    Marshal.GenerateGuidForType(typeof (Application.Application)).ToString("B");

                Registry.ClassesRoot.DeleteSubKeyTree("CLSID\\" + typeLibGuid);
            }
            catch (Exception ex)
            {
                WriteLogFile("Remove CLSID entries failed: " + ex.Message);
            }
        }
 
        private static void UnRegisterAssemblyRegistrationServices(Assembly automationAssembly)
        {
            WriteLogFile("Unregister assembly classes via InteropServices.RegistrationServices");

            try
            {
                RegistrationServices registrationServices = new RegistrationServices();
                registrationServices.UnregisterAssembly(automationAssembly);
            }
            catch (Exception ex)
            {
                WriteLogFile("Unregister assembly classes failed: " + ex.Message);
            }
        }
 
        private static bool Unregister()
        {
            return UnregisterDo(true);            
        }

        /// <summary>
        /// Performs the unregistration steps. Each helper catches its own errors, so the inner
        /// catch mainly sees assembly lookup failures. The .tlb files are deleted even when the
        /// inner block failed. The outer catch covers assembly lookup failures raised during that
        /// deletion. writeSeparator is true only for a standalone unregister.
        /// </summary>
        private static bool UnregisterDo(bool writeSeparator)
        {
            bool success;

            try
            {
                if (writeSeparator)
                {
                    WriteLogFile("===================================================");
                    WriteLogFile("Unregister existing VeosPlayer automation.");
                    DumpExecutablePath();
                }

                try
                {
                    WriteLogFile("Get automation assemblies.");
                    Assembly automationAssembly = GetAutomationAssembly();
                    UnRegisterAssemblyTlb(automationAssembly);
                    UnRegisterAssemblyRegistrationServices(automationAssembly);

                    Assembly exportedTypesAssembly = GetAutomationExportedTypesAssembly();
                    UnRegisterAssemblyTlb(exportedTypesAssembly);

                    // Repoints or removes the version-independent ProgID before this type's CLSID
                    // key is deleted.
                    IndependentVersionHandling();
                    RemoveTypeLibRegistryEntries();

                    success = true;
                }
                catch (Exception ex)
                {
                    WriteLogFile(ex.Message);
                    success = false;
                }

                // Delete tlb's
                WriteLogFile("Delete TLB files.");
                // The assemblies are looked up again outside the inner try. A failure here reaches
                // the outer catch and also makes the result false.
                DeleteTypeLibFile(GetAutomationAssembly());

                DeleteTypeLibFile(GetAutomationExportedTypesAssembly());
            }
            catch (Exception ex)
            {
                WriteLogFile(ex.Message);
                success = false;
            }
 
            finally
            {
                WriteLogFile("Unregister done.");
                if (writeSeparator)
                {
                    WriteLogFile("===================================================");
                }
            }

            return success;
        }
 
        /// <summary>
        /// Opens the local machine classes key named by Resources.KeyClasses for writing. Under it,
        /// it creates or opens the Resources.IndepentProgID subkey and sets the defaults of its
        /// CLSID and CurrentVersion subkeys. If the classes key is missing, nothing is written.
        /// Exceptions propagate to the caller's catch.
        /// </summary>
        private static void CreateIndependentProgId(string progId, string clsid)
        {
            RegistryKey localKey = Registry.LocalMachine.OpenSubKey(Resources.KeyClasses, true);

            if (localKey != null)
            {
                RegistryKey independentKey = localKey.CreateSubKey(Resources.IndepentProgID);

                if (independentKey != null)
                {
                    RegistryKey clsidKey = independentKey.CreateSubKey(Resources.CLSID);

                    if (clsidKey != null)
                    {
                        clsidKey.SetValue((string) null, clsid);
                        clsidKey.Close();
                    }

                    RegistryKey currentKey = independentKey.CreateSubKey(Resources.CurrentVersion);

                    if (currentKey != null)
                    {
                        currentKey.SetValue((string) null, progId);
                        currentKey.Close();
                    }

                    independentKey.Close();
                }

                localKey.Close();
            }
        }

        /// <summary>
        /// Acts only when the version-independent key's CurrentVersion names this type's ProgID, so
        /// another program's registration is left alone. It looks for other class keys whose names
        /// start with the independent ProgID. If one exists, the independent key is repointed to
        /// it; otherwise the independent key is deleted.
        /// </summary>
        private static void IndependentVersionHandling()
        {
            if (GetCurrentVersionInIndependentProgIdKey() ==
                Marshal.GenerateProgIdForType(typeof (Application.Application)))
            {
                RegistryKey localKey = Registry.LocalMachine.OpenSubKey(Resources.KeyClasses, true);

                if (localKey != null)
                {
                    bool isOtherInstalled = false;
                    string independentOtherProgId = String.Empty;
                    String[] subKeys = localKey.GetSubKeyNames();

                    // The loop does not break, so when several keys match, the last one enumerated
                    // wins. The exact independent key name itself is excluded.
                    foreach (string subKey in subKeys)
                    {
                        // Registry key names are compared as the registry does, ignoring case.
                        if (Resources.IndepentProgID != null && subKey.StartsWith(Resources.IndepentProgID, StringComparison.OrdinalIgnoreCase) &&
                            !String.Equals(subKey, Resources.IndepentProgID, StringComparison.OrdinalIgnoreCase))
                        {
                            independentOtherProgId = subKey;
                            isOtherInstalled = true;
                        }
                    }

                    if (isOtherInstalled)
                    {
                        object clsid = null;
                        RegistryKey independentKey = localKey.OpenSubKey(independentOtherProgId);

                        if (independentKey != null)
                        {
                            // The CLSID is read first as a value on the key. If a CLSID subkey
                            // exists, its default value overrides that. clsid stays null when
                            // neither exists, and the independent key is then left unchanged.
                            clsid = independentKey.GetValue(Resources.CLSID);
                            RegistryKey independentClsidKey = independentKey.OpenSubKey(Resources.CLSID);

                            if (independentClsidKey != null)
                            {
                                clsid = independentClsidKey.GetValue(String.Empty);
                                independentClsidKey.Close();
                            }

                            independentKey.Close();
                        }

                        if (clsid != null)
                        {
                            // The other key's name becomes the new CurrentVersion, and its CLSID
                            // becomes the new CLSID.
                            CreateIndependentProgId(independentOtherProgId, clsid.ToString());
                        }
                    }
                    else
                    {
                        if (Resources.IndepentProgID != null)
                        {
                            // The key must exist here, because
                            // GetCurrentVersionInIndependentProgIdKey read CurrentVersion from it.
                            // DeleteSubKeyTree therefore has a target.
                            localKey.DeleteSubKeyTree(Resources.IndepentProgID);
                        }
                    }
                 
                    localKey.Close();                   
                }
            }
        }
 
        /// <summary>
        /// Returns String.Empty when any key along the path is missing, so
        /// IndependentVersionHandling changes nothing. A CurrentVersion key without a default value
        /// makes ToString throw; UnregisterDo catches that.
        /// </summary>
        private static string GetCurrentVersionInIndependentProgIdKey()
        {
            string result = String.Empty;
            RegistryKey localKey = Registry.LocalMachine.OpenSubKey(Resources.KeyClasses, true);

            if (localKey != null)
            {
                RegistryKey independentKey = localKey.OpenSubKey(Resources.IndepentProgID);

                if (independentKey != null)
                {
                    RegistryKey currentKey = independentKey.OpenSubKey(Resources.CurrentVersion);

                    if (currentKey != null)
                    {
                        result = currentKey.GetValue(String.Empty).ToString();
                        currentKey.Close();
                    }

                    independentKey.Close();
                }

                localKey.Close();
            }

            return result;
        }

        #endregion
    }
}
