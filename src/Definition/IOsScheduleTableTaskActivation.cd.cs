/*
 * Describes one schedule table action that activates a task, named by the single string reference
 * it holds.
 */
using System;
using System.ComponentModel;

using torneTec.CmnEcuConfigBaseServices;

namespace torneTec.Selvoro.Common.Plugins.OsCodeGenerator.Definition
{
    public partial interface IOsScheduleTableTaskActivation : IModuleContainer
    {
        [Description(
            @"Reference to task that will be activated by action")]
        String OsScheduleTableActivateTaskRef { get; set; }
    }
}
