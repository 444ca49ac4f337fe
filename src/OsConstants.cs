using System;
using torneTec.Common.CCodeDom;
using torneTec.Common.CCodeDom.CCodeMembers;
using torneTec.Selvoro.Common.Plugins.OsCodeGenerator.Definition;

namespace torneTec.Selvoro.Common.Plugins.OsCodeGenerator
{
    /// <summary>
    /// Constants used in Os code generation.
    /// </summary>
    internal static class OsConstants
    {
        #region Os Generation Constants

        /// <summary>
        /// Module name and numbers identify this generator; they are kept as constants so every
        /// reported message uses the same values.
        /// </summary>
        internal const string ModuleName = "OsCodeGenerator";
        internal const int MainModuleNumber = 99;
        internal const int SubModuleNumber = 1420;

        /// <summary>
        /// The strings below are emitted verbatim into the generated C code, so changing one must
        /// be matched by the C sources that use the same name.
        /// </summary>
        internal const string NumberOfApplicationModes = "NUMBER_OF_APPMODES";
        internal const string NumberOfTasks = "NUMBER_OF_TASKS";
        internal const string NumberOfInterruptServiceRoutines = "NUMBER_OF_ISRS";
        internal const string NumberOfCounters = "NUMBER_OF_COUNTERS";
        internal const string NumberOfHwCounters = "NUMBER_OF_HW_COUNTERS";
        internal const string NumberOfAlarms = "NUMBER_OF_ALARMS";
        /// <summary>
        /// The constant name says CRTCB while the emitted string says CTRCB; the emitted string is
        /// what the C code must match.
        /// </summary>
        internal const string NumberOfAlarmsForCrtcb = "NUMBER_OF_ALARMS_FOR_CTRCB";
        internal const string NumberOfResources = "NUMBER_OF_RESOURCES";
        internal const string NumberOfExpiryPoints = "NUMBER_OF_EXPIRY_POINTS";
        internal const string NumberOfScheduleTables = "NUMBER_OF_SCHEDULE_TABLES";
        internal const string NumberOfAllSchedTblTasks = "NUMBER_OF_ALL_SCHED_TBL_TASKS";
        internal const string NumberOfAllSchedTblEvents = "NUMBER_OF_ALL_SCHED_TBL_EVENTS";
        internal const string ScheduleTableSynchronisation = "OS_SCHEDULETABLE_EXPLICIT_SYNCHRONISATION";

        /// <summary>
        /// Three define names exist for the task control block; the generic and native variants
        /// differ in whether stacks are included.
        /// </summary>
        internal const string TaskControlBlockDefineName = "OS_TASK_CONTROL_BLOCK";
        internal const string TaskControlBlockDefineNameForGenerics = "OS_TASK_CONTROL_BLOCK_WITHOUT_STACKS";
        internal const string TaskControlBlockDefineNameForNatives = "OS_TASK_CONTROL_BLOCK_WITH_STACKS";

        internal const string AlarmControlBlockDefineName = "OS_ALARM_CONTROL_BLOCK";
        internal const string ResourcesControlBlockDefineName = "OS_RESOURCE_CONTROL_BLOCK";

        internal const string ScheduleTablesControlBlockDefineName = "OS_SCHEDULE_TABLES_CONTROL_BLOCK";
        internal const string ScheduleTablesExecutionControlBlockDefineName = "OS_SCHEDULE_TABLES_EXEC_CONTROL_BLOCK";
        internal const string ExpiryPointsControlBlockDefineName = "OS_EXPIRY_POINTS_CONTROL_BLOCK";
        internal const string ExpiryPointsEventsDefineName = "OS_EXPIRY_POINTS_EVENTS";
        internal const string ExpiryPointsEventsAndTasksDefineName = "OS_EXPIRY_POINTS_EVENT_TASKS";
        internal const string ExpiryPointsTasksDefineName = "OS_EXPIRY_POINTS_TASKS";

        internal const string InterruptServiceRoutineControlBlockDefineName = "OS_ISR_CONTROL_BLOCK";

