/*
 * Maps simulation control entities to their automation wrappers and caches each wrapper, so one
 * entity yields the same wrapper until the cache is cleared. CreateAutomationEntity first looks in
 * the cache, which SetAutomationEntity can prefill. Otherwise it picks the wrapper class from the
 * full name of the entity's runtime type, stores the result and returns it. A single shared
 * instance holds the cache, and AutomationFacadeComponent empties it through Clear when startup
 * completes.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using torneTec.Veos.Components.AutomationFacade.ShareElements;
using torneTec.Veos.Components.SimulationControl.Entities;

using torneTec.Veos.Components.AutomationFacade.Exceptions;


using torneTec.Veos.Components.AutomationFacade.Properties;
using torneTec.Veos.Components.AutomationFacade.Entities;
using torneTec.Veos.Components.AutomationFacade.Application;
using System.Windows.Forms;

namespace torneTec.Veos.Components.AutomationFacade.Core
{
    internal sealed class AutomationFacadeFactory
    {
        static AutomationFacadeFactory instance = new AutomationFacadeFactory();
        /// <summary>
        /// Keyed by the entity object, so lookups rely on the entity's Equals and GetHashCode.
        /// </summary>
        Dictionary<IEntity, AutomationEntityBase> alreadyCreatedAutomationEntities = new Dictionary<IEntity, AutomationEntityBase>();
        internal static AutomationFacadeFactory Instance
        {
            get { return instance; }
        }

        /// <summary>
        /// For Performance purpose: When veos refreshes a veos.exe instance(e.g environment, bus, VPU and so on),AutomationFacade will refresh them at the sime time. To avoid creating new AutomationFacadeEntities instances, 
        /// veos core entity(like Environment, VPU and Bus) will register themselves during veos core refreshing. So that, CreateAutomationEntity() could find registered entity from a dictionary.
        /// </summary>
        internal void SetAutomationEntity(AutomationEntityBase automationEntityBase, IEntity entityBase)
        {
            // Null arguments are ignored, and the first wrapper registered for an entity is kept;
            // later registrations for the same entity change nothing.
            if (automationEntityBase != null && entityBase != null)
            {
                if (!alreadyCreatedAutomationEntities.ContainsKey(entityBase))
                {
                    alreadyCreatedAutomationEntities.Add(entityBase, automationEntityBase);
                }
            }
        }
        internal object CreateAutomationEntity(IApplication application, IEntity entityBase)
        {
            // Null input returns null rather than throwing.
            if (application == null || entityBase == null)
            {
                return null;
            }
            if (alreadyCreatedAutomationEntities.ContainsKey(entityBase))
            {
                return alreadyCreatedAutomationEntities[entityBase];
            }

            var entityType = entityBase.GetType();
            var entityTypeName = entityType.ToString();

            AutomationEntityBase res;

            // The cases compare full runtime type names, namespace included, so a derived type, or
            // the same class name in another namespace, falls to the default branch. Example: an
            // entity whose runtime type is the internal Bus class gets a new Bus wrapper, which is
            // cached, and a second call with that entity returns the same Bus instance.
            switch (entityTypeName)
            {
                case "torneTec.Veos.Components.SimulationControl.Internal.Entities.Project":
                    {
                        res = new Project(application, entityBase as SimulationControl.Entities.IProject);
                        break;
                    }
                case "torneTec.Veos.Components.SimulationControl.Internal.Entities.SimulationConfiguration":
                    {
                        res = new SimulationConfiguration(application, entityBase as SimulationControl.Entities.IProjectConfigurationEntity);
                        break;
                    }
                // Project configurations and simulation configurations share the
                // SimulationConfiguration wrapper.
                case "torneTec.Veos.Components.SimulationControl.Internal.Entities.ProjectConfiguration":
                    {
                        res = new SimulationConfiguration(application, entityBase as SimulationControl.Entities.IProjectConfigurationEntity);
                        break;
                    }
                case "torneTec.Veos.Components.SimulationControl.Internal.Entities.VpuEntity":
                    {
                        res = new Vpu(application, entityBase as SimulationControl.Entities.IVpuEntity);
                        break;
                    }
                case "torneTec.Veos.Components.SimulationControl.Internal.Entities.Bus":
                    {
                        res = new Bus(application, entityBase as SimulationControl.Entities.IBusEntity);
                        break;
                    }
                case "torneTec.Veos.Components.SimulationControl.Internal.Entities.BusController":
                    {
                        res = new BusController(application, entityBase as SimulationControl.Entities.IBusControllerEntity);
                        break;
                    }
                case "torneTec.Veos.Components.SimulationControl.Internal.Entities.VpuPortEntity":
                    {
                        res = new VpuPort(application, entityBase as SimulationControl.Entities.IVpuPortEntity);
                        break;
                    }
                case "torneTec.Veos.Components.SimulationControl.Internal.Entities.VpuPortDataElementEntity":
                    {
                        res = new VpuPortElementEntity(application, entityBase as SimulationControl.Entities.IVpuPortDataElementEntity);
                        break;
                    }
                default:
                    {
                        // An unknown type throws and nothing is cached for it; the message appends
                        // the type name in brackets to the resource text.
                        throw new FacadeFactoryElementNotExistException(Resources.ElementTypeNotExist + " [" + entityTypeName + "]");
                    }
            }
            alreadyCreatedAutomationEntities.Add(entityBase, res);
            return res;

        }
        /// <summary>
        /// Drops every cached wrapper, so the next request for any entity builds a new one.
        /// </summary>
        internal void Clear()
        {
            alreadyCreatedAutomationEntities.Clear();
        }
    }
}
