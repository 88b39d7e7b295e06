/*
 * Exposes a simulation project to COM clients by wrapping a SimulationControl project entity.
 * Getters read the wrapped entity, or the application's SimulationControl, directly. Setters and
 * every operation that changes state hand their work to ThreadInvokeVoid as a lambda and also pass
 * the same values as arguments. Save, Close, port connection, import and removal act on
 * SimulationControl and its CurrentProject rather than on the wrapped entity, so they affect
 * whichever project is current. Child collections are built as fresh wrappers each time their
 * property is read.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using torneTec.Veos.Common.Entities;
using torneTec.Veos.Components.SimulationControl.Entities;
using System.Linq;
using torneTec.Veos.Components.AutomationFacade.ShareElements;
using torneTec.Veos.Components.AutomationFacade.Core;

namespace torneTec.Veos.Components.AutomationFacade.Entities 
{
    [Guid("D156C93C-D875-404F-AAE2-0645673B3FD3")]
    [ComVisible(true)]
    [ComDefaultInterface(typeof(IProject))]
    [ClassInterface(ClassInterfaceType.None)]
    public class Project : AutomationEntityBase<torneTec.Veos.Components.SimulationControl.Entities.IProject>, IProject
    {
        /// <summary>
        /// Internal, so instances are created within this assembly; root is the owning application
        /// and entity is the SimulationControl project being wrapped, and both go to the base
        /// class.
        /// </summary>
        internal Project(IApplication root, torneTec.Veos.Components.SimulationControl.Entities.IProject entity)
            :base(entity, root)
        {
        }

        #region IProject
        /// <summary>
        /// Hides the base Name: reads return base.Name, while writes set the entity's ProjectName
        /// through ThreadInvokeVoid.
        /// </summary>
        public new string Name
        {
            get
            {
                return base.Name;
            }

            set
            {
                ThreadInvokeVoid(
                (args) =>
                {
                    Entity.ProjectName = value;
                },
                value);
            }
        }

        /// <summary>
        /// Reports the application-wide dirty flag of SimulationControl, not a flag stored on this
        /// project's entity.
        /// </summary>
        public bool IsModified
        {
            get
            {
                return AutomationFacadePart.ApplicationInternal.SimulationControl.IsDirty;
            }
        }

        /// <summary>
        /// Asks the factory for a wrapper around the entity's configuration; the as-cast yields
        /// null if the factory returns an object that is not an ISimulationConfiguration.
        /// </summary>
        public ISimulationConfiguration Configuration
        {
            get
            {
                var config = AutomationFacadeFactory.Instance.CreateAutomationEntity(
                   this.Root, 
                   Entity.ProjectConfiguration) as ISimulationConfiguration;

                return config;
            }
        }

        /// <summary>
        /// Each read builds a new Vpus list over the entity's current VPUs, with this project's
        /// entity as the list owner, so two reads give two distinct objects.
        /// </summary>
        public IVpus Vpus
        {
            get 
            { 
                return new Vpus(Root, Entity.Vpus, this.Entity);
            }
        }

        /// <summary>
        /// Built the same way as Vpus, as a new list on each read owned by this project's entity.
        /// </summary>
        public IBuses Buses
        {
            get 
            { 
                return new Buses(Root, Entity.Buses, this.Entity);
            }
        }

        public string ProjectAuthor
        {
            get
            {
                return Entity.ProjectAuthor;
            }

            set
            {
                ThreadInvokeVoid(
                (args) =>
                {
                    Entity.ProjectAuthor = value;
                },
                value);
            }
        }

        public string ProjectDescription
        {
            get
            {
                return Entity.ProjectDescription;
            }

            set
            {
                ThreadInvokeVoid(
                (args) =>
                {
                    Entity.ProjectDescription = value;
                },
                value);
            }
        }

        /// <summary>
        /// ProjectCreated is returned as the entity holds it, as a string; no date parsing happens
        /// here.
        /// </summary>
        public string ProjectDate
        {
            get
            {
                return Entity.ProjectCreated;
            }
        }

        public string SystemFile
        {
            get
            {
                return Entity.SystemFile;
            }
        }

        public string SystemAuthor
        {
            get
            {
                return Entity.ProjectAuthor;
            }
        }

        public string SystemDescription
        {
            get
            {
                return Entity.ProjectDescription;
            }
        }
        #endregion

        #region IProject
        /// <summary>
        /// Saves through SimulationControl, which acts on its current project rather than on this
        /// wrapper's entity.
        /// </summary>
        public void Save(string filename)
        {
            ThreadInvokeVoid(
                (args) =>
                {
                    AutomationFacadePart.ApplicationInternal.SimulationControl.Save(filename);
                },
                filename);
        }

        /// <summary>
        /// The public flag means save, while SimulationControl.Close takes the opposite sense:
        /// Close(true) passes discardChanges as false, and Close(false) passes true.
        /// </summary>
        public void Close(bool saveChanges)
        {
            bool discardChanges = !saveChanges;

            ThreadInvokeVoid(
                (args) =>
                {
                    AutomationFacadePart.ApplicationInternal.SimulationControl.Close(discardChanges);
                },
                discardChanges);
        }

        /// <summary>
        /// Runs on SimulationControl's current project inside ThreadInvokeVoid, with no arguments
        /// passed along.
        /// </summary>
        public void ConnectUnconnectedPortsByName()
        {
            ThreadInvokeVoid(
                (args) =>
                {
                    AutomationFacadePart.ApplicationInternal.SimulationControl.CurrentProject.ConnectUnconnectedPortsByName();
                });
        }

        /// <summary>
        /// Port and VPU names and both element indexes are forwarded unchanged to the current
        /// project's ConnectVpuPorts.
        /// </summary>
        public void ConnectVpuPorts(
            string sourceVpu,
            string sourcePortName, 
            string destVpu, 
            string desPortName, 
            uint sourceElementIndex, 
            uint destElementIndex)
        {
            ThreadInvokeVoid(
                (args) =>
                {
                    AutomationFacadePart.ApplicationInternal.SimulationControl.CurrentProject.ConnectVpuPorts(sourceVpu, sourcePortName, destVpu, desPortName, sourceElementIndex, destElementIndex);
                },
                sourceVpu, sourcePortName, destVpu, desPortName, sourceElementIndex, destElementIndex);
        }

        /// <summary>
        /// If the OSA file does not exist, the method returns silently without importing anything.
        /// The file is read once, outside ThreadInvokeVoid. Each VPU is then imported in its own
        /// ThreadInvokeVoid call, so a failure stops the loop after the earlier VPUs have already
        /// been imported.
        /// </summary>
        public void ImportVpus(string osaFilePath, bool importConnectedBus)
        {
            FileInfo osaFile = new FileInfo(osaFilePath);
            if (!osaFile.Exists)
            {
                return;
            }

            var vpuEntities = AutomationFacadePart.ApplicationInternal.SimulationControl.GetVpusFromOsa(osaFilePath);

            foreach (var vpuEntity in vpuEntities)
            {
                // Copying the loop variable gives each lambda its own VPU to import.
                var entity = vpuEntity;
                ThreadInvokeVoid(
                (args) =>
                {
                    AutomationFacadePart.ApplicationInternal.SimulationControl.CurrentProject.ImportVpu(entity, importConnectedBus);
                },
                vpuEntity, importConnectedBus);                                
            }
        }

        /// <summary>
        /// Same flow as ImportVpus, but filtered to VPUs whose Name equals vpuName by
        /// case-sensitive ordinal comparison. When nothing matches, nothing is imported; when
        /// several VPUs share that name, all of them are imported.
        /// </summary>
        public void ImportNamedVpu(string osaFilePath, string vpuName, bool importConnectedBus)
        {
            FileInfo osaFile = new FileInfo(osaFilePath);
            if (!osaFile.Exists)
            {
                return;
            }

            var vpuEntities = AutomationFacadePart.ApplicationInternal.SimulationControl.GetVpusFromOsa(osaFilePath);
            var query = vpuEntities.Where<IVpuEntity>(vpuEntity => vpuEntity.Name.Equals(vpuName));

            foreach (var vpuEntity in query)
            {
                var entity = vpuEntity;
                ThreadInvokeVoid(
                (args) =>
                {
                    AutomationFacadePart.ApplicationInternal.SimulationControl.CurrentProject.ImportVpu(entity, importConnectedBus);
                },
                vpuEntity, importConnectedBus);                
            }
        }

        /// <summary>
        /// Removes by name on SimulationControl's current project, not through the wrapped entity.
        /// </summary>
        public void RemoveVpu(string vpuName)
        {
            ThreadInvokeVoid(
                (args) =>
                {
                    AutomationFacadePart.ApplicationInternal.SimulationControl.CurrentProject.RemoveVpu(vpuName);
                },
                vpuName);
        }
        #endregion
    }
}
