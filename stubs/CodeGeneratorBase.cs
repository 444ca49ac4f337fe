// Stand-in for the builder's code generation base library and builder types: the interface the host
// calls (ICodeGenerator), the generator base class that hands each call to the plug-in's protected
// ...Internal method, the provider attribute, the target platform, the code file collection, the
// exception handler and the C identifier check.
namespace torneTec.Selvoro.Common.Libraries.SelvoroCore
{
    /// <summary>
    /// The configuration of a target.
    /// </summary>
    public interface ITsmConfiguration
    {
        /// <summary>
        /// Gets the name of the target's C platform, e.g. "x86".
        /// </summary>
        string MyC { get; }
    }

    public class TsmConfiguration : ITsmConfiguration
    {
        public string MyC { get; set; }
    }
}

namespace torneTec.Selvoro.Common.Libraries.BuilderTypes.IO
{
    using System.Collections.Generic;

    /// <summary>
    /// The generated files, each file name with its text.
    /// </summary>
    public interface ICodeFileCollection : IDictionary<string, string>
    {
    }

    public class CodeFileCollection : Dictionary<string, string>, ICodeFileCollection
    {
    }
}

namespace torneTec.Selvoro.Common.Libraries.BuilderTypes.CodeGeneration
{
    using torneTec.CmnEcuConfigBaseServices;
    using torneTec.Selvoro.Common.Libraries.BuilderTypes.IO;
    using torneTec.Selvoro.Common.Libraries.BuilderTypes.Topology;
    using torneTec.Selvoro.Common.Libraries.BuilderTypes.VariableDescription;
    using torneTec.Selvoro.Common.Libraries.SelvoroCore;

    /// <summary>
    /// The target platform that code is generated for.
    /// </summary>
    public interface ITargetPlatform
    {
        ITsmConfiguration DesiredTargetPlatform { get; }
    }

    public class TargetPlatform : ITargetPlatform
    {
        public ITsmConfiguration DesiredTargetPlatform { get; set; }
    }

    /// <summary>
    /// The properties the host sets on a generator.
    /// </summary>
    public class CodeGeneratorProperties
    {
        /// <summary>
        /// Gets or sets the definition reference of the module the generator works on.
        /// </summary>
        public string ModuleConfigurationDefinitionReference { get; set; }
    }

    /// <summary>
    /// A code generator as the host drives it: the host sets the properties, then calls the steps in
    /// order and stops after a step that fails.
    /// </summary>
    public interface ICodeGenerator
    {
        string Name { get; set; }

        IEcuConfiguration Configuration { get; set; }

        CodeGeneratorProperties Properties { get; }

        ITargetPlatform RecentTargetPlatform { get; set; }

        bool CreateModuleView();

        bool Validate();

        bool StartCodeGeneration(ICodeFileCollection codeFiles);

        void GetAccessibleVariables(IVariableDescriptorGroup variables);

        bool UpdateVpuTopology(IVpuTopology vpuTopology);
    }
}

namespace torneTec.Selvoro.Common.Libraries.CodeGenerationBase
{
    using torneTec.CmnEcuConfigBaseServices;
    using torneTec.Selvoro.Common.Libraries.BuilderTypes.CodeGeneration;
    using torneTec.Selvoro.Common.Libraries.BuilderTypes.IO;
    using torneTec.Selvoro.Common.Libraries.BuilderTypes.Topology;
    using torneTec.Selvoro.Common.Libraries.BuilderTypes.VariableDescription;
    using torneTec.Selvoro.Common.Libraries.CodeGenerationBase.CodeGeneration;

    /// <summary>
    /// Base of the code generators that build a module view: each step of <see cref="ICodeGenerator"/>
    /// calls the matching protected ...Internal method.
    /// </summary>
    /// <typeparam name="TModuleView">The type of the module view.</typeparam>
    public abstract class FrameCodeGeneratorBase<TModuleView> : ICodeGenerator where TModuleView : class
    {
        private ICodeFileCollection codeFiles;

        public string Name { get; set; }

        public IEcuConfiguration Configuration { get; set; }

        public CodeGeneratorProperties Properties { get; } = new CodeGeneratorProperties();

        public ITargetPlatform RecentTargetPlatform { get; set; }

        /// <summary>
        /// Gets the module view built by <see cref="CreateModuleView"/>.
        /// </summary>
        public TModuleView ModuleView { get; private set; }

