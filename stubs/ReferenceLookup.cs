// Stand-in for the reference lookup of the builder's code generation base library: resolves a
// reference such as "Task10ms" or "/Os/Task10ms" to the container of the asked definition interface
// whose name is the reference's last segment.
namespace torneTec.Selvoro.Common.Libraries.CodeGenerationBase.ModuleConfiguration
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using torneTec.CmnEcuConfigBaseServices;

    /// <summary>
    /// Resolves references between the containers of one module.
    /// </summary>
    /// <typeparam name="TModule">The module's definition interface.</typeparam>
    public class SingleModuleReferenceLookupTable<TModule> where TModule : IModule
    {
        private readonly TModule module;

        public SingleModuleReferenceLookupTable(TModule module)
        {
            this.module = module;
        }

        /// <summary>
        /// Finds the container that a reference names. The module is searched anew on every call, so
        /// containers added after the table was created are found too.
        /// </summary>
        /// <typeparam name="TContainer">The definition interface of the referenced container.</typeparam>
        /// <param name="reference">The reference.</param>
        /// <param name="referencingContainer">The container holding the reference.</param>
        /// <param name="circularReferenceDetected">Always <c>false</c>: a lookup by name cannot run in circles.</param>
        /// <param name="filter">A further condition on the candidates, or <c>null</c>.</param>
        /// <returns>The container, or <c>null</c> when none has that name.</returns>
        public TContainer GetContainerByReference<TContainer>(string reference, IModuleContainer referencingContainer, out bool? circularReferenceDetected, Func<TContainer, bool> filter)
            where TContainer : class, IModuleContainer
        {
            circularReferenceDetected = false;
            if (string.IsNullOrWhiteSpace(reference))
            {
                return null;
            }

            var name = reference.Substring(reference.LastIndexOf('/') + 1);
            return AllContainers(this.module).OfType<TContainer>().FirstOrDefault(
                container => string.Equals(container.GetName(), name, StringComparison.Ordinal) && (filter == null || filter(container)));
        }

        private static IEnumerable<IModuleContainer> AllContainers(IModuleContainer container)
        {
            yield return container;
            foreach (var value in ModuleContainerProxy.ValuesOf(container))
            {
                var children = value is IModuleContainer ? new[] { value } : (value as IEnumerable ?? new object[0]).Cast<object>();
                foreach (var child in children.OfType<IModuleContainer>().SelectMany(AllContainers))
                {
                    yield return child;
                }
            }
        }
    }
}
