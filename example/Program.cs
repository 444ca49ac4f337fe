// The host's part, as the builder program does it: loads a configuration, finds and creates the
// plug-in's code generator, drives its steps in order and writes and prints what it returns.
namespace Example
{
    using System;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Reflection;
    using torneTec.CmnEcuConfigBaseServices;
    using torneTec.Selvoro.Common.Libraries.BuilderCore.Messages;
    using torneTec.Selvoro.Common.Libraries.BuilderTypes.CodeGeneration;
    using torneTec.Selvoro.Common.Libraries.BuilderTypes.IO;
    using torneTec.Selvoro.Common.Libraries.BuilderTypes.Topology;
    using torneTec.Selvoro.Common.Libraries.BuilderTypes.VariableDescription;
    using torneTec.Selvoro.Common.Libraries.CodeGenerationBase.MetaData;
    using torneTec.Selvoro.Common.Libraries.CodeGenerationBase.VariableDescription;
    using torneTec.Selvoro.Common.Libraries.SelvoroCore;

    internal static class Program
    {
        /// <summary>
        /// Runs the plug-in on a configuration.
        /// </summary>
        /// <param name="args">The configuration file, the output folder and the target platform.</param>
        /// <returns>0 when every step succeeded, 1 when a step failed, 2 when the call or the file was wrong.</returns>
        private static int Main(string[] args)
        {
            // Exactly three arguments are required; any other count prints the usage and returns 2
            // before any assembly is loaded.
            if (args.Length != 3)
            {
                Console.Error.WriteLine("usage: Example <configuration file> <output folder> <target platform>");
                return 2;
            }

            // Takes the first type in the assembly that carries the provider attribute; First
            // throws when no type has it, and if several do, the first one GetTypes returns is
            // used.
            var generatorType = Assembly.Load(new AssemblyName("OsCodeGenerator")).GetTypes()
                .First(type => type.GetCustomAttribute<CodeGenerationProviderAttribute>() != null);
            var provider = generatorType.GetCustomAttribute<CodeGenerationProviderAttribute>();
            // CreateInstance needs a public parameterless constructor, and the cast fails unless
            // the type implements ICodeGenerator; either failure throws instead of returning 2.
            var generator = (ICodeGenerator)Activator.CreateInstance(generatorType);
            generator.Name = provider.Name;
            // Only I/O, invalid-data and XML errors from loading become exit code 2; any other
            // exception propagates out of Main.
            try
            {
                generator.Configuration = ConfigurationLoader.Load(args[0], provider.ModuleType);
            }
            catch (Exception e) when (e is IOException || e is InvalidDataException || e is System.Xml.XmlException)
            {
                Console.Error.WriteLine(e.Message);
                return 2;
            }

            // GetCustomAttribute returns null when the module type lacks DefinitionRefAttribute,
            // so reading Reference would then throw.
            generator.Properties.ModuleConfigurationDefinitionReference = provider.ModuleType.GetCustomAttribute<DefinitionRefAttribute>().Reference;
            // The third argument is passed through unchanged as the desired target platform text.
            generator.RecentTargetPlatform = new TargetPlatform { DesiredTargetPlatform = new TsmConfiguration { MyC = args[2] } };

            var files = new CodeFileCollection();
            // The root group gets a null first argument and the generator's name, which heads the
            // variable listing printed below.
            var variables = new VariableDescriptorGroup(null, generator.Name);
            var topology = new VpuTopology();
            // The && chain short-circuits, so the three steps run in this order and a false result
            // skips the rest.
            var succeeded = generator.CreateModuleView() && generator.Validate() && generator.StartCodeGeneration(files);
            if (succeeded)
            {
                // Variables and topology are gathered only after generation succeeded, and
                // succeeded then reflects UpdateVpuTopology alone.
                generator.GetAccessibleVariables(variables);
                succeeded = generator.UpdateVpuTopology(topology);
            }

            // Files are written even when a step failed, so a partial set may reach the folder;
            // existing files with the same name are overwritten.
            Directory.CreateDirectory(args[1]);
            foreach (var file in files)
            {
                File.WriteAllText(Path.Combine(args[1], file.Key), file.Value);
                Console.WriteLine("wrote " + Path.Combine(args[1], file.Key));
            }

            Console.WriteLine("Messages:");
            foreach (var message in MessageLog.Messages)
            {
                // The indent is two spaces plus two per depth level, e.g. depth 2 gives six
                // spaces.
                Console.WriteLine(new string(' ', 2 + (2 * message.Depth)) + message.MessageText);
            }

            Console.WriteLine("Variables of " + variables.ReadableName + ":");
            foreach (var group in variables.Groups)
            {
                Console.WriteLine("  " + group.ReadableName);
                foreach (var variable in group.Descriptors)
                {
                    // The name is padded to 28 columns, and the invariant culture keeps the number
                    // formatting the same on every machine.
                    Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "    {0,-28} {1} + {2} bytes, {3}, {4}", variable.Name, variable.Symbol, variable.OffsetInBytes, variable.BaseType, variable.WriteAccess));
                }
            }

            Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "Hardware tick time: {0} s", topology.OperatingSystemHardwareTickTime));
            Console.WriteLine("Measurement rasters:");
            // Rasters are sorted by the raster number in their value pair, not by their key.
            foreach (var raster in topology.MeasurementRasters.OrderBy(item => item.Value.Key))
            {
                Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "  {0,-16} raster {1}, sample time {2} s", raster.Key, raster.Value.Key, raster.Value.Value));
            }

            Console.WriteLine(succeeded ? "succeeded" : "failed");
            // Exit code 0 means success and 1 means a step failed; 2 is returned only earlier, for
            // a wrong call or an unreadable configuration.
            return succeeded ? 0 : 1;
        }
    }
}
