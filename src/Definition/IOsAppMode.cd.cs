/*
 * Declares an application mode as three get-only lists of string references: the tasks, alarms and
 * schedule tables to start at startup when this mode is selected.
 */
using System.ComponentModel;

using torneTec.CmnEcuConfigBaseServices;

namespace torneTec.Selvoro.Common.Plugins.OsCodeGenerator.Definition
{
    public partial interface IOsAppMode : IModuleContainer
    {
        [Description("Optional References to autosarted Os Tasks.")]
        IParameters<string> OsTaskRef { get; }

        [Description("Optional References to autostarted OSAlarms.")]
        IParameters<string> OsAlarmRef { get; }

        [Description("Optional References to autostarted OS Schedule Tables.")]
        IParameters<string> OsScheduleTableRef { get; }
    }
}
