/*
 * Generates the C source file "Os_Frm", which forms the frame of an OS emulator for one operating
 * system description. When the file is saved, OnFileSaving fills the shared GeneratedCodeFile in a
 * fixed sequence: first the include lines, then the global control block arrays and task stacks,
 * then the functions Os_PreInit, Os_Autostart, Os_IsrSystemTimer and Os_ResetStackPointers. The
 * operating system view passed to the constructor is the only input. Its tasks, alarms, schedule
 * tables and application modes drive loops that emit statements per item. Array sizes and
 * initializers are emitted as preprocessor names such as NUMBER_OF_TASKS, and many arrays are
 * wrapped in #if or #ifdef guards, so the same source compiles with empty feature sets or without
 * OS_STACKSUPPORT.
 */
using System;
using System.Collections.Generic;
using torneTec.Common.CCodeDom;
using torneTec.Common.CCodeDom.CCodeMembers;
using torneTec.Selvoro.Common.Libraries.BuilderTypes.CodeGeneration;
using torneTec.Selvoro.Common.Libraries.CodeGenerationBase.CodeGeneration;
using torneTec.Selvoro.Common.Libraries.CodeGenerationBase.Utilities.CCodeDom;

namespace torneTec.Selvoro.Common.Plugins.OsCodeGenerator.OsCodeCompileUnits
{
    /// <summary>
    /// Represents the OS frame source file.
    /// </summary>
    internal class OsFrameCompileUnit : GeneratedSourceFile
    {
        #region Fields

        /// <summary>
        /// Format String for the access to the alarm control block structure.
        /// </summary>
        private const string AlarmControlBlockVariableName = "g_AlarmCb[{0}]";

        /// <summary>
        /// Format String for the access to the task control block structure.
        /// </summary>
        private const string TaskControlBlockVariableName = "g_TaskCb[{0}]";

        /// <summary>
        /// Format String for the access to the resource control block structure.
        /// </summary>
        private const string ResourceControlBlockVariableName = "g_ResCb[{0}]";

        /// <summary>
        /// Format String for the access to the interrupt service routine control block structure.
        /// </summary>
        private const string InterruptServiceRoutineControlBlockVariableName = "g_IsrCb[{0}]";

        /// <summary>
        /// Format String for the access to the counter control block structure.
        /// </summary>
        private const string CounterControlBlockVariableName = "g_CtrCb[{0}]";

        /// <summary>
        /// Format String for the access to the hardware counters array.
        /// </summary>
        private const string HardwareCountersControlBlockVariableName = "g_HwCtr[{0}]";

        /// <summary>
        /// The structure reference for the simulation time structure and variables.
        /// </summary>
        private const string SimulationTimeStructAndVariablesReference = "g_Kernel.SimTime";

        /// <summary>
        /// The name of the system timer interrupt service routine.
        /// </summary>
        private const string SystemTimerInterruptServiceRoutineName = "Os_IsrSystemTimer";

        /// <summary>
        /// The name of the OS pre initialization function.
        /// </summary>
        private const string PreInitializationFunctionName = "Os_PreInit";

        /// <summary>
        /// Structure reference and variable name of the internal OS variable referencing the active TL-Subsystem.
        /// </summary>
        private const string ActiveTlSubSystemStructAndVariableName = "g_Kernel.ActSubsysId";

        /// <summary>
        /// The name of the OS Autostart function.
        /// </summary>
        private const string AutostartFunctionName = "Os_Autostart";

        /// <summary>
        /// The name of the variable for the address of the global stack pointer relative to user stack pointers
        /// relation.
        /// </summary>
        private const string MainStackAddressVariableName = "Os_MainStackAddress";

        /// <summary>
        /// The name of the OSEK service function for starting tasks.
        /// </summary>
        private const string StartTaskServiceFunctionName = "Os_TaskStart";

        /// <summary>
        /// The name of the OSEK service function for setting an absolute alarm.
        /// </summary>
        private const string SetAbsoluteAlarmServiceFunctionName = "SetAbsAlarm";

        /// <summary>
        /// The name of the OSEK service function for setting a relative alarm.
        /// </summary>
        private const string SetRelativeAlarmServiceFunctionName = "SetRelAlarm";

        /// <summary>
        /// The name of the OSEK service function for setting a task to ready state.
        /// </summary>
        private const string SetTaskReadyServiceFunctionName = "Os_SetTaskReady";

        /// <summary>
        /// Format string for the global time field of the tick type structure and field.
        /// </summary>
        private const string OldSimulationTimeStructAndFieldName = "g_CtrCb[{0}].OldSimTime[{1}]";

        /// <summary>
        /// Format string for the value field of the tick type structure and field.
        /// </summary>
        private const string CounterValueStructAndFieldName = "g_CtrCb[{0}].CtrValue[{1}]";

        /// <summary>
        /// The schedule table execution type.
        /// Necessary for internal execution.
        /// </summary>
        private const string ScheduletableControlBlockExecutionType = "Os_ScheduleTableControlBlockExecType";

        /// <summary>
        /// The name of the global array containing all schedule table execution variables.
        /// </summary>
        private const string ScheduleTableExecutionBlocksGlobalArrayName = "g_SchedTblExec[{0}]";

