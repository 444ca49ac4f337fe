using System.Linq;
using torneTec.Common.CCodeDom;
using torneTec.Common.CCodeDom.CCodeMembers;
using torneTec.Selvoro.Common.Libraries.CodeGenerationBase.Utilities.CCodeDom;

namespace torneTec.Selvoro.Common.Plugins.OsCodeGenerator.OsCodeCompileUnits
{
    internal static class OsCodeSchedTblCompileUnit
    {
        private const uint ScheduleTableRelativeStartType = 1;
        private const uint ScheduleTableAbsoluteStartType = 0;
        private const uint ScheduleTableSynchronousStartType = 2;
        private const string ScheduleTableModeRunningAndSynchronous = "OS_SCHEDULETABLEMODE_RUNNING_AND_SYNCHRONOUS";
        private const string ScheduleTableModeRunning = "OS_SCHEDULETABLEMODE_RUNNING";
        private const string ScheduleTableModeWaiting = "OS_SCHEDULETABLEMODE_WAITING";
        private const string ScheduleTableModeStopped = "OS_SCHEDULETABLEMODE_STOPPED";

        /// <summary><para>
        ///     Creates the ScheduleTable control block
        /// </para>
        /// <para>
        ///     Creates the ScheduleTable control block using the given operating system. The ScheduleTable control
        ///     block defines where the list of expiry points beginning and how many expiry points exist.
        /// </para></summary>
        ///
        /// <param name="initExpression"><para>
        ///     The initialize expression
        /// </para></param>
        /// <param name="operatingSystem"><para>
        ///     The operating system
        /// </para></param>
        ///
        public static void CreateSchedTblControlBlock(CCodeExpressionCollection initExpression, IOperatingSystemView operatingSystem)
        {
            // Both blocks walk counters, then each counter's connected tables, so entries are
            // ordered by counter, not by table id; both loops must use this order so the two
            // arrays line up.
            if (operatingSystem.ScheduleTables.Any())
            {
                foreach (var counter in operatingSystem.Counters)
                {
                    foreach (var schedTbl in counter.ConnectedScheduleTables)
                    {
                        initExpression.Add(CreateSchedTblControlBlockItem(schedTbl, operatingSystem));
                    }
                }
            }
        }

        /// <summary><para>
        ///     Creates the ScheduleTable explicit control block
        /// </para>
        /// <para>
        ///     Creates the explicit ScheduleTable control block using the given operating system.
        /// </para></summary>
        ///
        /// <param name="initExpression"><para>
        ///     The initialize expression
        /// </para></param>
        /// <param name="operatingSystem"><para>
        ///     The operating system
        /// </para></param>
        ///
        public static void CreateSchedTblExecControlBlock(CCodeExpressionCollection initExpression, IOperatingSystemView operatingSystem)
        {
            // The order must match CreateSchedTblControlBlock, as each runtime entry is read next
            // to the constant entry at the same position.
            if (operatingSystem.ScheduleTables.Any())
            {
                foreach (var counter in operatingSystem.Counters)
                {
                    foreach (var schedTbl in counter.ConnectedScheduleTables)
                    {
                        initExpression.Add(CreateSchedTblExecControlBlockItem(schedTbl, operatingSystem));
                    }
                }
            }
        }

        /// <summary><para>
        ///     Creates the expiry point control block
        /// </para>
        /// <para>
        ///     Creates the expiry point ControlBlock using the given ScheduleTable.
        /// </para></summary>
        ///
        /// <param name="initExpression"><para>
        ///     The initialize expression
        /// </para></param>
        /// <param name="scheduleTable"><para>
        ///     The ScheduleTable
        /// </para></param>
        /// <param name="operatingSystem"><para>
        ///     The operating system
        /// </para></param>
        ///
        public static void CreateExpiryPointControlBlock(CCodeExpressionCollection initExpression, IScheduleTable scheduleTable, IOperatingSystemView operatingSystem)
        {
            if (scheduleTable.ExpiryPoints.Any())
            {
                // Only the dictionary values are emitted, in the order the dictionary enumerates
                // them (by offset), which is the order the schedule table block expects.
                foreach (var expiryPoint in scheduleTable.ExpiryPoints.Select(item => item.Value))
                {
                    initExpression.Add(CreateExpiryPointControlBlockItem(expiryPoint, scheduleTable, operatingSystem));
                }
            }
        }

