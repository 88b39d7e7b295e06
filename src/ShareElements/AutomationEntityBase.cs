/*
 * Abstract base that holds its entity only through a weak reference, so the wrapper does not keep
 * the entity alive. EntityObject returns null once the entity has been collected.
 */
using System;
using System.Runtime.InteropServices;
using torneTec.Veos.Components.SimulationControl.Entities;

namespace torneTec.Veos.Components.AutomationFacade.ShareElements
{
    [ComVisible(true)]
    [Guid("6055ADE2-ED0B-421A-939E-BB14EE5457EB")]
    [ClassInterface(ClassInterfaceType.None)]
    public abstract class AutomationEntityBase : AutomationBase, IAutomationEntityBase
    {
        [NonSerialized]
        private WeakReference technicalEntity;

        protected AutomationEntityBase()
        {
            EntityObject = null;
        }

        protected AutomationEntityBase(IEntity instanceObj)
        {
            EntityObject = instanceObj;
        }

        protected IEntity EntityObject
        {
            get
            {
                // technicalEntity is null only before the setter has run. After collection, Target
                // is null, so both cases yield null.
                return technicalEntity == null ? null : technicalEntity.Target as IEntity;
            }
            set
            {
                // Every assignment creates a new weak reference, including one to null from the
                // parameterless constructor.
                technicalEntity = new WeakReference(value);
            }
        }
    }
}