        /// <summary>
        /// The name of the global array of event masks referenced by expiry points.
        /// </summary>
        private const string EventTableGlobalArrayName = "g_eventTbl[{0}]";

        /// <summary>
        /// The name of the global array of task control blocks referenced by the event masks.
        /// </summary>
        private const string TaskEventTableVariableName = "g_taskEventTbl[{0}]";

        /// <summary>
        /// The name of the global array of task control block referenced by expiry points
        /// </summary>
        private const string ScheduleTableTaskTableVariableName = "g_taskTbl[{0}]";
        
        /// <summary>
        /// The name of the array containing all expiry points belonging to all schedule tables.
        /// </summary>
        private const string ScheduleTableExpPointsVariableName = "g_ExpPnts[{0}]";

        /// <summary>
        /// The name of the array containing all control block schedule tables.
        /// </summary>
        private const string ScheduleTableVariableName = "g_SchedTbl[{0}]";

        /// <summary>
        /// The name of the function starting a schedule table at a relative offset.
        /// </summary>
        private const string StartScheduleTableRelativeFunctionName = "StartScheduleTableRel";

        /// <summary>
        /// The name of function for starting a schedule table at an absolute offset.
        /// </summary>
        private const string StartScheduleTableAbsoluteFunctionName = "StartScheduleTableAbs";

        /// <summary>
        /// The name of function for starting a synchronous schedule table.
        /// </summary>
        private const string StartScheduleTableSynchronousFunctionName = "StartScheduleTableSychron";

        /// <summary>
        /// The name of the Os kernel struct field accessing the booting state of the operating system.
        /// </summary>
        private const string KernelStartetField = "g_Kernel.IsStartet";

        /// <summary>
        /// The Operating System to work on.
        /// </summary>
        private readonly IOperatingSystemView operatingSystem;

        #endregion

        #region Constructors and Destructor