        internal const string CounterControlBlockDefineName = "OS_COUNTER_CONTROL_BLOCK";
        internal const string HardwareCountersControlBlockDefineName = "OS_HARDWARE_COUNTER";

        internal const string StackAndContextSwitchDefineName = "OS_STACKSUPPORT";

        internal const string TaskStateSuspended = "OS_TASKSTATE_SUSPENDED";

        internal const string BasicRateTaskDefineName = "BASIC_RATE_TASK";

        internal const string BasicRateTasksDefineName = "BASIC_RATE_TASKS";

        /// <summary>
        /// Global array names are referenced across generated files, so they must stay identical
        /// wherever the generator emits them.
        /// </summary>
        internal const string ScheduleTablesGlobalArray = "g_SchedTblExec";
        internal const string TaskControlBlockGlobalArray = "g_TaskCb";
        internal const string ScheduleTableControlBlockGlobalArray = "g_SchedTbl";
        internal const string ScheduleTableTaskTableGlobalArray = "g_taskTbl";
        internal const string ScheduleTableEventTableGlobalArray = "g_eventTbl";
        internal const string ScheduleTableExpiryPointTableGlobalArray = "g_ExpPnts";
        internal const string ScheduleTableTaskEventTableGlobalArray = "g_taskEventTbl";
        internal const string TaskPrioritiesGlobalArray = "g_TaskPriorities";

        /// <summary>
        /// Boolean values are emitted as these OS macros rather than C literals.
        /// </summary>
        internal const string OsFalse = "OS_FALSE";
        internal const string OsTrue = "OS_TRUE";

        #endregion


        #region Reusable Code Dom Types
        /// <summary>
        /// TypeReference: PrioType
        /// </summary>
        internal static readonly CCodeTypeReference PrioType =
            new CCodeTypeReference("PrioType");
        /// <summary>
        /// TypeReference: ResourceType
        /// </summary>
        internal static readonly CCodeTypeReference ResourceType =
            new CCodeTypeReference("ResourceType");
        /// <summary>
        /// TypeReference: Os_AlarmControlBlockType
        /// </summary>
        internal static readonly CCodeTypeReference AlarmControlBlockType =
            new CCodeTypeReference("Os_AlarmControlBlockType");
        /// <summary>
        /// TypeReference: AppModeType
        /// </summary>
        internal static readonly CCodeTypeReference AppModeType =
            new CCodeTypeReference("AppModeType");
        /// <summary>
        /// TypeReference: TaskType
        /// </summary>
        internal static readonly CCodeTypeReference TaskType =
            new CCodeTypeReference("TaskType");
        /// <summary>
        /// TypeReference: Os_TaskControlBlockType
        /// </summary>
        internal static readonly CCodeTypeReference TaskControlBlockType =
            new CCodeTypeReference("Os_TaskControlBlockType");
        /// <summary>
        /// TypeReference: Os_TaskControlBlockRefType
        /// </summary>
        internal static readonly CCodeTypeReference TaskControlBlockRefType =
            new CCodeTypeReference("Os_TaskControlBlockRefType");
        /// <summary>
        /// TypeReference: TickType
        /// </summary>
        internal static readonly CCodeTypeReference TickType =
            new CCodeTypeReference("TickType");
        /// <summary>
        /// TypeReference: EventMaskType
        /// </summary>
        internal static readonly CCodeTypeReference EventMaskType =
            new CCodeTypeReference("EventMaskType");
        /// <summary>
        /// TypeReference: CounterType
        /// </summary>
        internal static readonly CCodeTypeReference CounterType =
            new CCodeTypeReference("CounterType");
        /// <summary>
        /// TypeReference: Os_ResourceControlBlockType
        /// </summary>
        internal static readonly CCodeTypeReference ResourceControlBlockType =
            new CCodeTypeReference("Os_ResourceControlBlockType");
        /// <summary>
        /// TypeReference: BaseType
        /// </summary>
        internal static readonly CCodeTypeReference BaseType =
            new CCodeTypeReference("BaseType");
        /// <summary>
        /// TypeReference: Os_IsrControlBlockType
        /// </summary>
        internal static readonly CCodeTypeReference IsrControlBlockType =
            new CCodeTypeReference("Os_IsrControlBlockType");
        /// <summary>
        /// TypeReference: Os_CounterControlBlockType
        /// </summary>
        internal static readonly CCodeTypeReference CounterControlBlockType =
            new CCodeTypeReference("Os_CounterControlBlockType");
        /// <summary>
        /// TypeReference: Os_ExpiryPointControlBlockType
        /// </summary>
        internal static readonly CCodeTypeReference ExpiryPointControlBlockType =
            new CCodeTypeReference("Os_ExpiryPointControlBlockType");
        /// <summary>
        /// TypeReference: Os_ScheduleTableControlBlockType
        /// </summary>
        internal static readonly CCodeTypeReference ScheduleTableControlBlockType =
            new CCodeTypeReference("Os_ScheduleTableControlBlockType");