        /// <summary><para>
        ///     Creates the expiry point task list
        /// </para>
        /// <para>
        ///     Creates the expiry point task list using the given operating system. The task list
        ///     is an array of all tasks that are activated by all expiry points in the system;
        ///     in this abstract sense, different expiry points may use the same task. The task list
        ///     defines where the list of activated tasks beginning and how many tasks are
        ///     activated in a certain expiry point.
        /// </para></summary>
        ///
        /// <param name="initExpression"><para>
        ///     The initialize expression
        /// </para></param>
        /// <param name="operatingSystem"><para>
        ///     The operating system
        /// </para></param>
        ///
        public static void CreateExpiryPointTaskList(CCodeExpressionCollection initExpression, IOperatingSystemView operatingSystem)
        {
            // Tasks are flattened per expiry point in OS order; each expiry point's IndexTask must
            // point to its first task in this flat list.
            foreach (var expiryPoint in operatingSystem.ExpiryPoints)
            {
                foreach (var task in expiryPoint.TasksToActivate)
                {
                    var expression = new CCodeBinaryOperatorExpression("g_TaskCb".ToCodeExpression(), CCodeBinaryOperatorType.Lookup, task.Name.ToCodeExpression())
                    {
                        Comment = " Task Expiry Point " + expiryPoint.ItemId
                    };
                    initExpression.Add(expression);
                }
            }
        }

        /// <summary><para>
        ///     Creates the expiry point event list
        /// </para>
        /// <para>
        ///     Creates the expiry point event list using the given operating system. The event list
        ///     is an array of all events that are set by all expiry points in the system;
        ///     in this abstract sense, different expiry points may use the same event. The event list
        ///     defines where the list of set events beginning and how many events are
        ///     set in a certain expiry point.
        /// </para></summary>
        ///
        /// <param name="initExpression"><para>
        ///     The initialize expression
        /// </para></param>
        /// <param name="operatingSystem"><para>
        ///     The operating system
        /// </para></param>
        ///
        public static void CreateExpiryPointEventList(CCodeExpressionCollection initExpression, IOperatingSystemView operatingSystem)
        {
            // Events are flattened in the same expiry point order; IndexEvent must match each
            // expiry point's first position here.
            foreach (var expiryPoint in operatingSystem.ExpiryPoints)
            {
                foreach (var singleEvent in expiryPoint.EventsToSet)
                {
                    initExpression.Add(singleEvent.EventMask.ToCodeExpression(" Event Expiry Point " + expiryPoint.Name));
                }
            }
        }

        /// <summary><para>
        ///     Creates the expiry point event task list
        /// </para>
        /// <para>
        ///     Creates the expiry point event/task list using the given operating system. The event/task list
        ///     is an array of all tasks that are activated by all ScheduleTable Events in the system;
        ///     in this abstract sense, different expiry points may use the same task. The event list
        ///     defines where the list of activated tasks beginning and how many tasks are
        ///     activated in a certain expiry point.
        /// </para></summary>
        ///
        /// <param name="initExpression"><para>
        ///     The initialize expression
        /// </para></param>
        /// <param name="operatingSystem"><para>
        ///     The operating system
        /// </para></param>
        ///
        public static void CreateExpiryPointEventTaskList(CCodeExpressionCollection initExpression, IOperatingSystemView operatingSystem)
        {
            // This list is also indexed by IndexEvent below, so each expiry point's associated
            // tasks must start at the same position its events take in the event list.
            foreach (var expiryPoint in operatingSystem.ExpiryPoints)
            {
                foreach (var task in expiryPoint.EventAssociatedTasks)
                {
                    var expression = new CCodeBinaryOperatorExpression("g_TaskCb".ToCodeExpression(),
                                                                       CCodeBinaryOperatorType.Lookup, task.Name.ToCodeExpression())
                    {
                        Comment = " Event/Task Expiry Point  " + expiryPoint.ItemId + "(ScheduleTable Event setting)"
                    };
                    initExpression.Add(expression);
                }
            }
        }

