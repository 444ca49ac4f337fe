/*
 * Builds the C initializer data for the OS counters: one nested control block per counter, and a
 * list of hardware counter IDs. Each block has a fixed field order: counter value and old
 * simulation time (both 0), the maximum value, minimum cycle and ticks per base, an optional row
 * of alarm-connection flags, an initialized flag, and a schedule-table pointer with its count. The
 * pointer offset comes from the schedule tables of the counters listed earlier. So the order of
 * operatingSystem.Counters must match the order in which the tables are laid out in the
 * g_SchedTblExec array.
 */
using System.Linq;
using torneTec.Common.CCodeDom;
using torneTec.Common.CCodeDom.CCodeMembers;
using torneTec.Selvoro.Common.Libraries.CodeGenerationBase.Utilities.CCodeDom;

namespace torneTec.Selvoro.Common.Plugins.OsCodeGenerator.OsCodeCompileUnits
{
    internal static class OsCodeCounterCompileUnit
    {
        /// <summary>
        /// Shared reference to the schedule-table array; each connected counter's pointer is built
        /// by adding an offset to it.
        /// </summary>
        private static readonly CCodeVariableReferenceExpression GlobalScheduleTablesArray = new CCodeVariableReferenceExpression("g_SchedTblExec");

        public static void CreateCounterControlBlock(CCodeExpressionCollection initExpression, IOperatingSystemView operatingSystem)
        {
            if (operatingSystem.Counters.Any())
            {
                foreach (var counter in operatingSystem.Counters)
                {
                    initExpression.Add(CreateCounterControlBlockItem(counter, operatingSystem));
                }
            }
        }

        public static void CreateHardwareCounterList(CCodeExpressionCollection initExpression, IOperatingSystemView operatingSystem)
        {
            // This filter is the same one used for NUMBER_OF_HW_COUNTERS, so the list length and
            // that define always agree.
            foreach (var counter in operatingSystem.Counters.Where(ctr => !ctr.IsSoftwareCounter && !ctr.IsIgnoredHardwareCounter))
            {
                initExpression.Add(counter.ItemId.ToCodeExpression(OsConstants.CounterType, "Id of hardware counter " + counter.Name));
            }
        }

        private static ICCodeExpression CreateCounterControlBlockItem(ICounter counter, IOperatingSystemView operatingSystem)
        {
            var counterItem = new CCodeExpressionCollection();
            counterItem.Comment = counter.Name;

            // The first two fields are each wrapped in a nested collection of their own, unlike
            // the three limit fields that are added directly after them.
            var fieldGroup = new CCodeExpressionCollection();
            fieldGroup.Add(0.ToCodeExpression(OsConstants.TickType, "Counter value."));
            counterItem.Add(fieldGroup);

            fieldGroup = new CCodeExpressionCollection();
            fieldGroup.Add(0.ToCodeExpression(OsConstants.TickType, "Old simulation time (per sub system)"));
            counterItem.Add(fieldGroup);

            counterItem.Add(counter.MaximumValue.ToCodeExpression(OsConstants.TickType, "OSMAXALLOWEDVALUE_" + counter.Name));
            counterItem.Add(counter.MinimumCycle.ToCodeExpression(OsConstants.TickType, "OSMINCYCLE_" + counter.Name));
            counterItem.Add(counter.TicksPerBaseTime.ToCodeExpression(OsConstants.TickType, "OSTICKSPERBASE_" + counter.Name));

            // Each counter gets one flag per alarm, in the OS alarm order. For alarms A, B, C
            // where only B is triggered by this counter, the flags are OS_FALSE, OS_TRUE,
            // OS_FALSE. The row length equals NUMBER_OF_ALARMS_FOR_CTRCB; with no alarms at all
            // the row is left out entirely.
            if (operatingSystem.Alarms.Any())
            {
                fieldGroup = new CCodeExpressionCollection();
                foreach (var alarm in operatingSystem.Alarms)
                {
                    if (counter.TriggeredAlarms.Contains(alarm))
                    {
                        fieldGroup.Add("OS_TRUE".ToCodeExpression(string.Format("Alarm '{0}' connected to this counter.",
                            alarm.Name)));
                    }
                    else
                    {
                        fieldGroup.Add("OS_FALSE".ToCodeExpression(string.Format("Alarm '{0}' not connected to this counter.",
                            alarm.Name)));
                    }
                }
                counterItem.Add(fieldGroup);
            }

            // Every generated block starts out as not initialized.
            counterItem.Add("OS_FALSE".ToCodeExpression("Is initialized?"));

            ICCodeExpression scheduleTablePointer;
            // With connected tables the pointer is g_SchedTblExec plus the number of tables of the
            // counters before this one, e.g. g_SchedTblExec + 2; otherwise a zero pointer is
            // emitted and the following count is 0.
            if (counter.ConnectedScheduleTables.Any())
            {
                // TakeWhile stops at the first counter equal to this one and sums the table counts
                // of the counters before it. For the first counter the prefix is empty, so Sum
                // gives 0 and the pointer is g_SchedTblExec + 0.
                scheduleTablePointer = new CCodeBinaryOperatorExpression(GlobalScheduleTablesArray,
                    CCodeBinaryOperatorType.Add, operatingSystem.Counters.TakeWhile(item => item != counter).Sum(item => item.ConnectedScheduleTables.Count()).ToCodeExpression());
                scheduleTablePointer.Comment = "Pointer to connected schedule tables";
                counterItem.Add(scheduleTablePointer);
            }
            else
            {
                counterItem.Add(
                    0.ToCodeExpression("Counter is not connected to any schedule table"));
            }
            counterItem.Add(counter.ConnectedScheduleTables.Count().ToCodeExpression("Connected Schedule Tables"));
            return counterItem;
        }
    }
}
