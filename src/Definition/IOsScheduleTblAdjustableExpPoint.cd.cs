/*
 * Limits how far an expiry point's offset may be adjusted, as a maximum advance and a maximum
 * retard. Both are non-nullable longs in ticks.
 */
using System.ComponentModel;

using torneTec.CmnEcuConfigBaseServices;

namespace torneTec.Selvoro.Common.Plugins.OsCodeGenerator.Definition
{
    public partial interface IOsScheduleTblAdjustableExpPoint : IModuleContainer
    {
        /// <summary>
        /// Example: with an offset of 50, an advance of 5 and a retard of 3, the point may be moved
        /// anywhere from 47 to 55.
        /// </summary>
        [Description(
            @"The maximum positive adjustment that can be made to the expiry point offset (in ticks).")]
        long OsScheduleTableMaxAdvance { get; set; }

        [Description(
            @"The maximum negative adjustment that can be made to the expiry point offset (in ticks).")]
        long OsScheduleTableMaxRetard { get; set; }
    }
}
