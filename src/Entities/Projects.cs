/*
 * Presents the single project that SimulationControl can hold as a COM-visible collection of zero
 * or one items. Every member reads SimulationControl.CurrentProject afresh. Active wraps that
 * project through the factory, and Elements, Item, Open and CreateNew all go through Active, so
 * each call yields a new wrapper. Open and CreateNew run inside ThreadInvoke and return the
 * resulting active project, or null when SimulationControl reports failure.
 */
using System;
using System.Runtime.InteropServices;
using torneTec.Veos.Components.SimulationControl.Entities;
using torneTec.Veos.Components.AutomationFacade.ShareElements;
using torneTec.Veos.Components.AutomationFacade.Core;

namespace torneTec.Veos.Components.AutomationFacade.Entities 
{
    [Guid("E587A6EF-8BFB-4076-82E4-0EC6D661C2AF")]
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.None)]
    public class Projects : AutomationBase, IProjects
    {
        /// <summary>
        /// Holds only the application reference; project state is always read from
        /// SimulationControl.
        /// </summary>
        internal Projects(IApplication app)
        {
            Root = app;
        }

        #region IProjects

        /// <summary>
        /// Returns 0 when SimulationControl has no current project and 1 otherwise.
        /// </summary>
        public int Count
        {
            get 
            {
                if (AutomationFacadePart.ApplicationInternal.SimulationControl.CurrentProject == null)
                {
                    return 0;
                }

                return 1;
            }
        }

        /// <summary>
        /// Sized from Count, so the array is empty when there is no project and otherwise holds the
        /// current project's name.
        /// </summary>
        public string[] Names
        {
            get
            {
                int count = Count;
                string[] names = new string[count];

                if (count == 1)
                {
                    names[0] = AutomationFacadePart.ApplicationInternal.SimulationControl.CurrentProject.Name;
                }

                return names;
            }
        }

        /// <summary>
        /// Returns null with no current project; otherwise returns a new factory-made wrapper,
        /// which the as-cast turns into null if it is not an IProject.
        /// </summary>
        public IProject Active
        {
            get
            {
                IProject activeProject = null;
                var activeEntity = AutomationFacadePart.ApplicationInternal.SimulationControl.CurrentProject;
                if (activeEntity == null)
                {
                    return activeProject;
                }

                activeProject =
                    AutomationFacadeFactory.Instance.CreateAutomationEntity(this.Root, activeEntity) as IProject;

                return activeProject;
            }
        }

        /// <summary>
        /// Active is read twice here, so the wrapper stored in the array is a different object from
        /// the one tested for null.
        /// </summary>
        public IProject[] Elements
        {
            get 
            {
                IProject[] projects;

                if (this.Active == null)
                {
                    projects = new IProject[0];
                }
                else 
                {
                    projects = new IProject[1];
                    projects[0] = this.Active;
                }
                
                return projects;
            }
        }

        /// <summary>
        /// Returns null rather than throwing when SimulationControl.Open reports false; on success
        /// it returns the newly active project.
        /// </summary>
        public Entities.IProject Open(string projectFileName)
        {
            return (IProject)this.ThreadInvoke((args) =>
            {
                var succeeded = AutomationFacadePart.ApplicationInternal.SimulationControl.Open(projectFileName);
                if (succeeded)
                {
                    return this.Active;
                }

                return null;

            }, projectFileName);
        }

        /// <summary>
        /// Only the current project can match; the name test is case-sensitive ordinal, and any
        /// other name, or having no project, gives null.
        /// </summary>
        public IProject Item(string nameParam)
        {
            if (this.Active != null && this.Active.Name.Equals(nameParam))
            {
                return this.Active;
            }

            return null;
        }

        /// <summary>
        /// Creates a project through SimulationControl.New and returns it as Active, or null if New
        /// reports false.
        /// </summary>
        public IProject CreateNew()
        {
            return (IProject)this.ThreadInvoke((args) =>
            {
                var succeeded = AutomationFacadePart.ApplicationInternal.SimulationControl.New();
                if (succeeded)
                {
                    return this.Active;
                }

                return null;

            }, "System");
        }
        #endregion
    }
}
