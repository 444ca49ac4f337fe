/*
 * Holds a schedule table's synchronisation settings: a strategy and a nullable precision that can
 * be left unset when the strategy is not explicit.
 */
using System.ComponentModel;

using torneTec.CmnEcuConfigBaseServices;

namespace torneTec.Selvoro.Common.Plugins.OsCodeGenerator.Definition
{
    public partial interface IOsScheduleTableSync : IModuleContainer
    {
        [Description(
@"AUTOSAR OS provides support for synchronisation in two ways: explicit and implicit.")]
        EnumOsScheduleTblSyncStrategy OsScheduleTblSyncStrategy { get; set; }

        [Description(
@"This configuration is only valid if the explicit synchronisation is used.")]
        long? OsScheduleTblExplicitPrecision { get; set; }
    }
}