        public bool CreateModuleView()
        {
            this.ModuleView = this.CreateModuleViewInternal();
            return this.ModuleView != null;
        }

        public bool Validate()
        {
            return this.ValidateInternal();
        }

        public bool StartCodeGeneration(ICodeFileCollection codeFiles)
        {
            this.codeFiles = codeFiles;
            return this.StartCodeGenerationInternal(codeFiles);
        }

        public void GetAccessibleVariables(IVariableDescriptorGroup variables)
        {
            this.GetAccessibleVariablesInternal(variables);
        }

        public bool UpdateVpuTopology(IVpuTopology vpuTopology)
        {
            return this.UpdateVpuTopologyInternal(vpuTopology);
        }

        protected abstract TModuleView CreateModuleViewInternal();

        protected abstract bool ValidateInternal();

        protected abstract bool StartCodeGenerationInternal(ICodeFileCollection codeFiles);

        protected abstract void GetAccessibleVariablesInternal(IVariableDescriptorGroup variables);

        protected abstract bool UpdateVpuTopologyInternal(IVpuTopology vpuTopology);

        /// <summary>
        /// Lets the file build its content and puts its text into the collection given to
        /// <see cref="StartCodeGeneration"/>.
        /// </summary>
        /// <param name="file">The file.</param>
        protected void Save(GeneratedFile file)
        {
            this.codeFiles[file.FileName] = file.Render();
        }
    }
}

namespace torneTec.Selvoro.Common.Libraries.CodeGenerationBase.MetaData
{
    using System;

    /// <summary>
    /// Marks the class that the host creates to generate code for a module.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class CodeGenerationProviderAttribute : Attribute
    {
        public CodeGenerationProviderAttribute(Type moduleType, string name)
        {
            this.ModuleType = moduleType;
            this.Name = name;
        }

        /// <summary>
        /// Gets the definition interface of the module.
        /// </summary>
        public Type ModuleType { get; private set; }

        public string Name { get; private set; }
    }
}

namespace torneTec.Selvoro.Common.Libraries.CodeGenerationBase.Exception
{
    using torneTec.Selvoro.Common.Libraries.BuilderCore.Messages;
    using torneTec.Selvoro.Common.Libraries.SelvoroTypes;

    /// <summary>
    /// Base of the exceptions a code generator throws.
    /// </summary>
    public class CodeGeneratorException : System.Exception
    {
        public CodeGeneratorException(string message)
            : base(message)
        {
        }

        public CodeGeneratorException(string message, System.Exception innerException)
            : base(message, innerException)
        {
        }
    }

    /// <summary>
    /// Reports exceptions that a code generator did not handle itself.
    /// </summary>
    public static class CodeGenerationExceptionHandler
    {
        /// <summary>
        /// Submits a fatal message with the exception's text.
        /// </summary>
        public static void ManageUnhandledException(System.Exception exception)
        {
            new UnhandledExceptionMessage(exception).Submit();
        }

        private class UnhandledExceptionMessage : RawBuilderMessage
        {
            public UnhandledExceptionMessage(System.Exception exception)
                : base(Severity.Fatal)
            {
                this.ModuleName = "CodeGenerationBase";
                this.MessageCode = 1;
                this.DialogFormat = DialogFormat.ModalDialog;
                this.AddParameter(exception.GetType().Name + ": " + exception.Message);
            }
        }
    }
}

namespace torneTec.Selvoro.Common.Libraries.CodeGenerationBase.Utilities
{
    using System.Linq;
    using System.Text.RegularExpressions;

    public static class CodeGenerationUtilities
    {
        private static readonly string[] Keywords =
        {
            "auto", "break", "case", "char", "const", "continue", "default", "do", "double", "else", "enum",
            "extern", "float", "for", "goto", "if", "inline", "int", "long", "register", "restrict", "return",
            "short", "signed", "sizeof", "static", "struct", "switch", "typedef", "union", "unsigned", "void",
            "volatile", "while", "_Bool", "_Complex", "_Imaginary"
        };

        /// <summary>
        /// Checks whether a text is a C identifier: a letter or underscore, then letters, digits and
        /// underscores, and no keyword.
        /// </summary>
        public static bool IsCIdentifier(string text)
        {
            return text != null && Regex.IsMatch(text, "^[A-Za-z_][A-Za-z0-9_]*$") && !Keywords.Contains(text);
        }
    }
}
