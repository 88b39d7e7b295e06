/*
 * Typed COM-visible list of port data elements that adds nothing to AutomationEntityList. It only
 * fixes the type arguments: VpuPortElementEntity as the wrapper, IVpuPortDataElementEntity as the
 * wrapped entity type and IVpuPortEntity as the owner.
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
	[Guid("38A3D4AA-7FAC-4441-B8E1-AEC9097ED5D8")]
	[ComVisible(true)]
	[ClassInterface(ClassInterfaceType.None)]
    [ComDefaultInterface(typeof(IVpuPortElementEntities))]
    public class VpuPortElementEntities 
        : AutomationEntityList<VpuPortElementEntity, IVpuPortElementEntity, IVpuPortDataElementEntity, IVpuPortEntity>, IVpuPortElementEntities
    {
        internal VpuPortElementEntities(IApplication root, IEnumerable<IVpuPortDataElementEntity> list, IVpuPortEntity listOwner)
            :base(root, list, listOwner)
        {
        }
    }
}
