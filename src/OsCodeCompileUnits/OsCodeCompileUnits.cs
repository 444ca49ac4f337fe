/*
 * Builds C code DOM pieces for an operating-system configuration: forward declarations of task
 * functions and of function-calling alarm callbacks, a block of task priority defines, DAQ raster
 * defines wrapped in #ifndef guards, and one initializer entry per task for the task control block
 * array. Each public method appends to a section or collection that the caller passes in, and no
 * state is shared between calls. The task named IDLE_LOOP is handled separately throughout. It
 * gets no forward declaration, priority define or raster define, and its control block entry uses
 * the fixed idle constants and a raster id of -1.
 */
using System;
using System.Collections.Generic;
using System.CodeDom;
using System.Globalization;
using System.Linq;
using torneTec.Common.CCodeDom;
using torneTec.Selvoro.Common.Libraries.CodeGenerationBase.Utilities.CCodeDom;
using torneTec.Common.CCodeDom.CCodeMembers;
using torneTec.Selvoro.Common.Libraries.CodeGenerationBase.Utilities;

namespace torneTec.Selvoro.Common.Plugins.OsCodeGenerator.OsCodeCompileUnits
{
    /// <summary>
    /// Contains the creation logic of modules from the operation system.
    /// </summary>
    static class OsCodeForwardDeclarationCompileUnit
    {
        /// <summary>
        /// Create the forward declarations for all task functions.
        /// </summary>
        /// <param name="functionDeclarations">Statement list to fill with forward declaration statements.</param>
        /// <param name="operatingSystem">Data model with all tasks.</param>
        public static void CreateForwardTaskDeclarations(ICCodeFunctionDeclarationsSection functionDeclarations, IOperatingSystemView operatingSystem)
        {
            // The extern start and comment are emitted only when at least one task exists. If
            // IDLE_LOOP is the only task, the extern block is still opened and closed with nothing
            // inside it.
            if (operatingSystem.Tasks.Any())
            {
                functionDeclarations.Add(new CCodeEmptyStatement());
                functionDeclarations.Add(CCodeDomUtilities.ExternCStartExpression);
                functionDeclarations.Add(new CCodeCommentStatement("OS task function forward declarations."));
            }

            foreach (ITask task in operatingSystem.Tasks)
            {
                // The comparison is case-sensitive, so only the exact name IDLE_LOOP is skipped; a
                // task called "idle_loop" would still be declared.
                if (!string.Equals(task.Name, "IDLE_LOOP", StringComparison.InvariantCulture))
                {
                    CCodeFunctionDeclarationStatement memberStatement = new CCodeFunctionDeclarationStatement(OsConstants.GetTaskForwardDeclarationName(task));
                    memberStatement.EnableFunctionHeaderComment = false;
                    functionDeclarations.Add(memberStatement);
                }
            }

            // This repeats the same Any() test as the opening block, so every extern start written
            // above gets its matching stop here.
            if (operatingSystem.Tasks.Any())
            {
                functionDeclarations.Add(CCodeDomUtilities.ExternCStopExpression);
                functionDeclarations.Add(new CCodeEmptyStatement());
            }
        }

        /// <summary>
        /// Create the forward declarations for all callback functions.
        /// </summary>
        /// <param name="functionDeclarations">Statement list to fill with forward declaration statements.</param>
        /// <param name="operatingSystem">Data model with all tasks.</param>
        public static void CreateForwardCallbackDeclarations(ICCodeFunctionDeclarationsSection functionDeclarations, IOperatingSystemView operatingSystem)
        {
            // The header depends only on the alarm kind. CallFunction alarms whose function name
            // is blank still open the extern block, even though the loop below writes no
            // declaration for them.
            bool anyAlarms = operatingSystem.Alarms.Any(alm => (alm.ActionKind == AlarmActionType.CallFunction));
            if (anyAlarms)
            {
                functionDeclarations.Add(new CCodeEmptyStatement());
                functionDeclarations.Add(CCodeDomUtilities.ExternCStartExpression);
                functionDeclarations.Add(new CCodeCommentStatement("OS alarm callbacks forward declarations."));
            }

            // This applies the same predicate as anyAlarms, so declarations are written only
            // inside the extern block opened above.
            foreach (IAlarm alarm in operatingSystem.Alarms.Where(alm => (alm.ActionKind == AlarmActionType.CallFunction)))
            {
                // Alarms with no function name are skipped. If two alarms call the same function,
                // that name is declared twice.
                if (!string.IsNullOrWhiteSpace(alarm.FunctionToExecute))
                {
                    CCodeFunctionDeclarationStatement memberStatement = new CCodeFunctionDeclarationStatement(alarm.FunctionToExecute);
                    memberStatement.EnableFunctionHeaderComment = false;
                    functionDeclarations.Add(memberStatement);
                }
            }

            if (anyAlarms)
            {
                functionDeclarations.Add(CCodeDomUtilities.ExternCStopExpression);
                functionDeclarations.Add(new CCodeEmptyStatement());
            }
        }
    }

