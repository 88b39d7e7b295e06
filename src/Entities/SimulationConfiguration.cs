/*
 * COM wrapper over a project configuration entity. Getters read the entity directly on the calling
 * thread. Setters pass through ThreadInvokeVoid, so each write runs on the application's
 * MainThread.
 */
using System.Runtime.InteropServices;
using torneTec.Veos.Components.AutomationFacade.Core;
using torneTec.Veos.Components.AutomationFacade.ShareElements;
using torneTec.Veos.Components.SimulationControl.Entities;

namespace torneTec.Veos.Components.AutomationFacade.Entities
{
    [ComVisible(true)]
    [Guid("32C30A7E-07C4-475C-8D37-4FC80809E50A")]
    [ClassInterface(ClassInterfaceType.None)]
    public class SimulationConfiguration : AutomationEntityBase<IProjectConfigurationEntity>, ISimulationConfiguration
    {
        internal SimulationConfiguration(torneTec.Veos.Components.AutomationFacade.IApplication root, IProjectConfigurationEntity configurationEntity)
            : base(configurationEntity, root)
        {
        }

        public double SimulationTime
        {
            get { return Entity.SimulationTime; }
            // The lambda uses the captured value and ignores its args parameter. The array only
            // satisfies ThreadInvokeVoid's signature.
            set { ThreadInvokeVoid(args => { Entity.SimulationTime = value;}, new object[] { value }); }
        }

        public double BreakAtTime
        {
            get { return Entity.BreakAtTime; }
            set { ThreadInvokeVoid(args => { Entity.BreakAtTime = value; }, new object[] { value }); }
        }

        public bool EnableSimulationLog
        {
            get { return Entity.EnableSimulationLog; }
            set { ThreadInvokeVoid(args => { Entity.EnableSimulationLog = value; }, new object[] { value }); }
        }

        public bool EnableBusSimulationLog
        {
            get { return Entity.EnableBusSimulationLog; }
            set { ThreadInvokeVoid(args => { Entity.EnableBusSimulationLog = value; }, new object[] { value }); }
        }
        
        public double AccelerationFactor
        {
            get { return Entity.AccelerationFactor; }
            // Like the other setters, the write is marshalled to MainThread when the caller is on
            // another thread.
            set { ThreadInvokeVoid(args => { Entity.AccelerationFactor = value; }, new object[] { value });
            }
        }

        public double SingleStepTime
        {
            get { return Entity.SingleStepTime; }
            set { ThreadInvokeVoid(args => { Entity.SingleStepTime = value; }, new object[] { value }); }
        }
    }
}
