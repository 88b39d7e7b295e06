/*
 * An abstract base that binds an automation wrapper to one entity of type T and its application
 * root, and reads the name from that entity.
 */
using torneTec.Veos.Components.AutomationFacade.ShareElements;
using torneTec.Veos.Components.SimulationControl.Entities;

namespace torneTec.Veos.Components.AutomationFacade.Core
{
    public abstract class AutomationEntityBase<T> : AutomationEntityBase where T : IEntity
    {
        protected AutomationEntityBase(T entity, IApplication root)
            : base(entity)
        {
            Root = root;
        }

        public T Entity
        {
            // Casts the weakly held entity from the base class, so this yields null once that
            // entity has been collected.
            get { return (T) EntityObject; }
            set { EntityObject = value; }
        }

        public virtual string Name
        {
            get { return Entity.Name; }
        }
    }
}
