// Stand-in for the player's component framework: components, the parts they include, the ports
// they provide, and the container that starts them and hands their parts to one another.
using System;
using System.Collections.Generic;
using System.Linq;

namespace torneTec.Veos.Common.Libraries.VeosCore.ComponentFoundation
{
    /// <summary>
    /// Names a port that a component provides through one of its parts.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class MultiPortProviderAttribute : Attribute
    {
        public MultiPortProviderAttribute(Type portType)
        {
            PortType = portType;
        }

        public Type PortType { get; private set; }
    }

    /// <summary>
    /// Names a port that a component uses from another component.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class MultiPortConsumerAttribute : Attribute
    {
        public MultiPortConsumerAttribute(Type portType)
        {
            PortType = portType;
        }

        public Type PortType { get; private set; }
    }

    /// <summary>
    /// A component of the player; the container runs its startup phases in order.
    /// </summary>
    public abstract class ComponentBase
    {
        internal readonly List<object> Parts = new List<object>();

        protected internal abstract void CreateParts();

        protected internal virtual void InitializeComponentsImpl()
        {
        }

        protected internal virtual void ConnectRequiredInternal()
        {
        }

        protected internal virtual void StartupCompletedImpl()
        {
        }

        protected T CreateIncludedComponentPart<T>() where T : new()
        {
            T part = new T();
            Parts.Add(part);
            return part;
        }
    }

    /// <summary>
    /// Holds the player's components, starts them and hands out the parts behind their ports.
    /// </summary>
    public class ComponentContainer
    {
        private readonly List<ComponentBase> components = new List<ComponentBase>();

        public static ComponentContainer Default { get; } = new ComponentContainer();

        public void Add(ComponentBase component)
        {
            components.Add(component);
        }

        /// <summary>
        /// Runs each startup phase over all components before the next phase begins.
        /// </summary>
        public void Startup()
        {
            components.ForEach(component => component.CreateParts());
            components.ForEach(component => component.InitializeComponentsImpl());
            components.ForEach(component => component.ConnectRequiredInternal());
            components.ForEach(component => component.StartupCompletedImpl());
        }

        /// <summary>
        /// The part of a component that provides the port T; null, or an exception when required,
        /// where no component provides it.
        /// </summary>
        public T GetProvidedComponentPart<T>(bool required) where T : class
        {
            T part = components
                .Where(component => component.GetType().GetCustomAttributes(typeof(MultiPortProviderAttribute), true)
                                             .Any(attribute => ((MultiPortProviderAttribute)attribute).PortType == typeof(T)))
                .SelectMany(component => component.Parts.OfType<T>())
                .FirstOrDefault();

            if (part == null && required)
            {
                throw new InvalidOperationException("No component provides " + typeof(T));
            }

            return part;
        }
    }
}