        /// <summary><para>
        ///     Creates the ScheduleTable control block item
        /// </para>
        /// <para>
        ///     Creates the ScheduleTable control block item using the given ScheduleTable and operating
        ///     system. The ScheduleTable item defines the link to the expiry point list, the driver
        ///     counter, the application mode, the ScheduleTable duration, the number of expiry points,
        ///     the explicit synchronisation precision, whether the ScheduleTable is repeating, and the
        ///     synchronisation type.
        /// </para></summary>
        ///
        /// <param name="schedTbl"><para>       The sched table.</para></param>
        /// <param name="operatingSystem"><para>The operating system.</para></param>
        ///
        /// <returns><para>
        ///     The schedule table control block item, in core identifier.
        /// </para></returns>
        ///
        private static ICCodeExpression CreateSchedTblControlBlockItem(IScheduleTable schedTbl, IOperatingSystemView operatingSystem)
        {
            var exps = new CCodeExpressionCollection
            {
                Comment = schedTbl.Name
            };

            var counter = schedTbl.ReferencedCounter;

            // The position of this table's first expiry point in g_ExpPnts, which holds the expiry
            // points table by table in schedule table order; the expiry points are counted below.
            exps.Add(new CCodeBinaryOperatorExpression("g_ExpPnts".ToCodeExpression(), CCodeBinaryOperatorType.Lookup, operatingSystem.ScheduleTables.TakeWhile(table => table != schedTbl).Sum(table => table.ExpiryPoints.Count()).ToCodeExpression())
            {
                Comment = "pointer to expiry point table"
            });
            exps.Add(counter.ItemId.ToCodeExpression(string.Format("ID of counter '{0}' which drives this schedule table ", counter.Name)));
            exps.Add(OsConstants.GetApplicationModeDefinitionName(operatingSystem.DefaultApplicationMode).ToCodeExpression("application mode"));
            exps.Add(schedTbl.Duration.ToCodeExpression(OsConstants.TickType, "duration of schedule table"));
            // Count() walks the sequence again each time it is called.
            exps.Add(schedTbl.ExpiryPoints.Count().ToCodeExpression("number of expiry points"));

            // The first strategy fills the synchronisation fields; a table without one has no
            // synchronisation.
            var strategy = schedTbl.SynchronizationStrategies.FirstOrDefault();

            // The precision entry exists only when the OS has explicitly synchronizing tables,
            // matching the optional fields in the runtime block.
            if (operatingSystem.HasExplicitlySynchronizingScheduleTables)
            {
                exps.Add((strategy == null ? 0UL : strategy.ExplicitSynchronizingPrecision).ToCodeExpression("schedule table explicit precision"));
            }

            // Written as the OS boolean macros so the generated C does not depend on the C# bool
            // text.
            exps.Add((schedTbl.IsRepeating ? "OS_TRUE" : "OS_FALSE").ToCodeExpression("schedule table is repeating"));

            exps.Add((strategy == null ? "NONE_SYNCHRONISATION" : strategy.SynchronizationType).ToCodeExpression("schedule table synchronisation"));

            return exps;
        }

