/*
 * Describes one expiry point: a tick offset plus child collections for task activations, event
 * settings and adjustment limits. One offset can therefore trigger several actions.
 */
using System.ComponentModel;

using torneTec.CmnEcuConfigBaseServices;

namespace torneTec.Selvoro.Common.Plugins.OsCodeGenerator.Definition
{
    public partial interface IOsScheduleTableExpiryPoint : IModuleContainer
    {
        /// <summary>
        /// Counted in the driving counter's ticks from the start of the table, not in seconds.
        /// </summary>
        [Description(
@"The offset from zero (in ticks) at which the expiry point is to be processed.")]
        long OsScheduleTblExpPointOffset { get; set; }

        [Description(
@"Task that is triggered by that schedule table.")]
        IContainers<IOsScheduleTableTaskActivation> OsScheduleTableTaskActivation { get; }

        [Description(
@"Event that is triggered by that schedule table.")]
        IContainers<IOsScheduleTableEventSetting> OsScheduleTableEventSetting { get; }

        [Description(
            @"Adjustable expiry point")]
        IContainers<IOsScheduleTblAdjustableExpPoint> OsScheduleTblAdjustableExpPoint { get; }
    }
}
