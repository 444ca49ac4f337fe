/*
 * Fills multi-define blocks and initializer collections with the C preprocessor constants that
 * describe an OS configuration. These cover the target platform, size counts, event masks, hook
 * switches, IDs of tasks, schedule tables, alarms, counters and application modes, and the basic
 * rate task names. Most methods share one pattern: a heading comment goes into PreStatements, one
 * define per item goes into Defines, and an empty statement goes into PostStatements to leave a
 * blank line after the block. The methods only append to the collections they are given and keep
 * no state of their own. Several counts must match arrays built elsewhere, such as the hardware
 * counter count and the per-counter alarm flags.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using torneTec.Common.CCodeDom.CCodeMembers;
using torneTec.Selvoro.Common.Libraries.CodeGenerationBase.Utilities.CCodeDom;
using torneTec.Selvoro.Common.Libraries.SelvoroCore;
using torneTec.Selvoro.Common.Libraries.SelvoroTypes;
using torneTec.Selvoro.Common.Plugins.OsCodeGenerator.Exceptions;
using torneTec.Selvoro.Common.Plugins.OsCodeGenerator.Messages;

namespace torneTec.Selvoro.Common.Plugins.OsCodeGenerator.OsCodeCompileUnits
{
    /// <summary>
    /// Some helper methods for os generic defines
    /// </summary>
    internal static class OsCodeDefineCompileUnit
    {
        /// <summary>
        /// Adds a single OS_PLATFORM_ define built from MyC in upper case; for example "target1"
        /// gives OS_PLATFORM_TARGET1. A null configuration or a blank MyC raises
        /// OsCodeGeneratorException instead.
        /// </summary>
        public static void CreatePlatformSpecification(CCodeMultiDefineStatement multiDefine, IOperatingSystemView operatingSystem,
            ITsmConfiguration platformConfiguration)
        {
            const string PlattformPrefix = "OS_PLATFORM_";
            string platform;
            if (platformConfiguration != null)
            {
                platform = platformConfiguration.MyC;
                if (string.IsNullOrWhiteSpace(platform))
                {
                    // Submit() runs before the throw, and the MessageText of the object it returns
                    // becomes the exception text.
                    var message = new InvalidPlatformSpecification().Submit().MessageText;
                    throw new OsCodeGeneratorException(message);
                }

                // Upper-casing with the invariant culture keeps the define name the same whatever
                // the machine's culture is.
                platform = platform.ToUpperInvariant();
                multiDefine.PreStatements.Add(new CCodeCommentStatement("Definition of the target platform"));
                multiDefine.Defines.Add(new CCodeDefineStatement(PlattformPrefix + platform));
                multiDefine.PostStatements.Add(new CCodeEmptyStatement());
            }
            else
            {
                string message = new InvalidPlatformSpecification().Submit().MessageText;
                throw new OsCodeGeneratorException(message);
            }
        }

        public static void CreateConstants(CCodeMultiDefineStatement multiDefine, IOperatingSystemView operatingSystem)
        {
            multiDefine.PreStatements.Add(new CCodeCommentStatement("Defines used to configure the generic header files of OS."));
            // With no application modes, 1 is emitted, so NUMBER_OF_APPMODES is never below 1.
            if (operatingSystem.ApplicationModes.Any())
            {
                multiDefine.Defines.Add(new CCodeDefineStatement("NUMBER_OF_APPMODES",
                    operatingSystem.ApplicationModes.Count().ToCodeExpression()));
            }
            else
            {
                multiDefine.Defines.Add(new CCodeDefineStatement("NUMBER_OF_APPMODES",
                    1.ToCodeExpression()));
            }
            multiDefine.Defines.Add(new CCodeDefineStatement("NUMBER_OF_TASKS",
                    operatingSystem.Tasks.Count().ToCodeExpression()));
            // This count is fixed at 1 whatever the configuration holds.
            multiDefine.Defines.Add(new CCodeDefineStatement("NUMBER_OF_ISRS",
                1.ToCodeExpression()));
            multiDefine.Defines.Add(new CCodeDefineStatement("NUMBER_OF_COUNTERS",
                operatingSystem.Counters.Count().ToCodeExpression()));
            // The predicate matches CreateHardwareCounterList in the counter unit, so this count
            // equals the length of that list.
            multiDefine.Defines.Add(new CCodeDefineStatement("NUMBER_OF_HW_COUNTERS",
                operatingSystem.Counters.Count(ctr => !ctr.IsSoftwareCounter && !ctr.IsIgnoredHardwareCounter).ToCodeExpression()));
            multiDefine.Defines.Add(new CCodeDefineStatement("NUMBER_OF_ALARMS",
                operatingSystem.Alarms.Count().ToCodeExpression()));
            // This equals the alarm count, which is the length of the alarm flag row each counter
            // control block carries.
            multiDefine.Defines.Add(new CCodeDefineStatement("NUMBER_OF_ALARMS_FOR_CTRCB",
                operatingSystem.Alarms.Count().ToCodeExpression()));
            multiDefine.Defines.Add(new CCodeDefineStatement("NUMBER_OF_RESOURCES",
                operatingSystem.Resources.Count().ToCodeExpression()));
            multiDefine.Defines.Add(new CCodeDefineStatement("NUMBER_OF_SCHEDULE_TABLES",
                operatingSystem.ScheduleTables.Count().ToCodeExpression()));

            // Sums the expiry points across all schedule tables; for example, tables with 3 and 4
            // points give 7.
            multiDefine.Defines.Add(new CCodeDefineStatement("NUMBER_OF_EXPIRY_POINTS",
                operatingSystem.ScheduleTables.Sum(scheduleTable => scheduleTable.ExpiryPoints.Count()).ToCodeExpression()));
            multiDefine.Defines.Add(new CCodeDefineStatement("NUMBER_OF_ALL_SCHED_TBL_TASKS",
                operatingSystem.GetNumberOfScheduleTableTaskActivations().ToCodeExpression()));
            multiDefine.Defines.Add(new CCodeDefineStatement("NUMBER_OF_ALL_SCHED_TBL_EVENTS",
                operatingSystem.GetNumberOfScheduleTableEventSettings().ToCodeExpression()));
            // This define is emitted only when explicit synchronization is in use. Its own empty
            // PreStatement puts a blank line before it within the block.
            if (operatingSystem.HasExplicitlySynchronizingScheduleTables)
            {
                var defineSce = new CCodeDefineStatement("OS_SCHEDULETABLE_EXPLICIT_SYNCHRONISATION")
                {
                    PreStatements = { new CCodeEmptyStatement() },
                    Comment = "Explicit synchronization of schedule tables is enabled"
                };

                multiDefine.Defines.Add(defineSce);
            }
            multiDefine.PostStatements.Add(new CCodeEmptyStatement());
        }

        public static void CreateEventMasks(CCodeMultiDefineStatement multiDefine, IOperatingSystemView operatingSystem)
        {
            multiDefine.PreStatements.Add(new CCodeCommentStatement("Definition of OS events."));
            foreach (var theEvent in operatingSystem.Events)
            {
                multiDefine.Defines.Add(new CCodeDefineStatement(theEvent.Name, theEvent.EventMask.ToCodeExpression(OsConstants.EventMaskType)));
            }
            multiDefine.PostStatements.Add(new CCodeEmptyStatement());
        }

        /// <summary>
        /// Each enabled hook flag adds one define, whose comment names the C function the user must
        /// supply. The flags are checked one by one, so any combination of the five hooks can
        /// appear. The tabs inside the comment strings line up the generated text.
        /// </summary>
        internal static void CreateOsHooks(CCodeMultiDefineStatement multiDefine, IOperatingSystemView operatingSystem)
        {
            multiDefine.PreStatements.Add(new CCodeCommentStatement("Definition of OS hooks."));
            CCodeDefineStatement defineHook = null;

            if (operatingSystem.Configuration.ErrorHookEnabled)
            {
                defineHook = new CCodeDefineStatement("ERROR_HOOK_ENABLED");
                defineHook.Comment = "Use a custom OSEK compatible error hook.\t\t" +
                                     "Requires an implementation for 'void ErrorHook    (StatusType)'.";
                multiDefine.Defines.Add(defineHook);
            }
            if (operatingSystem.Configuration.PreTaskHookEnabled)
            {
                defineHook = new CCodeDefineStatement("PRETASK_HOOK_ENABLED");
                defineHook.Comment = "Use a custom OSEK compatible pre task hook.\t" +
                                     "Requires an implementation for 'void PreTaskHook  (void)'.";
                multiDefine.Defines.Add(defineHook);
            }
            if (operatingSystem.Configuration.PostTaskHookEnabled)
            {
                defineHook = new CCodeDefineStatement("POSTTASK_HOOK_ENABLED");
                defineHook.Comment = "Use a custom OSEK compatible post task hook.\t" +
                                     "Requires an implementation for 'void PostTaskHook (void)'.";
                multiDefine.Defines.Add(defineHook);
            }
            if (operatingSystem.Configuration.StartupHookEnabled)
            {
                defineHook = new CCodeDefineStatement("STARTUP_HOOK_ENABLED");
                defineHook.Comment = "Use a custom OSEK compatible startup hook.\t" +
                                     "Requires an implementation for 'void StartupHook  (void)'.";
                multiDefine.Defines.Add(defineHook);
            }
            if (operatingSystem.Configuration.ShutdownHookEnabled)
            {
                defineHook = new CCodeDefineStatement("SHUTDOWN_HOOK_ENABLED");
                defineHook.Comment = "Use a custom OSEK compatible shutdown hook.\t" +
                                     "Requires an implementation for 'void ShutdownHook (StatusType)'.";
                multiDefine.Defines.Add(defineHook);
            }
            // The check looks at every define in the block, not only the ones added here. So a
            // block passed in that already holds defines never gets the "no hooks" comment.
            if (!multiDefine.Defines.Any())
            {
                multiDefine.PreStatements.Add(new CCodeCommentStatement("No Hooks defined for this operating system."));
            }
            multiDefine.PostStatements.Add(new CCodeEmptyStatement());
        }

        /// <summary>
        /// Entries follow ascending application mode ID. A mode with no basic sample rate task gets
        /// IDLE_LOOP in its place, so there is always exactly one entry per mode.
        /// </summary>
        public static void CreateBasicRateTasks(CCodeExpressionCollection initExpression, IOperatingSystemView operatingSystem)
        {
            foreach (var applicationMode in operatingSystem.ApplicationModes.OrderBy(appMode => appMode.ItemId))
            {
                var basicRateTask = operatingSystem.GetBasicSampleRateTask(applicationMode);
                var basicRateTaskName = basicRateTask != null ? basicRateTask.Name : "IDLE_LOOP";
                initExpression.Add(basicRateTaskName.ToCodeExpression(
                    string.Format("Task with smallest triggering rate in application mode {0}", applicationMode.Name)));
            }
        }

        /// <summary>
        /// Uses the same IDLE_LOOP fallback, but only for the default application mode, and returns
        /// a single define instead of appending to a block.
        /// </summary>
        public static CCodeDefineStatement CreateBaseRateTask(IOperatingSystemView operatingSystem)
        {
            var baseRateTask = operatingSystem.GetBasicSampleRateTask(operatingSystem.DefaultApplicationMode);
            var baseRateTaskName = baseRateTask != null ? baseRateTask.Name : "IDLE_LOOP";
            var define = new CCodeDefineStatement("BASIC_RATE_TASK", baseRateTaskName.ToCodeExpression());
            define.Comment = "Task with smallest triggering rate in default application mode";
            return define;
        }

        public static void CreateTaskIds(CCodeMultiDefineStatement multiDefine, IOperatingSystemView operatingSystem)
        {
            multiDefine.PreStatements.Add(new CCodeCommentStatement("Definition of task IDs."));
            foreach (var task in operatingSystem.Tasks)
            {
                // The comparison is exact and case-sensitive, so only a task named exactly
                // IDLE_LOOP is left without an ID define. Every other task gets its ItemId cast to
                // the task type.
                if (!string.Equals("IDLE_LOOP", task.Name, StringComparison.InvariantCulture))
                {
                    multiDefine.Defines.Add(new CCodeDefineStatement(task.Name, task.ItemId.ToCodeExpression(OsConstants.TaskType)));
                }
            }
            multiDefine.PostStatements.Add(new CCodeEmptyStatement());
        }

        public static void CreateSchedTblIds(CCodeMultiDefineStatement multiDefine, IOperatingSystemView operatingSystem)
        {
            multiDefine.PreStatements.Add(new CCodeCommentStatement("Definition of ScheduleTable IDs."));
            foreach (var scheduleTable in operatingSystem.ScheduleTables)
            {
                // Schedule table IDs are emitted without the type argument that task IDs use.
                multiDefine.Defines.Add(new CCodeDefineStatement(scheduleTable.Name, scheduleTable.ItemId.ToCodeExpression()));
            }
            multiDefine.PostStatements.Add(new CCodeEmptyStatement());
        }

        public static void CreateAlarmIds(CCodeMultiDefineStatement multiDefine, IOperatingSystemView operatingSystem)
        {
            multiDefine.PreStatements.Add(new CCodeCommentStatement("Definition of alarm IDs."));
            foreach (var alarm in operatingSystem.Alarms)
            {
                multiDefine.Defines.Add(new CCodeDefineStatement(alarm.Name, alarm.ItemId.ToCodeExpression()));
            }
            multiDefine.PostStatements.Add(new CCodeEmptyStatement());
        }

        public static void CreateCounterIds(CCodeMultiDefineStatement multiDefine, IOperatingSystemView operatingSystem)
        {
            multiDefine.PreStatements.Add(new CCodeCommentStatement("Definition of counter IDs."));
            foreach (var counter in operatingSystem.Counters)
            {
                multiDefine.Defines.Add(new CCodeDefineStatement(counter.Name, counter.ItemId.ToCodeExpression()));
            }
            multiDefine.PostStatements.Add(new CCodeEmptyStatement());
        }

        /// <summary>
        /// Unlike the other ID blocks, this one adds no heading comment. OSDEFAULTAPPMODE gets no
        /// define, and each define name comes from OsConstants.GetApplicationModeDefinitionName
        /// rather than the raw mode name.
        /// </summary>
        public static void CreateApplicationModeIds(CCodeMultiDefineStatement multiDefine, IOperatingSystemView operatingSystem)
        {
            foreach (var applicationMode in operatingSystem.ApplicationModes)
            {
                if (!string.Equals("OSDEFAULTAPPMODE", applicationMode.Name, StringComparison.InvariantCulture))
                {
                    multiDefine.Defines.Add(new CCodeDefineStatement(OsConstants.GetApplicationModeDefinitionName(applicationMode),
                        applicationMode.ItemId.ToCodeExpression(OsConstants.AppModeType)));
                }
            }
            multiDefine.PostStatements.Add(new CCodeEmptyStatement());
        }
    }
}