        /// <summary>
        /// Gets the stack definition depending on the <paramref name="task"/>'s stack size.
        /// </summary>
        /// <param name="task">The task to be defined.</param>
        /// <returns>An code expression defining the task's stack.</returns>
        internal static CCodeVariableDefinitionStatement GetTaskStackDefinition(ITask task)
        {
            // Emits a BaseType array named stack_ followed by the task name, sized by the task's
            // stack size; for a task named Foo with size 256 this gives a 256-element array
            // stack_Foo.
            return new CCodeVariableDefinitionStatement(
                BaseType,
                string.Format("stack_{0}", task.Name))
            {
                Declaration =
                {
                    ArraySizes =
                    {
                        (int) task.StackSize
                    }
                }
            };
        }

        /// <summary>
        /// Gets the application mode definition.
        /// </summary>
        /// <param name="applicationMode">The application mode.</param>
        /// <returns>The initialization expression for the application mode.</returns>
        public static ICCodeExpression GetAppModeDefinition(IApplicationMode applicationMode)
        {
            // Wraps the definition name as a primitive expression so it appears unquoted in the
            // generated initializer.
            return new CCodePrimitiveExpression(GetApplicationModeDefinitionName(applicationMode));
        }

        /// <summary>
        /// Gets the name of the application mode definition.
        /// </summary>
        /// <param name="applicationMode">The application mode.</param>
        /// <returns>The name of the definition for the application mode.</returns>
        public static string GetApplicationModeDefinitionName(this IApplicationMode applicationMode)
        {
            // The default mode keeps its own name; any other mode is upper-cased and prefixed, so
            // a mode named Run becomes OS_APPMODE_RUN. The comparison is case-sensitive, so a
            // differently cased default name gets the prefix.
            return string.Equals(applicationMode.Name, "OSDEFAULTAPPMODE", StringComparison.InvariantCulture) ?
                applicationMode.Name.ToUpperInvariant() :
                string.Format("OS_APPMODE_{0}", applicationMode.Name.ToUpperInvariant());
        }

        /// <summary>
        /// Gets the name of the forward declaration of a <paramref name="task"/>.
        /// </summary>
        /// <param name="task">The task.</param>
        /// <returns>The name of the forward declaration of the <paramref name="task"/>.</returns>
        public static string GetTaskForwardDeclarationName(ITask task)
        {
            // A task named Foo yields Tsk_Foo; the name is used as given, without case change.
            return string.Format("Tsk_{0}", task.Name);
        }

        /// <summary>
        /// Gets the name of the DAQ raster identifier associated with a <paramref name="task"/>.
        /// </summary>
        /// <param name="task">The task.</param>
        /// <returns>
        /// The name of the DAQ raster identifier associated with a <paramref name="task"/>.
        /// </returns>
        public static string GetDaqRasterIdDefineName(ITask task)
        {
            // A task named Foo yields DAQ_RASTER_ID_Foo.
            return string.Format("DAQ_RASTER_ID_{0}", task.Name);
        }

        #endregion
    }
}
