/*
 * A read-only, COM-facing view over a snapshot of simulation entities. Elements and Item wrap
 * entities on demand through AutomationFacadeFactory. Contains and IndexOf unwrap a passed wrapper
 * back to its entity. Each wrapper receives this list's Root.
 */
using System;
using System.Collections.Generic;
using torneTec.Veos.Components.AutomationFacade.ShareElements;
using torneTec.Veos.Components.SimulationControl.Entities;

namespace torneTec.Veos.Components.AutomationFacade.Core
{
    /// <summary>
    /// TAutomationElementType is the concrete wrapper used to unwrap arguments.
    /// TIAutomationElementType is the interface type returned to callers. TEntityListElementType is
    /// the wrapped entity type.
    /// </summary>
    public abstract class AutomationEntityList<TAutomationElementType, TIAutomationElementType, TEntityListElementType, TEntityListOwnerType>
        : AutomationBase
        where TAutomationElementType : AutomationEntityBase<TEntityListElementType>
        where TEntityListElementType : class, IEntity
        where TEntityListOwnerType : class
    {
        /// <summary>
        /// Weak reference behind EntityList. The entityList field below holds the same list
        /// strongly, so the target stays reachable while this object lives.
        /// </summary>
        [NonSerialized]
        private WeakReference entity;

        private IList<TEntityListElementType> entityList;

        /// <summary>
        /// Copies the source into a new list, so later changes to the source are not seen. A null
        /// source gives an empty list.
        /// </summary>
        protected AutomationEntityList(IApplication root, IEnumerable<TEntityListElementType> entity, TEntityListOwnerType listOwner)
        {
            entityList = new List<TEntityListElementType>();
            if (entity != null)
            {
                foreach (TEntityListElementType entityElement in entity)
                {
                    entityList.Add(entityElement);
                }
            }
            
            EntityList = entityList;
            Root = root;
            EntityListOwner = listOwner;
        }

        public IList<TEntityListElementType> EntityList 
        {
            get { return entity.Target as IList<TEntityListElementType>; }
            set { entity = new WeakReference(value); }
        }

        public virtual int Count
        {
            get { return EntityList.Count; }
        }

        public virtual TIAutomationElementType[] Elements
        {
            get
            {
                // Each call builds new wrappers. Null entities are skipped, so the array can be
                // shorter than Count.
                List<TIAutomationElementType> list = new List<TIAutomationElementType>();
                foreach(TEntityListElementType element in EntityList)
                {
                    if (element != null)
                    {
                        list.Add((TIAutomationElementType)AutomationFacadeFactory.Instance.CreateAutomationEntity(Root,element));
                    }
                }

                return list.ToArray();
            }
        }

        public virtual string[] Names
        {
            get
            {
                List<string> list = new List<string>();
                foreach (IEntity entityElement in EntityList)
                {
                    if (entityElement != null)
                    {
                        list.Add(entityElement.Name);
                    }
                }

                return list.ToArray();
            }
        }

        protected TEntityListOwnerType EntityListOwner { get; private set; }
        
        /// <summary>
        /// Returns a wrapper for the first entity whose Name equals nameParam with case-sensitive
        /// ==. It returns the type's default, null for interfaces, when nothing matches.
        /// </summary>
        public virtual TIAutomationElementType Item(string nameParam)
        {
            foreach (TEntityListElementType element in EntityList)
            {
                if (element != null && element.Name == nameParam)
                {
                    return (TIAutomationElementType)
                          AutomationFacadeFactory.Instance.CreateAutomationEntity(Root, element);
                }
            }

            return default(TIAutomationElementType);
        }

        public virtual bool Contains(TIAutomationElementType element)
        {
            // An argument that is not a TAutomationElementType yields false. Two different
            // wrappers of the same entity compare as equal.
            TAutomationElementType elementTemp = element as TAutomationElementType;
            return elementTemp != null && EntityList.Contains(elementTemp.Entity);
        }

        public virtual int IndexOf(TIAutomationElementType element)
        {
            TAutomationElementType elementTemp = element as TAutomationElementType;
            if (elementTemp != null)
            {
                return EntityList.IndexOf(elementTemp.Entity);
            }

            return -1;
        }

        /// <summary>
        /// Unlike Elements, this passes every element to the factory, including null ones.
        /// </summary>
        internal static TIAutomationElementType[] GetAutomationArray(IApplication root, IList<IEntity> elementList)
        {
            List<TIAutomationElementType> list = new List<TIAutomationElementType>();
            foreach (IEntity element in elementList)
            {
                list.Add((TIAutomationElementType)AutomationFacadeFactory.Instance.CreateAutomationEntity(root, element));
            }

            return list.ToArray();
        }
    }
}