    /// <summary>
    /// Contains the creation logic of modules from the operation system.
    /// </summary>
    static class OsCodeTaskCompileUnit
    {
        /// <summary>
        /// These strings are written verbatim as symbol names into control block entries; non-idle
        /// tasks use the two preemption values and IDLE_LOOP uses the last three.
        /// </summary>
        private const string TaskPreemptionNone = "OS_TASKPREEMPTION_NONE";
        private const string TaskPreemptionFull = "OS_TASKPREEMPTION_FULL";
        private const string PriorityOfIdleLoop = "IDLE_LOOP_PRIO";
        private const string SchedulingOfIdleLoop = "IDLE_LOOP_SCHEDULE";
        private const string MaximumNumberOfIdleLoopActivation = "IDLE_LOOP_ACTIVATION";

        /// <summary>
        /// Create the task control block array.
        /// </summary>
        /// <param name="initExpression">Initialization expression of array part with enumeration of task control block.</param>
        /// <param name="operatingSystem">Data model with all tasks.</param>
        /// <param name="supportStackAndContextSwitches">Flag indicates if the stack support is active.</param>
        public static void CreateTaskControlBlock(CCodeExpressionCollection initExpression, IOperatingSystemView operatingSystem, bool supportStackAndContextSwitches)
        {
            // Entries are appended in the order of operatingSystem.Tasks, IDLE_LOOP included, so a
            // task's position in the generated array follows its position in that list.
            foreach (ITask task in operatingSystem.Tasks)
            {
                initExpression.Add(CreateTaskControlBlockItem(task, operatingSystem, supportStackAndContextSwitches));
            }
        }

        /// <summary>
        /// Create a task priority definition.
        /// </summary>
        /// <param name="operatingSystem">Data model with all tasks.</param>
        /// <returns>The created code DOM statement.</returns>
        public static CCodeMultiDefineStatement CreateTaskPriorityDefinitionItem(IOperatingSystemView operatingSystem)
        {
            // Only non-idle tasks get a define here. IDLE_LOOP's control block entry refers to
            // IDLE_LOOP_PRIO instead, which is not defined by this method.
            CCodeMultiDefineStatement definitionBlock = new CCodeMultiDefineStatement();
            definitionBlock.Comment = "Definition of task priorities.";

            foreach (ITask task in operatingSystem.Tasks)
            {
                if (!string.Equals(task.Name, "IDLE_LOOP", StringComparison.InvariantCulture))
                {
                    // For example, a task named Engine with priority 5 yields a define named
                    // Engine_PRIO with the value "5", typed with OsConstants.PrioType. The
                    // invariant culture keeps the number's text independent of the machine's
                    // locale.
                    definitionBlock.Defines.Add(new CCodeDefineStatement(GetTaskPriorityDefineName(task), new CCodePrimitiveExpression(Convert.ToString(task.Priority, CultureInfo.InvariantCulture), OsConstants.PrioType), "Priority for Task " + task.Name));
                }
            }

            // A blank line is attached after the block so that following output is visually
            // separated.
            definitionBlock.PostStatements.Add(new CCodeEmptyStatement());
            return definitionBlock;
        }

