/*
 * Configures how a schedule table starts at OS startup. The start type decides which of the two
 * tick values is used. The app mode references limit the start to particular application modes.
 */
using System.ComponentModel;

using torneTec.CmnEcuConfigBaseServices;

namespace torneTec.Selvoro.Common.Plugins.OsCodeGenerator.Definition
{
    public partial interface IOsScheduleTableAutostart : IModuleContainer
    {
        [Description(
@"This specifies the type of the autostart for the schedule table.")]
        EnumOsScheduleTableAutostartType OsScheduleTableAutostartType { get; set; }

        /// <summary>
        /// Both tick values are non-nullable, so the one that is not used still holds a number. It
        /// has to be ignored based on the start type.
        /// </summary>
        [Description(
@"Absolute autostart tick value when the schedule table starts. Only used if the OsScheduleTableAutostartType is ABSOLUTE.")]
        long OsScheduleTableAbsValue { get; set; }

        [Description(
@"Relative offset in ticks when the schedule table starts. Only used if the OsScheduleTableAutostartType is RELATIVE.")]
        long OsScheduleTableRelOffset { get; set; }

        [Description(
@"Reference in which application modes the schedule table should be started during startup")]
        IParameters<string> OsScheduleTableAppModeRef { get; }
    }
}