        /// <summary>
        /// Creates the OS frame source file for the given operating system.
        /// </summary>
        /// <param name="operatingSystem">The operating system to generate the frame for.</param>
        /// <param name="osCodeGenerator">The generator owning this file.</param>
        public OsFrameCompileUnit(IOperatingSystemView operatingSystem, OsCodeGenerator osCodeGenerator)
            : base ("Os_Frm", osCodeGenerator)
        {
            // The base constructor has already run with the file name "Os_Frm" and the owning
            // generator, so a null view fails after base setup but before this field is set.
            if (operatingSystem == null)
            {
                throw new ArgumentNullException("operatingSystem");
            }

            // Kept for OnFileSaving; every Create method reads tasks, alarms, schedule tables and
            // application modes from this view only when the file is saved, not here.
            this.operatingSystem = operatingSystem;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Is called when the file is saving.
        /// </summary>
        protected override void OnFileSaving()
        {
            // Fills the generated file in this sequence; the three function definitions added by
            // the next calls go into FunctionDefinitions in call order, so the emitted C defines
            // Os_PreInit before Os_Autostart and Os_IsrSystemTimer.
            this.CreateIncludes();
            this.CreateDefinitions();
            this.CreatePreInitFunction();
            this.CreateAutostartFunction();
            this.CreateIsrSystemTimerFunction();
            // Os_ResetStackPointers refers to the task stack variables that CreateDefinitions
            // emitted under the same OS_STACKSUPPORT guard, so both appear or vanish together when
            // that macro is set or unset.
            this.CreateResetStackPointerFunction();
        }

        /// <summary>
        /// Creates all include statements.
        /// </summary>
        private void CreateIncludes()
        {
            // The comment statement is stored in the Includes collection ahead of the headers, so
            // it is emitted as a heading above them; the headers follow in the order they are
            // added.
            this.GeneratedCodeFile.Includes.Add(new CCodeCommentStatement("OS include files."));
            this.GeneratedCodeFile.Includes.Add(new CCodeIncludeStatement("Osim.h"));
            this.GeneratedCodeFile.Includes.Add(new CCodeIncludeStatement("Os.h"));
            this.GeneratedCodeFile.Includes.Add(new CCodeIncludeStatement("Os_Native.h"));
            this.GeneratedCodeFile.Includes.Add(new CCodeIncludeStatement("Os_Kernel.h"));
            this.GeneratedCodeFile.Includes.Add(new CCodeIncludeStatement("Os_Frame.h"));
        }

        /// <summary>
        /// Creates all global variable definitions.
        /// </summary>
        private void CreateDefinitions()
        {
            // Os_MainStackAddress goes into the declarations section and is wrapped in #ifdef
            // OS_STACKSUPPORT after being added; the ISR's reset of this variable is guarded by
            // the same macro.
            var declaration = new CCodeVariableDeclarationStatement(OsConstants.BaseType, MainStackAddressVariableName);
            this.GeneratedCodeFile.VariableDeclarations.Add(declaration);
            declaration.SurroundWithIfDefStatement("OS_STACKSUPPORT".ToCodeExpression());
            
            // Starts a block of raw directives: the #ifdef added next is matched by the #endif
            // added after the task loop, so every task stack definition appended in between is
            // compiled only with OS_STACKSUPPORT.
            this.GeneratedCodeFile.VariableDefinitions.Add(new CCodeEmptyStatement());
            this.GeneratedCodeFile.VariableDefinitions.Add(new CCodePreprocessorDirectiveStatement(CCodePreprocessorDirective.IfDef, "OS_STACKSUPPORT".ToCodeExpression()));

            this.GeneratedCodeFile.VariableDefinitions.Add(new CCodeCommentStatement("Definition of stack addressing variables."));

            // Starts empty and is passed to g_TaskPriorities as its initializer; the task loop
            // below appends one priority define per task, in the order of the Tasks collection.
            var variableReferenceExpressions = new CCodeExpressionCollection();
            var prioDef = new CCodeVariableDefinitionStatement(
                OsConstants.PrioType, "g_TaskPriorities", variableReferenceExpressions);
            prioDef.Comment = "Task priorities - for measurement purposes only. \\nDeclared as array, since A2L cannot handle pointers.";
            // The array length is the NUMBER_OF_TASKS macro, not a count taken from the view, so
            // the C side decides the size while this loop decides the entries.
            prioDef.Declaration.ArraySizes.Add("NUMBER_OF_TASKS".ToCodeExpression());

            // Each task contributes a stack definition inside the OS_STACKSUPPORT block and one
            // priority initializer; with no tasks the #ifdef block holds only its heading comment.
            foreach (var task in this.operatingSystem.Tasks)
            {
                this.GeneratedCodeFile.VariableDefinitions.Add(OsConstants.GetTaskStackDefinition(task));
                // For a task named T the entry is the define name returned by
                // OsCodeTaskCompileUnit.GetTaskPriorityDefineName(T), carrying a comment that
                // names T.
                variableReferenceExpressions.Add(
                    OsCodeTaskCompileUnit.GetTaskPriorityDefineName(task).ToCodeExpression(
                        string.Format("Measurable priority for task {0}", task.Name)));
            }

            this.GeneratedCodeFile.VariableDefinitions.Add(new CCodePreprocessorDirectiveStatement(CCodePreprocessorDirective.EndIf));

            this.GeneratedCodeFile.VariableDefinitions.Add(new CCodeEmptyStatement());
            // g_TaskPriorities is added after the #endif, so unlike the task stacks it is defined
            // whether or not OS_STACKSUPPORT is set.
            this.GeneratedCodeFile.VariableDefinitions.Add(prioDef);
            this.GeneratedCodeFile.VariableDefinitions.Add(new CCodeEmptyStatement());
            
            {
            
            // string.Format turns the format into the declarator g_TaskCb[NUMBER_OF_TASKS],
            // initialized from the OS_TASK_CONTROL_BLOCK macro; this array has no count guard,
            // unlike the alarm, resource, schedule table and counter arrays below.
            var taskCbArrayVariableDeclaration = new CCodeVariableDefinitionStatement(
                OsConstants.TaskControlBlockType, 
                string.Format(TaskControlBlockVariableName, "NUMBER_OF_TASKS"), 
                "OS_TASK_CONTROL_BLOCK".ToCodeExpression());
            taskCbArrayVariableDeclaration.Comment = "Definition of tasks";
            this.GeneratedCodeFile.VariableDefinitions.Add(taskCbArrayVariableDeclaration);
            this.GeneratedCodeFile.VariableDefinitions.Add(new CCodeEmptyStatement());

            {
                // Produces g_AlarmCb[NUMBER_OF_ALARMS]; it is wrapped in #if NUMBER_OF_ALARMS > 0
                // below, so no array of size zero is defined when the configuration has no alarms.
                var alarmCbArrayVariableDeclaration = new CCodeVariableDefinitionStatement(
                    OsConstants.AlarmControlBlockType, 
                    string.Format(AlarmControlBlockVariableName, "NUMBER_OF_ALARMS"), 
                    "OS_ALARM_CONTROL_BLOCK".ToCodeExpression());

                alarmCbArrayVariableDeclaration.Comment = "Definition of alarms";
                this.GeneratedCodeFile.VariableDefinitions.Add(alarmCbArrayVariableDeclaration);

                alarmCbArrayVariableDeclaration.SurroundWithIfStatement(
                    CCodeDomExtensions.GreaterThan(
                        "NUMBER_OF_ALARMS".ToCodeExpression(),
                        0.ToCodeExpression()));

                this.GeneratedCodeFile.VariableDefinitions.Add(new CCodeEmptyStatement());
                {
                    // Same pattern for resources: g_ResCb[NUMBER_OF_RESOURCES], emitted only under
                    // #if NUMBER_OF_RESOURCES > 0.
                    var resCbArrayVariableDeclaration = new CCodeVariableDefinitionStatement(
                        OsConstants.ResourceControlBlockType, 
                        string.Format(ResourceControlBlockVariableName, "NUMBER_OF_RESOURCES"),
                        "OS_RESOURCE_CONTROL_BLOCK".ToCodeExpression());
                    
                    resCbArrayVariableDeclaration.Comment = "Definition of resources";

                    resCbArrayVariableDeclaration.SurroundWithIfStatement(
                        CCodeDomExtensions.GreaterThan(
                            "NUMBER_OF_RESOURCES".ToCodeExpression(),
                            0.ToCodeExpression()));

                    this.GeneratedCodeFile.VariableDefinitions.Add(resCbArrayVariableDeclaration);
                    this.GeneratedCodeFile.VariableDefinitions.Add(new CCodeEmptyStatement());
                    {
                        // g_IsrCb[NUMBER_OF_ISRS] is emitted without a count guard, like the task
                        // control block array.
                        var isrCbArrayVariableDeclaration = new CCodeVariableDefinitionStatement(
                            OsConstants.IsrControlBlockType, 
                            string.Format(InterruptServiceRoutineControlBlockVariableName, "NUMBER_OF_ISRS"), 
                            "OS_ISR_CONTROL_BLOCK".ToCodeExpression());

                        isrCbArrayVariableDeclaration.Comment = "Definition of interrupt service routines";
                        this.GeneratedCodeFile.VariableDefinitions.Add(isrCbArrayVariableDeclaration);
                        this.GeneratedCodeFile.VariableDefinitions.Add(new CCodeEmptyStatement());

                        // This outer #if is closed only by the #endif after the execution block
                        // array, so the event tables, task table, expiry points, schedule table
                        // blocks and execution blocks exist only when NUMBER_OF_SCHEDULE_TABLES is
                        // greater than 0.
                        this.GeneratedCodeFile.VariableDefinitions.Add(
                            new CCodePreprocessorDirectiveStatement(CCodePreprocessorDirective.If,
                                new CCodeBinaryOperatorExpression("NUMBER_OF_SCHEDULE_TABLES".ToCodeExpression(), CCodeBinaryOperatorType.GreaterThan, 0.ToCodeExpression())));

                        // Nested inside the schedule table guard: the event mask table and the
                        // task reference table both take their size from
                        // NUMBER_OF_ALL_SCHED_TBL_EVENTS and are omitted together when that count
                        // is 0.
                        this.GeneratedCodeFile.VariableDefinitions.Add(
                            new CCodePreprocessorDirectiveStatement(CCodePreprocessorDirective.If,
                                new CCodeBinaryOperatorExpression("NUMBER_OF_ALL_SCHED_TBL_EVENTS".ToCodeExpression(), CCodeBinaryOperatorType.NotEqual, 0.ToCodeExpression())));

                        this.GeneratedCodeFile.VariableDefinitions.Add(
                            new CCodeVariableDefinitionStatement(OsConstants.EventMaskType,
                                string.Format(EventTableGlobalArrayName,"NUMBER_OF_ALL_SCHED_TBL_EVENTS"),
                                "OS_EXPIRY_POINTS_EVENTS".ToCodeExpression()));

                        // Uses the task control block reference type and the same size macro as
                        // g_eventTbl, so the two arrays always have equal length.
                        this.GeneratedCodeFile.VariableDefinitions.Add(
                            new CCodeVariableDefinitionStatement(OsConstants.TaskControlBlockRefType,
                               string.Format(TaskEventTableVariableName, "NUMBER_OF_ALL_SCHED_TBL_EVENTS"),
                                "OS_EXPIRY_POINTS_EVENT_TASKS".ToCodeExpression()));

                        this.GeneratedCodeFile.VariableDefinitions.Add(
                            new CCodePreprocessorDirectiveStatement(CCodePreprocessorDirective.EndIf));

                        // The expiry point task table has its own guard on
                        // NUMBER_OF_ALL_SCHED_TBL_TASKS != 0, independent of the event count, so
                        // tables with tasks but no events, or the reverse, still get only the
                        // arrays they need.
                        this.GeneratedCodeFile.VariableDefinitions.Add(
                            new CCodePreprocessorDirectiveStatement(CCodePreprocessorDirective.If,
                                new CCodeBinaryOperatorExpression("NUMBER_OF_ALL_SCHED_TBL_TASKS".ToCodeExpression(), CCodeBinaryOperatorType.NotEqual, 0.ToCodeExpression())));

                        this.GeneratedCodeFile.VariableDefinitions.Add(
                             new CCodeVariableDefinitionStatement(OsConstants.TaskControlBlockRefType,
                               string.Format(ScheduleTableTaskTableVariableName, "NUMBER_OF_ALL_SCHED_TBL_TASKS"),
                               "OS_EXPIRY_POINTS_TASKS".ToCodeExpression()));

                        this.GeneratedCodeFile.VariableDefinitions.Add(
                            new CCodePreprocessorDirectiveStatement(CCodePreprocessorDirective.EndIf));
                        // Expiry points, schedule table control blocks and execution blocks have
                        // no inner guard; they exist whenever the outer NUMBER_OF_SCHEDULE_TABLES
                        // > 0 guard holds.
                        this.GeneratedCodeFile.VariableDefinitions.Add(
                            new CCodeVariableDefinitionStatement(OsConstants.ExpiryPointControlBlockType,
                                string.Format(ScheduleTableExpPointsVariableName, "NUMBER_OF_EXPIRY_POINTS"),
                                 "OS_EXPIRY_POINTS_CONTROL_BLOCK".ToCodeExpression()));

                        this.GeneratedCodeFile.VariableDefinitions.Add(
                            new CCodeVariableDefinitionStatement(OsConstants.ScheduleTableControlBlockType,
                                string.Format(ScheduleTableVariableName, "NUMBER_OF_SCHEDULE_TABLES"),
                                "OS_SCHEDULE_TABLES_CONTROL_BLOCK".ToCodeExpression()));

                        // The execution block type is referenced by building a CCodeTypeReference
                        // from its type name string rather than through an OsConstants type; this
                        // array and g_SchedTbl are both sized by NUMBER_OF_SCHEDULE_TABLES.
                        this.GeneratedCodeFile.VariableDefinitions.Add(
                            new CCodeVariableDefinitionStatement(new CCodeTypeReference(ScheduletableControlBlockExecutionType),
                                string.Format(ScheduleTableExecutionBlocksGlobalArrayName, "NUMBER_OF_SCHEDULE_TABLES"),
                                "OS_SCHEDULE_TABLES_EXEC_CONTROL_BLOCK".ToCodeExpression()));

                        // This closes the NUMBER_OF_SCHEDULE_TABLES > 0 guard opened before the
                        // event tables.
                        this.GeneratedCodeFile.VariableDefinitions.Add(
                            new CCodePreprocessorDirectiveStatement(CCodePreprocessorDirective.EndIf));

                        this.GeneratedCodeFile.VariableDefinitions.Add(new CCodeEmptyStatement());

                        {
                            // This array covers all counters, hardware and software; g_HwCtr below
                            // is sized by NUMBER_OF_HW_COUNTERS, and the system timer ISR treats
                            // its entries as counter ids that it passes to Os_CounterTrigger.
                            var counterCbArrayVariableDeclaration = new CCodeVariableDefinitionStatement(
                                OsConstants.CounterControlBlockType,
                                string.Format(CounterControlBlockVariableName, "NUMBER_OF_COUNTERS"), 
                                "OS_COUNTER_CONTROL_BLOCK".ToCodeExpression());

                            counterCbArrayVariableDeclaration.Comment = "Definition of all counters (hardware and software)";
                            {
                                var counterArrayVariableDeclaration = new CCodeVariableDefinitionStatement(
                                    OsConstants.CounterType,
                                    string.Format(HardwareCountersControlBlockVariableName, "NUMBER_OF_HW_COUNTERS"),
                                    "OS_HARDWARE_COUNTER".ToCodeExpression());

                                counterArrayVariableDeclaration.Comment = "Definition of hardware counters as subset of the counters";
                                
                                // Both counter arrays sit under a single #if NUMBER_OF_COUNTERS >
                                // 0, added as raw directives around them rather than through
                                // SurroundWithIfStatement.
                                this.GeneratedCodeFile.VariableDefinitions.Add(
                                    new CCodePreprocessorDirectiveStatement(CCodePreprocessorDirective.If,
                                        "NUMBER_OF_COUNTERS".ToCodeExpression().GreaterThan(0.ToCodeExpression())));

                                this.GeneratedCodeFile.VariableDefinitions.Add(counterCbArrayVariableDeclaration);
                                this.GeneratedCodeFile.VariableDefinitions.Add(new CCodeEmptyStatement());
                                this.GeneratedCodeFile.VariableDefinitions.Add(counterArrayVariableDeclaration);
                                
                                this.GeneratedCodeFile.VariableDefinitions.Add(
                                    new CCodePreprocessorDirectiveStatement(CCodePreprocessorDirective.EndIf));
                                this.GeneratedCodeFile.VariableDefinitions.Add(new CCodeEmptyStatement());
                            }
                        }
                    }
                }
            }
        }
        }

        /// <summary>
        /// Creates the Os pre-initialization function.
        /// </summary>
        private void CreatePreInitFunction()
        {
            // Os_PreInit resets the active subsystem index and the simulation time, then copies
            // that time into each counter's fields for the active subsystem.
            var preInitFunction = new CCodeFunctionDefinitionStatement(PreInitializationFunctionName);
            preInitFunction.Comment = "Initialization of operating system emulator.";

            // counterId is a C local of the counter type, defined with initializer 0, so the while
            // loop below needs no separate init statement.
            var counterIterator = new CCodeVariableDeclarationStatement(OsConstants.CounterType, "counterId");
            preInitFunction.Definitions.Add(
                new CCodeVariableDefinitionStatement(counterIterator)
                {
                    InitExpression = new CCodePrimitiveExpression(0)
                });

            preInitFunction.Statements.Add(new CCodeEmptyStatement());
            // The entry log call is emitted first in the body, ahead of any state change.
            var debugCall = CCodeDomUtilities.CreateOsimLogFileMessageStatement(
                1,
                0,
                "Os_PreInit() entered.".ToCharPointer());

            preInitFunction.Statements.Add(debugCall);
            preInitFunction.Statements.Add(new CCodeEmptyStatement());

            // The active subsystem index is set to 0 before the loop, because the loop uses
            // g_Kernel.ActSubsysId as the second index into each counter's arrays.
            preInitFunction.Statements.Add(new CCodeAssignStatement(
                new CCodeVariableReferenceExpression(ActiveTlSubSystemStructAndVariableName),
                CCodeAssignOperatorType.Assign,
                0));

            // SimTime is set to -1 cast to the tick type; if that type is unsigned this is its
            // largest value, and the first SimTime += 1 in Os_IsrSystemTimer wraps it to 0.
            preInitFunction.Statements.Add(new CCodeAssignStatement(
                new CCodeVariableReferenceExpression(SimulationTimeStructAndVariablesReference),
                CCodeAssignOperatorType.Assign,
                new CCodeCastExpression(OsConstants.TickType, (-1).ToCodeExpression())));

            preInitFunction.Statements.Add(new CCodeEmptyStatement());
            var setCounterValuesLoop = new CCodeWhileStatement();
            setCounterValuesLoop.Comment = "initialize the counters";
            // Loops while counterId < NUMBER_OF_COUNTERS; with zero counters the body never runs.
            setCounterValuesLoop.Condition = new CCodeBinaryOperatorExpression(
                new CCodeVariableReferenceExpression(counterIterator),
                CCodeBinaryOperatorType.LowerThan,
                "NUMBER_OF_COUNTERS");

            // string.Format fills both placeholders, giving
            // g_CtrCb[counterId].OldSimTime[g_Kernel.ActSubsysId] = g_Kernel.SimTime; only the
            // slot for the current subsystem index, 0 after the assignment above, is set.
            setCounterValuesLoop.Statements.Add(
                new CCodeAssignStatement(
                    new CCodeVariableReferenceExpression(String.Format(OldSimulationTimeStructAndFieldName, "counterId", ActiveTlSubSystemStructAndVariableName)),
                    CCodeAssignOperatorType.Assign,
                    SimulationTimeStructAndVariablesReference));

            // CtrValue in the same subsystem slot also starts at the simulation time, so old time
            // and counter value agree at startup.
            setCounterValuesLoop.Statements.Add(
                new CCodeAssignStatement(
                    new CCodeVariableReferenceExpression(String.Format(CounterValueStructAndFieldName, "counterId", ActiveTlSubSystemStructAndVariableName)),
                    CCodeAssignOperatorType.Assign,
                    SimulationTimeStructAndVariablesReference));

            // counterId++ is the last statement in the body; without it the generated while loop
            // would never end.
            setCounterValuesLoop.Statements.Add(
                new CCodePostfixStatement(
                    new CCodeVariableReferenceExpression(counterIterator),
                    CCodePostfixOperatorType.Increment));

            preInitFunction.Statements.Add(setCounterValuesLoop);

            this.GeneratedCodeFile.FunctionDefinitions.Add(preInitFunction);
        }

        /// <summary>
        /// Creates the OS autostart function.
        /// </summary>
        private void CreateAutostartFunction()
        {
            // Os_Autostart(appMode) gets one if per configured application mode, comparing that
            // mode's definition with the parameter and holding the alarm, schedule table and task
            // start calls for that mode.
            var autostartFunction = new CCodeFunctionDefinitionStatement(AutostartFunctionName);
            autostartFunction.Comment =
                "Auto-starts OS alarms and OS tasks for the current OS application mode during OS startup procedure.";
            var appParameter = new CCodeVariableDeclarationStatement(OsConstants.AppModeType, "appMode");
            autostartFunction.Parameters.Add(appParameter);

            // Maps an application mode ItemId to its if statement; Dictionary.Add throws
            // ArgumentException if two modes share an ItemId.
            IDictionary<long, CCodeIfStatement> appModeStmts = new Dictionary<long, CCodeIfStatement>();

            CCodeIfStatement ifAppModeMatches;
            foreach (var appMode in this.operatingSystem.ApplicationModes)
            {
                ifAppModeMatches = new CCodeIfStatement();
                // The condition is (<mode definition> == appMode), where the left side is the
                // expression from OsConstants.GetAppModeDefinition.
                ifAppModeMatches.Condition = new CCodeBinaryOperatorExpression(OsConstants.GetAppModeDefinition(appMode),
                    CCodeBinaryOperatorType.ValueEquality, new CCodeVariableReferenceExpression(appParameter));
                appModeStmts.Add(appMode.ItemId, ifAppModeMatches);
            }

            string serviceFunction;
            CCodeFunctionInvokeExpression serviceCall;
            foreach (var alarm in this.operatingSystem.Alarms)
            {
                // Every combination of alarm, autostart and referenced mode produces a separate
                // call, so an alarm autostarted in two modes gets one SetAbsAlarm or SetRelAlarm
                // in each mode's branch.
                foreach (var autostart in alarm.Autostarts)
                {
                    foreach (var appMode in autostart.ReferencedApplicationModes)
                    {
                        // Absolute is the default; only autostarts whose AbsoluteAutoStart is
                        // false switch to SetRelAlarm.
                        serviceFunction = SetAbsoluteAlarmServiceFunctionName;
                        if (!autostart.AbsoluteAutoStart)
                        {
                            serviceFunction = SetRelativeAlarmServiceFunctionName;
                        }
                        // Arguments are the alarm name, autostart alarm time and cycle time; for
                        // example, an absolute autostart of alarm A with time 10 and cycle 5 emits
                        // a SetAbsAlarm call with A, 10 and 5 as arguments.
                        serviceCall = CCodeDomExtensions.CreateFunctionCall(serviceFunction, alarm.Name,
                            autostart.AutostartAlarmTime, autostart.AutostartCycleTime);
                        serviceCall.Comment = string.Format("Set Alarm {0} automatically in application mode {1}", alarm.Name, appMode.Name);
                        // The indexer throws KeyNotFoundException if a referenced mode is not
                        // among the operating system's ApplicationModes; the schedule table loop
                        // below skips such modes instead.
                        appModeStmts[appMode.ItemId].TrueStatements.Add(
                            new CCodeFunctionInvokeStatement(serviceCall));
                    }
                }
            }

            CCodeFunctionInvokeStatement scheduleTableCall;
            foreach (var scheduleTable in this.operatingSystem.ScheduleTables)
            {
                foreach (var autostart in scheduleTable.Autostarts)
                {
                    // A synchronous start passes only the table name to StartScheduleTableSychron;
                    // both non-synchronous variants pass the name and the offset cast to float.
                    if (!autostart.StartSynchronous)
                    {
                        if (autostart.StartTimeRelative)
                        {
                            scheduleTableCall = new CCodeFunctionInvokeStatement(
                                StartScheduleTableRelativeFunctionName);
                            scheduleTableCall.Parameters.Add(scheduleTable.Name);
                            scheduleTableCall.Parameters.Add((float)autostart.AutoStartOffset);
                        }
                        else
                        {
                            scheduleTableCall = new CCodeFunctionInvokeStatement(
                                StartScheduleTableAbsoluteFunctionName);
                            scheduleTableCall.Parameters.Add(scheduleTable.Name);
                            scheduleTableCall.Parameters.Add((float)autostart.AutoStartOffset);
                        }
                    }
                    else
                    {
                        scheduleTableCall = new CCodeFunctionInvokeStatement(
                            StartScheduleTableSynchronousFunctionName);
                        scheduleTableCall.Parameters.Add(scheduleTable.Name);
                    }

                    // The single call statement built for this autostart is added to every
                    // matching mode's branch, so the same statement object appears in several ifs;
                    // null modes and modes missing from the dictionary are skipped without error.
                    foreach (var appMode in autostart.ReferencedApplicationModes)
                    {
                        if (appMode != null && appModeStmts.ContainsKey(appMode.ItemId))
                        {
                            appModeStmts[appMode.ItemId].TrueStatements.Add(scheduleTableCall);
                        }
                    }
                }
            }

            CCodeFunctionInvokeExpression taskCall;
            // Each task autostarted in a mode gets Os_SetTaskReady(task) in that branch; as with
            // alarms, an unknown mode ItemId throws.
            foreach (var task in this.operatingSystem.Tasks)
            {
                foreach (var appMode in task.AutostartApplicationModes)
                {
                    taskCall = CCodeDomExtensions.CreateFunctionCall(SetTaskReadyServiceFunctionName, task.Name);
                    taskCall.Comment = string.Format("Set task {0} automatically ready in application mode {1}", task.Name, appMode.Name);
                    appModeStmts[appMode.ItemId].TrueStatements.Add(
                        new CCodeFunctionInvokeStatement(taskCall));
                }
            }

            // Branches come out in dictionary enumeration order; within one branch, alarm calls
            // precede schedule table starts, which precede task readies, following the loop order
            // above.
            foreach (var appModeStmt in appModeStmts.Values)
            {
                // Modes with nothing to start produce no if statement; FalseStatements is never
                // filled here, so this effectively tests TrueStatements. If no mode has any
                // autostart, Os_Autostart is emitted with an empty body.
                if (appModeStmt.TrueStatements.Count > 0 || appModeStmt.FalseStatements.Count > 0)
                {
                    autostartFunction.Statements.Add(appModeStmt);
                }
            }
            
            this.GeneratedCodeFile.FunctionDefinitions.Add(autostartFunction);
        }

        /// <summary>
        /// Creates the system timer interrupt service routine.
        /// </summary>
        private void CreateIsrSystemTimerFunction()
        {
            // Os_IsrSystemTimer advances simulation time by one tick and triggers the hardware
            // counters. Once the kernel has started, it also runs the stack support steps.
            var isrFunction =
                new CCodeFunctionDefinitionStatement(SystemTimerInterruptServiceRoutineName);
            isrFunction.Comment =
                "Interrupt service routine for system timer interrupt handling. This function triggers the OS hardware counters.";
            // hwCtr is a C local of the counter type, initialized to 0 and used as the index into
            // g_HwCtr.
            var counterIterator =
                new CCodeVariableDeclarationStatement(OsConstants.CounterType, "hwCtr");
            var counterDefinition =
                new CCodeVariableDefinitionStatement(counterIterator)
                {
                    InitExpression = new CCodePrimitiveExpression(0)
                };
            isrFunction.Definitions.Add(counterDefinition);

            isrFunction.Statements.Add(new CCodeEmptyStatement());
            var debugCall = CCodeDomUtilities.CreateOsimLogFileMessageStatement(
                1,
                0,
                "Os_IsrSystemTimer() entered.".ToCharPointer());

            isrFunction.Statements.Add(debugCall);
            isrFunction.Statements.Add(new CCodeEmptyStatement());

            // SimTime += 1 is emitted before the trigger loop, so counters are triggered after the
            // time for this tick has already advanced.
            isrFunction.Statements.Add(
                new CCodeAssignStatement(
                    new CCodeVariableReferenceExpression(SimulationTimeStructAndVariablesReference),
                    CCodeAssignOperatorType.AssignAdd, 1.ToCodeExpression()));

            isrFunction.Statements.Add(new CCodeEmptyStatement());

            var triggerLoop = new CCodeWhileStatement();
            triggerLoop.Comment = "Trigger OS counters.";
            triggerLoop.Condition = new CCodeBinaryOperatorExpression(
                new CCodeVariableReferenceExpression(counterDefinition),
                CCodeBinaryOperatorType.LowerThan,
                "NUMBER_OF_HW_COUNTERS");

            // The same expression g_HwCtr[hwCtr] serves as both the bounds test operand and the
            // trigger argument; with hwCtr = 0 it reads the first hardware counter entry.
            var counterVariable = new CCodeVariableReferenceExpression(
                String.Format(HardwareCountersControlBlockVariableName, counterIterator.Name));

            var counterTrigger = new CCodeFunctionInvokeStatement(
                CCodeDomExtensions.CreateFunctionCall("Os_CounterTrigger", counterVariable));

            // An entry of g_HwCtr that is not below NUMBER_OF_COUNTERS is skipped, so
            // Os_CounterTrigger only receives ids inside the range of g_CtrCb.
            var ifCounterIdValid = triggerLoop.Statements.AddIfStatement(new CCodeBinaryOperatorExpression(
                counterVariable, 
                CCodeBinaryOperatorType.LowerThan, 
                "NUMBER_OF_COUNTERS".ToCodeExpression()));

            ifCounterIdValid.TrueStatements.Add(counterTrigger);
            // hwCtr++ is outside the if, so the loop advances even when an entry is skipped.
            triggerLoop.Statements.Add(CCodeDomExtensions.Increment(new CCodeVariableReferenceExpression(counterIterator)));
            triggerLoop.Statements.Add(new CCodeEmptyStatement());

            isrFunction.Statements.Add(triggerLoop);
            
            isrFunction.Statements.Add(new CCodeEmptyStatement());

            // Returns early while g_Kernel.IsStartet equals OS_FALSE: time and counters still
            // advance before startup, but the idle loop start and the main stack reset below do
            // not run.
            var exitCheckIF = new CCodeIfStatement();
            exitCheckIF.Condition = new CCodeBinaryOperatorExpression(KernelStartetField.ToCodeExpression(),
                                                                    CCodeBinaryOperatorType.ValueEquality,
                                                                    "OS_FALSE".ToCodeExpression());
            exitCheckIF.TrueStatements.Add(new CCodeFunctionReturnStatement());
            isrFunction.Statements.Add(exitCheckIF);

            isrFunction.Statements.Add(new CCodeEmptyStatement());

            // Os_TaskStart(IDLE_LOOP) is wrapped in its own #ifdef OS_STACKSUPPORT, the same macro
            // that guards the declaration of Os_MainStackAddress.
            var activatorCall = new CCodeFunctionInvokeStatement(
                CCodeDomExtensions.CreateFunctionCall(StartTaskServiceFunctionName, "IDLE_LOOP"));

            activatorCall.SurroundWithIfDefStatement("OS_STACKSUPPORT");

            isrFunction.Statements.Add(
                activatorCall);
            isrFunction.Statements.Add(new CCodeEmptyStatement());

            // Os_MainStackAddress = 0 is emitted after the Os_TaskStart call, so in the generated
            // ISR the reset follows the idle loop start; it carries the same OS_STACKSUPPORT
            // guard.
            var assignMainStack = new CCodeVariableReferenceExpression(MainStackAddressVariableName).Assign(
                0.ToCodeExpression());

            assignMainStack.SurroundWithIfDefStatement("OS_STACKSUPPORT".ToCodeExpression());

            isrFunction.Statements.Add(assignMainStack);
            
            this.GeneratedCodeFile.FunctionDefinitions.Add(isrFunction);
        }

        /// <summary>
        /// Creates the function resetting the task stack pointers.
        /// </summary>
        private void CreateResetStackPointerFunction()
        {
            // The function is obtained from the generated file through AddFunction; its guard and
            // comment are set on the returned object afterwards.
            var function =
                this.GeneratedCodeFile.AddFunction("Os_ResetStackPointers");

            function.SurroundWithIfDefStatement("OS_STACKSUPPORT");
            function.Comment =
                "Resets the stack pointers if the operating system is rebooting.";
            // One if per task compares g_TaskCb[<task>].stack with that task's static stack
            // variable and reassigns it only when they differ; with no tasks the function body is
            // empty.
            foreach (var task in this.operatingSystem.Tasks)
            {
                var taskIF = new CCodeIfStatement();
                taskIF.Comment = "Check if the stack of task " + task.Name + " has to be reset";
                // This struct member expression serves as both the compared value and the
                // assignment target; the task name is emitted as the index into g_TaskCb.
                var kernelStorageField = new CCodeStructMemberSelectionExpression(
                    new CCodeArrayIndexerExpression(
                        "g_TaskCb".ToCodeExpression(),
                        task.Name.ToCodeExpression()),
                    "stack");
                // Refers to the stack variable that OsConstants.GetTaskStackDefinition also
                // produced for this task in CreateDefinitions.
                var staticTaskStack = new CCodeVariableReferenceExpression(OsConstants.GetTaskStackDefinition(task));
                taskIF.Condition =
                    new CCodeBinaryOperatorExpression(kernelStorageField, CCodeBinaryOperatorType.ValueInequality,
                                                    staticTaskStack);
                taskIF.TrueStatements.Add(kernelStorageField.Assign(staticTaskStack));
                function.Statements.Add(taskIF);
                function.AddEmptyStatement();
            }
        }

        #endregion
    }
}