        /// <summary>
        /// Create a DAQ definition block for all tasks.
        /// For all task without raster setting a define with the value -1 is set.
        /// </summary>
        /// <param name="operatingSystemView">The operating system view with all tasks.</param>
        /// <param name="defines">The location to store the defines.</param>
        public static void CreateTaskDaqRasterDefinitionItem(IOperatingSystemView operatingSystemView, ICCodeDefinesSection defines)
        {
            // The whole raster section starts with a blank line and a heading comment, whether or
            // not any non-idle tasks exist.
            defines.Add(new CCodeEmptyStatement());
            defines.Add(new CCodeCommentStatement("Definition of task DAQ measurement raster assignments."));

            foreach (ITask task in operatingSystemView.Tasks)
            {
                if (string.Equals(task.Name, "IDLE_LOOP", StringComparison.InvariantCulture))
                {
                    continue;
                }

                // Each raster define is guarded with #ifndef, so a value defined earlier in the
                // build takes precedence over the generated one.
                defines.Add(new CCodePreprocessorDirectiveStatement(CCodePreprocessorDirective.Ifndef, OsConstants.GetDaqRasterIdDefineName(task).ToCodeExpression(string.Format("Check if raster for Task {0} " + "is not already defined.", task.Name))));

                string comment = "Measurement for task " + task.Name;
                // -1 is the default raster id for tasks that cannot be measured. For example, a
                // measurable task with RasterId 3 gets 3, while an unmeasurable task gets -1 and a
                // comment giving the reason.
                int rasterId = -1;
                if (task.IsAvailableForMeasurement)
                {
                    rasterId = task.RasterId;
                }
                else
                {
                    comment += " is disabled since the task is extended or not triggered.";
                }

                defines.Add(new CCodeDefineStatement(OsConstants.GetDaqRasterIdDefineName(task), new CCodePrimitiveExpression(Convert.ToString(rasterId, CultureInfo.InvariantCulture)), comment));

                // The #ifndef, the define and this #endif are written together for each task, so
                // every guard is closed before the next task starts.
                defines.Add(new CCodePreprocessorDirectiveStatement(CCodePreprocessorDirective.Endif));
            }

            defines.Add(new CCodeEmptyStatement());
        }

        /// <summary>
        /// Gets the name of task priority define name.
        /// </summary>
        /// <param name="task">The task given.</param>
        /// <returns>The define name generated.</returns>
        internal static string GetTaskPriorityDefineName(ITask task)
        {
            // For example, a task named Engine produces "Engine_PRIO". This is also used for
            // IDLE_LOOP in its control block entry, which gives IDLE_LOOP_PRIO, the same text as
            // PriorityOfIdleLoop.
            return string.Format("{0}_PRIO", task.Name);
        }