        /// <summary><para>
        ///     Creates the ScheduleTable explicit control block items
        /// </para>
        /// <para>
        ///     Creates the explicit ScheduleTable control block item using the given ScheduleTable and
        ///     operating system. This item defines the internal counter, the match value, the link to
        ///     the next ScheduleTable, the link to the constant ScheduleTable, the synchronisation data,
        ///     the state of the schedule table, and the next expiry point.
        /// </para></summary>
        ///
        /// <param name="schedTbl"><para>       The sched table.</para></param>
        /// <param name="operatingSystem"><para>The operating system.</para></param>
        ///
        /// <returns><para>
        ///     The schedule table control block item, in core identifier.
        /// </para></returns>
        ///
        private static ICCodeExpression CreateSchedTblExecControlBlockItem(IScheduleTable schedTbl, IOperatingSystemView operatingSystem)
        {
            var exps = new CCodeExpressionCollection
            {
                Comment = schedTbl.Name
            };

            uint autoStartCount = 0;
            ulong absoluteOffset = 0;
            // 3 matches none of the three start-type constants, so with no autostart the state
            // block below marks the table as stopped.
            uint startType = 3;

            // Autostart values are read only when the OS defines no application modes; otherwise
            // offset stays 0 and the table is emitted as stopped.
            if (!operatingSystem.ApplicationModes.Any())
            {
                foreach (var autostart in schedTbl.Autostarts)
                {
                    // Only the first autostart decides the offset and start type; later entries
                    // only raise autoStartCount.
                    if (autoStartCount == 0)
                    {
                        if (!autostart.StartSynchronous)
                        {
                            absoluteOffset = autostart.AutoStartOffset;
                            startType = autostart.StartTimeRelative ? ScheduleTableRelativeStartType : ScheduleTableAbsoluteStartType;
                        }
                        else
                        {
                            startType = ScheduleTableSynchronousStartType;
                        }

                    }
                    autoStartCount++;
                }
            }

            // -1 is the starting value of the internal counter in every table's runtime block.
            exps.Add((-1).ToCodeExpression("Internal counter"));
            // With no autostart, or a synchronous one, the match value stays 0; only an
            // asynchronous autostart sets the offset here.
            exps.Add(absoluteOffset.ToCodeExpression("match sync/drive counter"));
            exps.Add(0.ToCodeExpression("Next schedule table"));

            // Links back to the constant block, which g_SchedTbl holds at the same position, as
            // both arrays are ordered by counter.
            exps.Add(new CCodeBinaryOperatorExpression("g_SchedTbl".ToCodeExpression(), CCodeBinaryOperatorType.Lookup, operatingSystem.Counters.SelectMany(counter => counter.ConnectedScheduleTables).ToList().IndexOf(schedTbl).ToCodeExpression())
            {
                Comment = "Pointer to constant schedule table"
            });

            // Strategies whose IsExplicitlySynchronizing has no value are ignored; with no
            // strategies left, All returns true and the table counts as not explicitly
            // synchronizing.
            var allExplicitSynchronizingsAreOff = schedTbl.SynchronizationStrategies
                .Where(strategy => strategy.IsExplicitlySynchronizing.HasValue)
                .All(strategy => !strategy.IsExplicitlySynchronizing.Value);

            // Add "deviation", "next expiry point" and "state of schedule table" only if there is an explicit synchronizing ScheduleTable
            if (operatingSystem.HasExplicitlySynchronizingScheduleTables)
            {
                exps.Add(new CCodePrimitiveExpression("0", "deviation"));

                if (allExplicitSynchronizingsAreOff)
                {
                    exps.Add("OS_TRUE".ToCodeExpression("actual expiry point could moved"));
                }
                else
                {
                    exps.Add("OS_FALSE".ToCodeExpression("ScheduleTabel isn't explicit sync"));
                }
            }

            if (!operatingSystem.ApplicationModes.Any())
            {
                // Absolute and relative autostarts both count as running; a synchronous autostart
                // waits, and startType 3 (no autostart) is stopped.
                if ((startType == ScheduleTableAbsoluteStartType) || (startType == ScheduleTableRelativeStartType))
                {
                    if (allExplicitSynchronizingsAreOff)
                    {
                        exps.Add(new CCodePrimitiveExpression(ScheduleTableModeRunningAndSynchronous, "state of schedule table"));
                    }
                    else
                    {
                        exps.Add(new CCodePrimitiveExpression(ScheduleTableModeRunning, "state of schedule table"));
                    }
                }
                else if (startType == ScheduleTableSynchronousStartType)
                {
                    exps.Add(new CCodePrimitiveExpression(ScheduleTableModeWaiting, "state of schedule table"));
                }
                else
                {
                    exps.Add(new CCodePrimitiveExpression(ScheduleTableModeStopped, "state of schedule table"));
                }
            }
            else
            {
                exps.Add(new CCodePrimitiveExpression(ScheduleTableModeStopped, "state of schedule table"));
            }

            // Every runtime block starts with next expiry point 0.
            exps.Add(0.ToCodeExpression("next expiry point"));

            return exps;
        }

