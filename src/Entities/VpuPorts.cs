/*
 * Typed COM-visible list of VPU ports with no members of its own. It fixes AutomationEntityList to
 * wrap IVpuPortEntity items as VpuPort, exposed as IVpuPort, with an IVpuEntity as owner, as
 * Vpu.VpuPorts supplies.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using torneTec.Veos.Common.Entities;
using torneTec.Veos.Components.SimulationControl.Entities;
using torneTec.Veos.Components.AutomationFacade.ShareElements;
using torneTec.Veos.Components.AutomationFacade.Core;

namespace torneTec.Veos.Components.AutomationFacade.Entities 
{
    [Guid("846b4657-c535-4ab8-9e72-7f82d51de06e")]
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.None)]
    [ComDefaultInterface(typeof(IVpuPorts))]
    public class VpuPorts : AutomationEntityList<VpuPort, IVpuPort, IVpuPortEntity, IVpuEntity>, IVpuPorts
    {
        internal VpuPorts(IApplication root, IEnumerable<IVpuPortEntity> list, IVpuEntity listOwner)
            :base(root, list, listOwner)
        {
        }
    }
}
