// Stand-in for the builder's configuration model library (torneTec.CmnEcuConfigBaseServices): the
// container, list and attribute types that the definition interfaces in src/Definition are written
// against, and one DispatchProxy class that implements every definition interface, as the builder does.
namespace torneTec.CmnEcuConfigBaseServices
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Reflection;

    /// <summary>
    /// A container of the configuration.
    /// </summary>
    public interface IModuleContainer
    {
        /// <summary>
        /// Gets the short name of the container.
        /// </summary>
        /// <returns>The name given at creation.</returns>
        string GetName();
    }

    /// <summary>
    /// The root container of one module's configuration.
    /// </summary>
    public interface IModule : IModuleContainer
    {
    }

    /// <summary>
    /// A list of sub-containers of one definition.
    /// </summary>
    /// <typeparam name="T">The definition interface of the sub-containers.</typeparam>
    public interface IContainers<T> : IList<T> where T : IModuleContainer
    {
        /// <summary>
        /// Creates a new container, appends it and returns it.
        /// </summary>
        /// <param name="name">The name of the new container.</param>
        /// <returns>The new container.</returns>
        T AddNew(string name);
    }

    /// <summary>
    /// A list of parameter values.
    /// </summary>
    /// <typeparam name="T">The value type.</typeparam>
    public interface IParameters<T> : IList<T>
    {
    }

    /// <summary>
    /// A configuration holding the modules that the code generators are given.
    /// </summary>
    public interface IEcuConfiguration
    {
        /// <summary>
        /// Gets the module whose definition interface carries the given definition reference.
        /// </summary>
        /// <typeparam name="T">The module's definition interface.</typeparam>
        /// <param name="definitionReference">The definition reference.</param>
        /// <returns>The module, or <c>null</c> when there is none.</returns>
        T GetModuleConfigurationByDefinitionReference<T>(string definitionReference) where T : class, IModule;
    }

    /// <summary>
    /// Names the definition that an interface implements.
    /// </summary>
    [AttributeUsage(AttributeTargets.Interface)]
    public sealed class DefinitionRefAttribute : Attribute
    {
        public DefinitionRefAttribute(string reference)
        {
            this.Reference = reference;
        }

        public string Reference { get; private set; }
    }

    /// <summary>
    /// Names the standard definition that an interface refines.
    /// </summary>
    [AttributeUsage(AttributeTargets.Interface)]
    public sealed class RefinedDefinitionRefAttribute : Attribute
    {
        public RefinedDefinitionRefAttribute(string reference)
        {
            this.Reference = reference;
        }

        public string Reference { get; private set; }
    }

    /// <summary>
    /// The configuration given to the code generators.
    /// </summary>
    public class EcuConfiguration : IEcuConfiguration
    {
        private readonly List<IModule> modules;

        public EcuConfiguration(params IModule[] modules)
        {
            this.modules = modules.ToList();
        }

        public T GetModuleConfigurationByDefinitionReference<T>(string definitionReference) where T : class, IModule
        {
            return this.modules.OfType<T>().FirstOrDefault(module => module.GetType().GetInterfaces().Any(
                type => string.Equals(type.GetCustomAttribute<DefinitionRefAttribute>()?.Reference, definitionReference, StringComparison.Ordinal)));
        }
    }

    /// <summary>
    /// The list behind every <see cref="IContainers{T}"/> property.
    /// </summary>
    public class ContainerList<T> : List<T>, IContainers<T> where T : IModuleContainer
    {
        public T AddNew(string name)
        {
            var container = (T)ModuleContainerProxy.Create(typeof(T), name);
            this.Add(container);
            return container;
        }
    }

    /// <summary>
    /// The list behind every <see cref="IParameters{T}"/> property.
    /// </summary>
    public class ParameterList<T> : List<T>, IParameters<T>
    {
    }

    /// <summary>
    /// Implements any definition interface: a getter returns what was set, else the default; lists and
    /// sub-containers are created on first read; GetName returns the name given at creation.
    /// </summary>
    public class ModuleContainerProxy : DispatchProxy
    {
        private readonly Dictionary<string, object> values = new Dictionary<string, object>();
        private string name;

        /// <summary>
        /// Creates a container that implements <paramref name="definitionInterface"/>.
        /// </summary>
        /// <param name="definitionInterface">The definition interface.</param>
        /// <param name="name">The container's name.</param>
        /// <returns>The new container.</returns>
        public static IModuleContainer Create(Type definitionInterface, string name)
        {
            var container = DispatchProxy.Create(definitionInterface, typeof(ModuleContainerProxy));
            ((ModuleContainerProxy)container).name = name;
            return (IModuleContainer)container;
        }

        /// <summary>
        /// Gets the values held by a container: its sub-containers, lists and scalars.
        /// </summary>
        /// <param name="container">The container.</param>
        /// <returns>The values, in the order they were first set or read.</returns>
        internal static IEnumerable<object> ValuesOf(IModuleContainer container)
        {
            var proxy = container as ModuleContainerProxy;
            return proxy == null ? Enumerable.Empty<object>() : proxy.values.Values;
        }

        protected override object Invoke(MethodInfo targetMethod, object[] args)
        {
            if (targetMethod.Name == nameof(IModuleContainer.GetName))
            {
                return this.name;
            }

            if (targetMethod.Name.StartsWith("set_", StringComparison.Ordinal))
            {
                this.values[targetMethod.Name.Substring(4)] = args[0];
                return null;
            }

            if (!targetMethod.Name.StartsWith("get_", StringComparison.Ordinal))
            {
                throw new NotSupportedException(targetMethod.Name);
            }

            var property = targetMethod.Name.Substring(4);
            object value;
            if (!this.values.TryGetValue(property, out value))
            {
                value = CreateDefault(targetMethod.ReturnType, property);
                if (value != null && !targetMethod.ReturnType.IsValueType)
                {
                    this.values[property] = value;
                }
            }

            return value;
        }

        private static object CreateDefault(Type type, string property)
        {
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(IContainers<>))
            {
                return Activator.CreateInstance(typeof(ContainerList<>).MakeGenericType(type.GetGenericArguments()));
            }

            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(IParameters<>))
            {
                return Activator.CreateInstance(typeof(ParameterList<>).MakeGenericType(type.GetGenericArguments()));
            }

            if (type.IsInterface && typeof(IModuleContainer).IsAssignableFrom(type))
            {
                return Create(type, property);
            }

            return type.IsValueType && Nullable.GetUnderlyingType(type) == null ? Activator.CreateInstance(type) : null;
        }
    }
}