        /// <summary><para>
        ///     Creates the expiry point control block item
        /// </para>
        /// <para>
        ///     Creates the expiry point control block item using the given expiry point. This defines
        ///     the the expiry point offset, maximum advance, maximum retard, number of events at the
        ///     expiry point, number of tasks activated, starting index into the global event
        ///     configurations table of this expiry point, starting index into the global event/task
        ///     configuration table, starting index into the global task configurations table.
        /// </para></summary>
        ///
        /// <param name="expiryPoint"><para>    The expiry point.</para></param>
        /// <param name="schedTbl"><para>       The sched table.</para></param>
        /// <param name="operatingSystem"><para>The operating system.</para></param>
        ///
        /// <returns><para>
        ///     The expiry point control block item, in core identifier.
        /// </para></returns>
        ///
        private static ICCodeExpression CreateExpiryPointControlBlockItem(IExpiryPoint expiryPoint, IScheduleTable schedTbl, IOperatingSystemView operatingSystem)
        {
            var exps = new CCodeExpressionCollection
            {
                Comment = expiryPoint.Name
            };

            exps.Add(expiryPoint.Offset.ToCodeExpression("Offset"));
            exps.Add(expiryPoint.MaximumAdvance.ToCodeExpression("max advance"));
            exps.Add(expiryPoint.MaximumRetard.ToCodeExpression("max retard"));

            // When there are no events, both pointers become 0 and not a lookup, so an
            // out-of-range IndexEvent is never used.
            if (expiryPoint.EventsToSet.Any())
            {
                exps.Add(new CCodeBinaryOperatorExpression("g_eventTbl".ToCodeExpression(), CCodeBinaryOperatorType.Lookup, expiryPoint.IndexEvent.ToCodeExpression())
                {
                    Comment = "Pointer to event table"
                });

                // Uses IndexEvent, not a separate index, so the event and event/task lists must
                // stay parallel.
                exps.Add(new CCodeBinaryOperatorExpression("g_taskEventTbl".ToCodeExpression(), CCodeBinaryOperatorType.Lookup, expiryPoint.IndexEvent.ToCodeExpression())
                {
                    Comment = "Pointer to event/task table"
                });
            }
            else
            {
                exps.Add(0.ToCodeExpression("Pointer to event table"));
                exps.Add(0.ToCodeExpression("Pointer to event/task table"));
            }


            // When no task is activated, a null pointer is written; the count of 0 below keeps the
            // runtime from reading it.
            if (expiryPoint.TasksToActivate.Any())
            {
                exps.Add(new CCodeBinaryOperatorExpression("g_taskTbl".ToCodeExpression(), CCodeBinaryOperatorType.Lookup, expiryPoint.IndexTask.ToCodeExpression())
                {
                    Comment = "Pointer to task table"
                });
            }
            else
            {
                exps.Add(0.ToCodeExpression("Pointer to task table"));
            }

            // The event count also bounds the event/task list, so both lists hold one entry per
            // event.
            exps.Add(expiryPoint.EventsToSet.Count().ToCodeExpression("Number of Events"));
            exps.Add(expiryPoint.TasksToActivate.Count().ToCodeExpression("Number of Tasks"));

            return exps;
        }
    }
}
