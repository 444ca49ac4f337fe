// Faults in the module view, validation, code generation and topology that once gave wrong results.
using System;
using System.Linq;
using torneTec.Selvoro.Common.Libraries.BuilderTypes.Topology;
using Xunit;
using static OsCodeGenerator.Tests.Host;

namespace OsCodeGenerator.Tests
{
    public class RegressionTests
    {
        /// <summary>
        /// An event named Ev and a task Waiter that references it, which makes Waiter an extended
        /// task. It is shared by the event-setting expiry point case and the topology case.
        /// </summary>
        private static readonly string Waiter = "<OsEvent name='Ev' />" + Task("Waiter", 3, "<OsTaskEventRef>Ev</OsTaskEventRef>");

        [Fact]
        public void ApplicationMode_AutostartsTheAlarmsOfItsAlarmListAndTheTasksOfItsTaskList()
        {
            // The mode that carries the default name exactly and autostarts Task1 builds a module
            // view without complaint.
            Assert.True(Generator("<OsAppMode name='OSDEFAULTAPPMODE'><OsTaskRef>Task1</OsTaskRef></OsAppMode>" + Task("Task1", 1)).CreateModuleView());

            // A mode named like the default in other case must autostart nothing, its own alarm list included.
            var generator = Generator("<OsAppMode name='OSDEFAULTAPPMODE' /><OsAppMode name='OsDefaultAppMode'><OsAlarmRef>Alarm1</OsAlarmRef></OsAppMode>" +
                                      Task("Task1", 1) + Alarm("Alarm1", ActivateTask("Task1")));
            // The module view still builds with the mis-cased mode. Only validation rejects it,
            // with the name error asserted next.
            Assert.True(generator.CreateModuleView());
            Assert.False(generator.Validate());
            Assert.Contains("Error ApplicationModeNameNotValidMessage", Messages());
        }

        [Fact]
        public void ExpiryPoint_TakesItsMaximumRetardFromTheRetardField()
        {
            // The Replace nests an adjustable expiry point with advance 2 and retard 3 inside P1,
            // just before its closing tag.
            var header = Generate(Generator(Task("Task1", 1) + ScheduleTable("Table", 100, ExpiryPoint("P1", 0, "Task1").Replace(
                "</OsScheduleTableExpiryPoint>",
                "<OsScheduleTblAdjustableExpPoint name='Adj'><OsScheduleTableMaxAdvance>2</OsScheduleTableMaxAdvance><OsScheduleTableMaxRetard>3</OsScheduleTableMaxRetard></OsScheduleTblAdjustableExpPoint></OsScheduleTableExpiryPoint>"))))["Os_Cfg.h"];

            // The P1 block must list 2 and then 3. A retard that reused the advance would print 2
            // twice and fail here.
            Assert.Contains("2 /* max advance */,\n3 /* max retard */,", Block(header, "/* P1 */ {"));
        }

        [Fact]
        public void AlarmAutostart_ReportsANegativeAlarmOrCycleTimeInsteadOfFailingOnIt()
        {
            // Autostart(-1, 10) gives a negative alarm time. Building the module view must return
            // false instead of throwing.
            Assert.False(Generator(Task("Task1", 1) + Alarm("Alarm1", ActivateTask("Task1"), Autostart(-1, 10))).CreateModuleView());

            Assert.Contains("Error OsAlarmAlarmTimeSmallerZero", Messages());
            // No message may start with Fatal, so the negative time is reported as an ordinary
            // error.
            Assert.DoesNotContain(Messages(), message => message.StartsWith("Fatal", StringComparison.Ordinal));

            // The same check with a negative cycle time of -10 and a valid alarm time of 1.
            Assert.False(Generator(Task("Task1", 1) + Alarm("Alarm1", ActivateTask("Task1"), Autostart(1, -10))).CreateModuleView());
            Assert.Contains("Error OsAlarmCycleTimeSmallerZero", Messages());
            Assert.DoesNotContain(Messages(), message => message.StartsWith("Fatal", StringComparison.Ordinal));
        }

        [Fact]
        public void Task_ActivatedByARepeatingAutostartedScheduleTableIsMeasured()
        {
            var generator = Generator(Task("Task1", 1) + ScheduleTable("Table", 100, ExpiryPoint("P1", 0, "Task1")));

            // In the generated header, Task1 gets DAQ raster id 0.
            Assert.Contains("#define DAQ_RASTER_ID_Task1 0", Generate(generator)["Os_Cfg.h"]);
            var topology = new VpuTopology();
            Assert.True(generator.UpdateVpuTopology(topology));
            // The topology entry for Task1 pairs key 1 with value 0.1. Its key differs from the
            // header's raster id 0.
            Assert.Equal((1U, 0.1), (topology.MeasurementRasters["Task1"].Key, topology.MeasurementRasters["Task1"].Value));
        }

        [Fact]
        public void Validation_WarnsOfAnExpiryPointOnlyWhenItNeitherActivatesATaskNorSetsAnEvent()
        {
            // P1 activates no task (null) but sets Ev on Waiter. That alone avoids the warning, so
            // validation submits nothing.
            Assert.Empty(ValidationMessages(Waiter + ScheduleTable("Table", 100, ExpiryPoint("Set", 0, null, "Waiter", "Ev"))));
            // The Idle point has only its offset. Exactly this one warning is expected, with
            // nothing else.
            Assert.Equal(new[] { "Warning OsExpiryPointNoTaskEvent" }, ValidationMessages(Task("Task1", 1) + ScheduleTable("Table", 100, ExpiryPoint("Idle", 0))));
        }

        [Fact]
        public void FrameFile_DefinesTheScheduleTableArraysForASingleTable()
        {
            var source = Generate(Generator(Task("Task1", 1) + ScheduleTable("Table", 100, ExpiryPoint("P1", 0, "Task1"))))["Os_Frm.c"];

            // The trailing \n makes the guard match only as a whole line of the frame file.
            Assert.Contains("#if NUMBER_OF_SCHEDULE_TABLES > 0\n", source);
            Assert.Contains("g_SchedTblExec[NUMBER_OF_SCHEDULE_TABLES] = OS_SCHEDULE_TABLES_EXEC_CONTROL_BLOCK;", source);
        }

        [Fact]
        public void Topology_NumbersTheRastersWhenNoTaskIsMeasured()
        {
            // Waiter is neither activated by a schedule table nor by an alarm, yet rasters are
            // still numbered.
            var topology = Topology(Generator(Waiter));

            // IDLE_LOOP takes key 0, so the first task starts at 1.
            Assert.Equal(0U, topology.MeasurementRasters["IDLE_LOOP"].Key);
            Assert.Equal(1U, topology.MeasurementRasters["Waiter"].Key);
        }

        /// <summary>
        /// Gets the messages that validation submits under its root context.
        /// </summary>
        private static string[] ValidationMessages(string elements)
        {
            var generator = Generator(elements);
            Assert.True(generator.CreateModuleView());
            Assert.True(generator.Validate());
            // Skips everything up to and including the Info RootContextOsValidation marker, so
            // module-view messages are left out. Without that marker the result is empty.
            return Messages().SkipWhile(message => message != "Info RootContextOsValidation").Skip(1).ToArray();
        }
    }
}