        /// <summary>
        /// Create a single task control block item.
        /// </summary>
        /// <param name="task">The task.</param>
        /// <param name="operatingSystem">Data model with all tasks.</param>
        /// <param name="supportStackAndContextSwitches">Flag indicates if the stack support is active.</param>
        /// <returns>The created code DOM statement.</returns>
        private static ICCodeExpression CreateTaskControlBlockItem(ITask task, IOperatingSystemView operatingSystem, bool supportStackAndContextSwitches)
        {
            // The values form a positional C initializer, so the order of the Add calls below
            // decides which field each value fills. Reordering or removing a call shifts every
            // later field.
            CCodeExpressionCollection tcbStatements = new CCodeExpressionCollection();
            tcbStatements.Comment = task.Name;

            // The stack pointer and stack size are included only when stack support is on, so the
            // number of fields in an entry depends on this flag.
            if (supportStackAndContextSwitches)
            {
                ICCodeExpression stackReferenceExpression = new CCodeVariableReferenceExpression(OsConstants.GetTaskStackDefinition(task));
                stackReferenceExpression.Comment = "Pointer to stack of task.";
                tcbStatements.Add(stackReferenceExpression);

                tcbStatements.Add(task.StackSize.ToCodeExpression("Stack size."));
            }

            // The initial runtime priority uses the same define as the configured task priority
            // added further down.
            tcbStatements.Add(GetTaskPriorityDefineName(task).ToCodeExpression("Actual priority."));
            tcbStatements.Add("OS_TASKSTATE_SUSPENDED".ToCodeExpression("Task state."));

            // A task counts as extended exactly when it has at least one event; a task without
            // events is basic.
            if (!task.Events.Any())
            {
                tcbStatements.Add("OS_FALSE".ToCodeExpression("Task is basic task."));
            }
            else
            {
                tcbStatements.Add("OS_TRUE".ToCodeExpression("Task is extended task."));
            }
            // All runtime fields start at zero, and the interrupted task field initially names
            // IDLE_LOOP.
            tcbStatements.Add(0.ToCodeExpression(OsConstants.EventMaskType, "Events that are set (run-time value)."));
            tcbStatements.Add(0.ToCodeExpression(OsConstants.EventMaskType, "Events waiting for (run-time value)."));
            tcbStatements.Add(0.ToCodeExpression("Activation order."));
            tcbStatements.Add(new CCodePrimitiveExpression("IDLE_LOOP", "Interrupted task."));
            tcbStatements.Add(0.ToCodeExpression("Resource level counter."));
            tcbStatements.Add(0.ToCodeExpression("Number of activations (run-time value)."));

            CCodeExpressionCollection autoStartCollection = new CCodeExpressionCollection();

            // A task is auto-started only if it lists autostart modes and the OS defines no
            // application modes. For example, a task with autostart modes in an OS that has two
            // application modes still gets OS_FALSE.
            if (task.AutostartApplicationModes.Any())
            {
                if (!operatingSystem.ApplicationModes.Any())
                {
                    autoStartCollection.Add("OS_TRUE".ToCodeExpression("Task is auto-started."));
                }
                else
                {
                    autoStartCollection.Add("OS_FALSE".ToCodeExpression("Task is not auto-started."));
                }
            }
            else
            {
                autoStartCollection.Add("OS_FALSE".ToCodeExpression("Task is not auto-started."));
            }

            tcbStatements.Add(autoStartCollection);

            // When resources exist, a nested list of OS_TRUE values is added, one per resource.
            // When there are none, this field is left out entirely, which changes the field count.
            if (operatingSystem.Resources.Any())
            {
                autoStartCollection = new CCodeExpressionCollection();

                foreach (IResource res in operatingSystem.Resources)
                {
                    autoStartCollection.Add("OS_TRUE".ToCodeExpression());
                }

                tcbStatements.Add(autoStartCollection);
            }

            // Non-idle tasks take their priority, preemption type and activation limit from the
            // model. IDLE_LOOP uses the fixed idle constants instead.
            if (!string.Equals(task.Name, "IDLE_LOOP", StringComparison.InvariantCulture))
            {
                tcbStatements.Add(GetTaskPriorityDefineName(task).ToCodeExpression("Task priority."));
                if (!task.AllowPreemption)
                {
                    tcbStatements.Add(TaskPreemptionNone.ToCodeExpression("Task schedule type."));
                }
                else
                {
                    tcbStatements.Add(TaskPreemptionFull.ToCodeExpression("Task schedule type."));
                }

                // This is the task's configured maximum number of parallel activation requests,
                // written as a literal number.
                tcbStatements.Add(task.MaximumNumberOfAllowedActivations.ToCodeExpression("Maximum number of parallel activation requests."));
            }
            else
            {
                tcbStatements.Add(PriorityOfIdleLoop.ToCodeExpression("Task priority."));
                tcbStatements.Add(SchedulingOfIdleLoop.ToCodeExpression("Task schedule type."));
                tcbStatements.Add(MaximumNumberOfIdleLoopActivation.ToCodeExpression("Maximum number of parallel activation requests."));
            }

            tcbStatements.Add("OS_FALSE".ToCodeExpression("Indicate that the task interrupted"));

            // The task function name is placed in its own nested collection, separate from the
            // flat values before it.
            CCodeExpressionCollection entryStatements = new CCodeExpressionCollection();
            entryStatements.Add(new CCodePrimitiveExpression(OsConstants.GetTaskForwardDeclarationName(task), "Task function."));
            tcbStatements.Add(entryStatements);

            // IDLE_LOOP gets a literal -1 because CreateTaskDaqRasterDefinitionItem creates no
            // raster define for it. Every other task refers to its guarded raster define by name.
            if (!string.Equals(task.Name, "IDLE_LOOP", StringComparison.InvariantCulture))
            {
                tcbStatements.Add(OsConstants.GetDaqRasterIdDefineName(task).ToCodeExpression("DAQ Raster Id"));
            }
            else
            {
                tcbStatements.Add((-1).ToCodeExpression("DAQ Raster Id"));
            }


            return tcbStatements;
        }
    }
}
