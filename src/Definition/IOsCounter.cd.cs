/*
 * Describes a counter's configuration. Its tick-based limits are read-write longs, and the tick
 * duration is an optional double. It also holds a nested collection of named constants given in
 * seconds. Of the scalar settings, only OsSecondsPerTick is nullable, so it is the only one that
 * can be left unset.
 */
using System.ComponentModel;

using torneTec.CmnEcuConfigBaseServices;

namespace torneTec.Selvoro.Common.Plugins.OsCodeGenerator.Definition
{
    public partial interface IOsCounter : IModuleContainer
    {
        [Description(@"This parameter contains the natural type or unit of the counter.")]
        EnumOsCounterType OsCounterType { get; set; }

        [Description(
            @"The MINCYCLE attribute specifies the minimum allowed number of counter ticks for a cyclic alarm linked to the counter.")]
        long OsCounterMinCycle { get; set; }

        [Description(
            @"Maximum possible allowed value of the system counter in ticks.")]
        long OsCounterMaxAllowedValue { get; set; }

        [Description(
            @"The TICKSPERBASE attribute specifies the number of ticks required to reach a counterspecific unit. The interpretation is implementation-specific.")]
        long OsCounterTicksPerBase { get; set; }

        /// <summary>
        /// Null means no tick duration was configured. The long limits above always hold some
        /// value.
        /// </summary>
        [Description(@"Time of one hardware tick in seconds.")]
        double? OsSecondsPerTick { get; set; }

        /// <summary>
        /// Get-only, so IOsTimeConstant children are added to or read from the returned collection
        /// instead of the property being replaced.
        /// </summary>
        [Description(
@"Allows the user to define constants which can be e.g. used to compare time values with timer tick values.

                                 A time value will be converted to a timer tick value during generation and can later on accessed via the OsConstName. The conversation is done by rounding time values to the nearest fitting tick value.")]
        IContainers<IOsTimeConstant> OsTimeConstant { get; }
    }
}
