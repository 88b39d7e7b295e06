/*
 * Typed COM-visible list of VPUs that adds nothing to AutomationEntityList. Items are IVpuEntity
 * objects wrapped as Vpu and exposed as IVpu, and the owner is the SimulationControl project that
 * Project.Vpus passes in.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using torneTec.Veos.Common.Entities;
using torneTec.Veos.Components.SimulationControl.Entities;
using torneTec.Veos.Components.AutomationFacade.Core;

namespace torneTec.Veos.Components.AutomationFacade.Entities 
{
	[Guid("B3A1D316-11F4-46C0-BFE5-EA73696C0F2C")]
	[ComVisible(true)]
	[ClassInterface(ClassInterfaceType.None)]
    [ComDefaultInterface(typeof(IVpus))]
    public class Vpus : AutomationEntityList<Vpu, IVpu, IVpuEntity, torneTec.Veos.Components.SimulationControl.Entities.IProject>, IVpus
    {
        internal Vpus(IApplication root, IEnumerable<torneTec.Veos.Components.SimulationControl.Entities.IVpuEntity> list, torneTec.Veos.Components.SimulationControl.Entities.IProject listOwner)
            :base(root, list, listOwner)
        {
        }
    }
}
