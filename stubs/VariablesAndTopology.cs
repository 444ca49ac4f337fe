// Stand-in for the builder's variable description and target topology types: plain data that a
// generator fills and the host shows.
namespace torneTec.Selvoro.Common.Libraries.BuilderTypes.VariableDescription
{
    using System.Collections.Generic;
    using torneTec.Selvoro.Common.Libraries.BuilderCore.VariableDescription;

    /// <summary>
    /// The base type of a measurable variable.
    /// </summary>
    public enum BaseType
    {
        UInt8,
        UInt32
    }

    public enum VariableWriteAccess
    {
        ReadWrite,
        ReadOnly
    }

    /// <summary>
    /// A named group of variable descriptors and sub-groups.
    /// </summary>
    public interface IVariableDescriptorGroup
    {
        string ReadableName { get; set; }

        IEnumerable<RawVariableDescriptor> Descriptors { get; }

        IEnumerable<IVariableDescriptorGroup> Groups { get; }

        void AddVariableDescriptor(RawVariableDescriptor descriptor);

        void AddVariableDescriptorGroup(IVariableDescriptorGroup group);
    }
}

namespace torneTec.Selvoro.Common.Libraries.BuilderCore.VariableDescription
{
    using System.Collections.Generic;
    using System.Linq;
    using torneTec.Selvoro.Common.Libraries.BuilderTypes.VariableDescription;

    /// <summary>
    /// One step of an offset: Count elements of a base type.
    /// </summary>
    public class OffsetItem
    {
        public OffsetItem(BaseType baseType)
        {
            this.BaseType = baseType;
        }

        public BaseType BaseType { get; private set; }

        public long Count { get; set; }
    }

    /// <summary>
    /// A measurable variable: a symbol of the generated code, at an offset from its start.
    /// </summary>
    public class RawVariableDescriptor
    {
        public RawVariableDescriptor(string name, BaseType baseType, string symbol)
        {
            this.Name = name;
            this.BaseType = baseType;
            this.Symbol = symbol;
            this.Offset = new List<OffsetItem>();
        }

        public string Name { get; private set; }

        public BaseType BaseType { get; private set; }

        public string Symbol { get; private set; }

        public VariableWriteAccess WriteAccess { get; set; }

        public IList<OffsetItem> Offset { get; private set; }

        /// <summary>
        /// Gets the offset in bytes: each item's Count times the size of its base type.
        /// </summary>
        public long OffsetInBytes
        {
            get { return this.Offset.Sum(item => item.Count * (item.BaseType == BaseType.UInt8 ? 1 : 4)); }
        }
    }
}

namespace torneTec.Selvoro.Common.Libraries.CodeGenerationBase.VariableDescription
{
    using System.Collections.Generic;
    using torneTec.Selvoro.Common.Libraries.BuilderCore.VariableDescription;
    using torneTec.Selvoro.Common.Libraries.BuilderTypes.VariableDescription;

    public class VariableDescriptorGroup : IVariableDescriptorGroup
    {
        private readonly List<RawVariableDescriptor> descriptors = new List<RawVariableDescriptor>();
        private readonly List<IVariableDescriptorGroup> groups = new List<IVariableDescriptorGroup>();

        /// <summary>
        /// Creates a group.
        /// </summary>
        /// <param name="parent">The group this one is meant for, or <c>null</c> for a root; the parent adds it.</param>
        /// <param name="readableName">The name.</param>
        public VariableDescriptorGroup(IVariableDescriptorGroup parent, string readableName)
        {
            this.ReadableName = readableName;
        }

        public string ReadableName { get; set; }

        public IEnumerable<RawVariableDescriptor> Descriptors
        {
            get { return this.descriptors; }
        }

        public IEnumerable<IVariableDescriptorGroup> Groups
        {
            get { return this.groups; }
        }

        public void AddVariableDescriptor(RawVariableDescriptor descriptor)
        {
            this.descriptors.Add(descriptor);
        }

        public void AddVariableDescriptorGroup(IVariableDescriptorGroup group)
        {
            this.groups.Add(group);
        }
    }
}

namespace torneTec.Selvoro.Common.Libraries.BuilderTypes.Topology
{
    using System.Collections.Generic;

    /// <summary>
    /// The parts of the target topology that code generators fill.
    /// </summary>
    public interface IVpuTopology
    {
        /// <summary>
        /// Gets or sets the time of one operating system hardware tick, in seconds.
        /// </summary>
        double OperatingSystemHardwareTickTime { get; set; }

        /// <summary>
        /// Gets the measurement rasters: per task, its raster id and sample time in seconds.
        /// </summary>
        IDictionary<string, KeyValuePair<uint, double>> MeasurementRasters { get; }
    }

    public class VpuTopology : IVpuTopology
    {
        public double OperatingSystemHardwareTickTime { get; set; }

        public IDictionary<string, KeyValuePair<uint, double>> MeasurementRasters { get; } = new Dictionary<string, KeyValuePair<uint, double>>();
    }
}
