using System.Linq;
using torneTec.Common.CCodeDom;
using torneTec.Common.CCodeDom.CCodeMembers;
using torneTec.Selvoro.Common.Libraries.CodeGenerationBase.Utilities.CCodeDom;

namespace torneTec.Selvoro.Common.Plugins.OsCodeGenerator.OsCodeCompileUnits
{
    internal static class OsCodeCounterCompileUnit
    {
        private static readonly CCodeVariableReferenceExpression GlobalScheduleTablesArray = new CCodeVariableReferenceExpression("g_SchedTblExec");

        public static void CreateCounterControlBlock(CCodeExpressionCollection initExpression, IOperatingSystemView operatingSystem)
        {
            // With no counters nothing is added, so the collection stays empty.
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
            // This filter must match the one behind NUMBER_OF_HW_COUNTERS in
            // OsCodeDefineCompileUnit.CreateConstants, or the list length and the define disagree.
            foreach (var counter in operatingSystem.Counters.Where(ctr => !ctr.IsSoftwareCounter && !ctr.IsIgnoredHardwareCounter))
            {
                initExpression.Add(counter.ItemId.ToCodeExpression(OsConstants.CounterType, "Id of hardware counter " + counter.Name));
            }
        }

        /// <summary>
        /// Builds one counter's initializer: value and old simulation time start at zero, then the
        /// three limits, the per-alarm flags, the initialized flag and the schedule table pointer
        /// and count.
        /// </summary>
        private static ICCodeExpression CreateCounterControlBlockItem(ICounter counter, IOperatingSystemView operatingSystem)
        {
            var cExpr1 = new CCodeExpressionCollection();
            cExpr1.Comment = counter.Name;

            var cExpr2 = new CCodeExpressionCollection();
            cExpr2.Add(0.ToCodeExpression(OsConstants.TickType, "Counter value."));
            cExpr1.Add(cExpr2);

            cExpr2 = new CCodeExpressionCollection();
            cExpr2.Add(0.ToCodeExpression(OsConstants.TickType, "Old simulation time (per sub system)"));
            cExpr1.Add(cExpr2);

            cExpr1.Add(counter.MaximumValue.ToCodeExpression(OsConstants.TickType, "OSMAXALLOWEDVALUE_" + counter.Name));
            cExpr1.Add(counter.MinimumCycle.ToCodeExpression(OsConstants.TickType, "OSMINCYCLE_" + counter.Name));
            cExpr1.Add(counter.TicksPerBaseTime.ToCodeExpression(OsConstants.TickType, "OSTICKSPERBASE_" + counter.Name));

            // One flag is emitted per alarm of the whole operating system, not just this counter's
            // alarms, so every counter row has the same width. With 3 alarms and one connected,
            // the row holds OS_TRUE once and OS_FALSE twice.
            if (operatingSystem.Alarms.Any())
            {
                cExpr2 = new CCodeExpressionCollection();
                foreach (var alarm in operatingSystem.Alarms)
                {
                    if (counter.TriggeredAlarms.Contains(alarm))
                    {
                        cExpr2.Add("OS_TRUE".ToCodeExpression(string.Format("Alarm '{0}' connected to this counter.",
                            alarm.Name)));
                    }
                    else
                    {
                        cExpr2.Add("OS_FALSE".ToCodeExpression(string.Format("Alarm '{0}' not connected to this counter.",
                            alarm.Name)));
                    }
                }
                cExpr1.Add(cExpr2);
            }

            cExpr1.Add("OS_FALSE".ToCodeExpression("Is initialized?"));

            ICCodeExpression cExpr;
            // With connected tables the pointer is g_SchedTblExec plus the number of tables of the
            // counters before this one, e.g. g_SchedTblExec + 2; otherwise a zero pointer is
            // emitted and the following count is 0.
            if (counter.ConnectedScheduleTables.Any())
            {
                cExpr = new CCodeBinaryOperatorExpression(GlobalScheduleTablesArray,
                    CCodeBinaryOperatorType.Add, operatingSystem.Counters.TakeWhile(item => item != counter).Sum(item => item.ConnectedScheduleTables.Count()).ToCodeExpression());
                cExpr.Comment = "Pointer to connected schedule tables";
                cExpr1.Add(cExpr);
            }
            else
            {
                cExpr1.Add(
                    0.ToCodeExpression("Counter is not connected to any schedule table"));
            }
            cExpr1.Add(counter.ConnectedScheduleTables.Count().ToCodeExpression("Connected Schedule Tables"));
            return cExpr1;
        }
    }
}
