// Stand-in for the builder's configuration reader: loads a module's configuration from plain XML.
// The root element is the module (<Os>); every child element names a property of its parent's
// definition interface: a container list gives one element per container with a name attribute, a
// single sub-container one element holding its children, a parameter list one element per value and a
// scalar one element with its text (enum members by name, numbers in invariant culture, true/false).
namespace torneTec.CmnEcuConfigBaseServices
{
    using System;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Xml.Linq;

    /// <summary>
    /// Reads a configuration file into the containers of the configuration model.
    /// </summary>
    public static class ConfigurationLoader
    {
        /// <summary>
        /// Loads a configuration file.
        /// </summary>
        /// <param name="path">The file.</param>
        /// <param name="moduleInterfaces">The definition interfaces of the modules the file may hold.</param>
        /// <returns>The configuration.</returns>
        public static EcuConfiguration Load(string path, params Type[] moduleInterfaces)
        {
            return Load(XDocument.Load(path), moduleInterfaces);
        }

        /// <summary>
        /// Loads a configuration document.
        /// </summary>
        /// <param name="document">The document.</param>
        /// <param name="moduleInterfaces">The definition interfaces of the modules the document may hold.</param>
        /// <returns>The configuration.</returns>
        /// <exception cref="InvalidDataException">An element names no module or property, or holds a value of the wrong kind.</exception>
        public static EcuConfiguration Load(XDocument document, params Type[] moduleInterfaces)
        {
            var root = document.Root;
            var moduleInterface = moduleInterfaces.FirstOrDefault(type => type.Name == "I" + root.Name.LocalName);
            if (moduleInterface == null)
            {
                throw new InvalidDataException(string.Format("The element '{0}' names no module.", root.Name.LocalName));
            }

            var module = ModuleContainerProxy.Create(moduleInterface, NameOf(root));
            Fill(module, moduleInterface, root);
            return new EcuConfiguration((IModule)module);
        }

        private static string NameOf(XElement element)
        {
            return (string)element.Attribute("name") ?? element.Name.LocalName;
        }

        private static void Fill(IModuleContainer container, Type definitionInterface, XElement element)
        {
            foreach (var child in element.Elements())
            {
                var property = new[] { definitionInterface }.Concat(definitionInterface.GetInterfaces())
                    .Select(type => type.GetProperty(child.Name.LocalName))
                    .FirstOrDefault(item => item != null);
                if (property == null)
                {
                    throw new InvalidDataException(string.Format(
                        "The element '{0}' in '{1}' names no property of {2}.", child.Name.LocalName, NameOf(element), definitionInterface.Name));
                }

                var type = property.PropertyType;
                var kind = type.IsGenericType ? type.GetGenericTypeDefinition() : null;
                if (kind == typeof(IContainers<>))
                {
                    var itemInterface = type.GetGenericArguments()[0];
                    var item = (IModuleContainer)type.GetMethod("AddNew").Invoke(property.GetValue(container), new object[] { NameOf(child) });
                    Fill(item, itemInterface, child);
                }
                else if (kind == typeof(IParameters<>))
                {
                    var value = Parse(child, type.GetGenericArguments()[0]);
                    typeof(System.Collections.Generic.ICollection<>).MakeGenericType(type.GetGenericArguments())
                        .GetMethod("Add").Invoke(property.GetValue(container), new[] { value });
                }
                else if (typeof(IModuleContainer).IsAssignableFrom(type))
                {
                    Fill((IModuleContainer)property.GetValue(container), type, child);
                }
                else
                {
                    property.SetValue(container, Parse(child, type));
                }
            }
        }

        private static object Parse(XElement element, Type type)
        {
            var text = element.Value.Trim();
            var valueType = Nullable.GetUnderlyingType(type) ?? type;
            try
            {
                if (valueType.IsEnum)
                {
                    return Enum.Parse(valueType, text);
                }

                return valueType == typeof(string) ? element.Value : Convert.ChangeType(text, valueType, CultureInfo.InvariantCulture);
            }
            catch (Exception e) when (e is FormatException || e is ArgumentException || e is OverflowException)
            {
                throw new InvalidDataException(string.Format(
                    "The element '{0}' holds '{1}', which is no {2}.", element.Name.LocalName, text, valueType.Name), e);
            }
        }
    }
}
