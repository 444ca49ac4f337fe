/*
 * Describes one schedule table action that sets an event. It holds two single string references:
 * the task and the event set for it.
 */
using System;
using System.ComponentModel;

using torneTec.CmnEcuConfigBaseServices;

namespace torneTec.Selvoro.Common.Plugins.OsCodeGenerator.Definition
{
    public partial interface IOsScheduleTableEventSetting : IModuleContainer
    {
        [Description(
            @"")]
        String OsScheduleTableSetEventTaskRef { get; set; }

        [Description(
            @"Reference to event that will be set by action")]
        String OsScheduleTableSetEventRef { get; set; }
    }
}
