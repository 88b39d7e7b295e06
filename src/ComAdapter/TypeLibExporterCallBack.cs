/*
 * Acts as the sink for type library export. When an assembly being exported references another
 * assembly, ResolveRef exports that assembly too and returns its type library. Each exported
 * library is saved next to its assembly and recorded in AssemblyList.
 */
using System.Collections.Generic;
using System.Reflection;
using System.IO;
using System.Runtime.InteropServices;
using COMInterop;
using ITypeLib = System.Runtime.InteropServices.ComTypes.ITypeLib;

namespace torneTec.Veos.Components.AutomationFacade.ComAdapter
{
    /// <summary>
    /// This class handles the event that needed when search for assembly which is using in COM
    /// </summary>
    class TypeLibExporterCallback : ITypeLibExporterNotifySink
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public TypeLibExporterCallback()
        {
            AssemblyList = new Dictionary<ITypeLib, Assembly>();
        }

        public Dictionary<ITypeLib, Assembly> AssemblyList { get; private set; }

        #region ITypeLibExporterNotifySink Members

        public void ReportEvent(ExporterEventKind eventKind, int eventCode, string eventMsg)
        {

        }

        public object ResolveRef(Assembly assembly)
        {
            string fileName = Path.ChangeExtension(assembly.Location, ".tlb");
            ITypeLibConverter converter = new TypeLibConverter();
            // Passing this as the sink makes the export recursive, so the references of the
            // referenced assembly resolve the same way; Foo.dll yields Foo.tlb in the same folder.
            ITypeLib typeLib = (ITypeLib)converter.ConvertAssemblyToTypeLib(assembly, fileName, TypeLibExporterFlags.None, this);
            ((ICreateITypeLib)typeLib).SaveAllChanges();

            if (!AssemblyList.ContainsKey(typeLib) && !AssemblyList.ContainsValue(assembly))
            {
                AssemblyList.Add(typeLib, assembly);
            }
            return typeLib;
        }

        #endregion
    }
}
