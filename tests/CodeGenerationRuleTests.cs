// What the generated files hold for alarms, autostarts, base rates, schedule tables and hooks.
using Xunit;
using static OsCodeGenerator.Tests.Host;

namespace OsCodeGenerator.Tests
{
    /// <summary>
    /// Each test builds a configuration from the Host helpers, generates both files and compares
    /// the lines inside the braces that a marker opens, so any change to the generated comment
    /// text, spacing or order of entries breaks these string asserts.
    /// </summary>
    public class CodeGenerationRuleTests
    {
        /// <summary>
        /// Covers each of the four alarm actions once and checks that autostarts land in the
        /// start-up branch of their application mode.
        /// </summary>
        [Fact]
        public void Alarms_EachActionFillsItsControlBlockAndAutostartsInItsModes()
        {
            // Two modes, a software counter Ticks, event Ev with mask 8 and the extended task
            // Waiter. Activate autostarts absolutely in both modes, and its second autostart is
            // renamed from S to S2 so the two autostart containers under one alarm do not share a
            // name. Wake autostarts only in the default mode, Count only in Service, and Call
            // never autostarts.
            var files = Generate(Generator(
                "<OsAppMode name='OSDEFAULTAPPMODE' /><OsAppMode name='Service' />" +
                "<OsCounter name='Ticks'><OsCounterType>SOFTWARE</OsCounterType><OsCounterMaxAllowedValue>100</OsCounterMaxAllowedValue></OsCounter>" +
                "<OsEvent name='Ev'><OsEventMask>8</OsEventMask></OsEvent>" + Task("Task1", 1) + Task("Waiter", 3, "<OsTaskEventRef>Ev</OsTaskEventRef>") +
                Alarm("Activate", ActivateTask("Task1"), Autostart(10, 20, type: "ABSOLUTE") + Autostart(10, 20, "Service", "ABSOLUTE").Replace("'S'", "'S2'")) +
                Alarm("Wake", "<ChoiceOsAlarmAction>OsAlarmSetEvent</ChoiceOsAlarmAction><OsAlarmSetEvent name='S'><OsAlarmSetEventRef>Ev</OsAlarmSetEventRef><OsAlarmSetEventTaskRef>Waiter</OsAlarmSetEventTaskRef></OsAlarmSetEvent>", Autostart(5, 0)) +
                Alarm("Call", "<ChoiceOsAlarmAction>OsAlarmCallback</ChoiceOsAlarmAction><OsAlarmCallback name='C'><OsAlarmCallbackName>OnCall</OsAlarmCallbackName></OsAlarmCallback>") +
                Alarm("Count", "<ChoiceOsAlarmAction>OsAlarmIncrementCounter</ChoiceOsAlarmAction><OsAlarmIncrementCounter name='I'><OsAlarmIncrementCounterRef>Ticks</OsAlarmIncrementCounterRef></OsAlarmIncrementCounter>", Autostart(1, 1, "Service"))));

            var header = files["Os_Cfg.h"];
            Assert.Contains("(TaskType)Task1 /* ID of task '1' activated by this alarm. */", Block(header, "/* Activate */ {"));
            // 20 is the cycle of Autostart(10, 20).
            Assert.Contains("(TickType)20 /* Alarm cycle time in counter ticks. */", Block(header, "/* Activate */ {"));
            // The set-event action carries the mask of the referenced event (8 from OsEventMask),
            // not the event's id.
            Assert.Contains("(EventMaskType)8 /* Mask for event 'Ev'. */", Block(header, "/* Wake */ {"));
            Assert.Contains("OnCall /* Callback function. */", Block(header, "/* Call */ {"));
            Assert.Contains("OS_ALARMACTION_INCREMENTCOUNTER /* Alarm action. */", Block(header, "/* Count */ {"));
            Assert.Contains("Ticks /* Counter which should increment */", Block(header, "/* Count */ {"));
            // The callback named in OsAlarmCallbackName also gets a prototype in the header.
            Assert.Contains("void OnCall(void);", header);

            // Assert.Equal checks the whole branch, so alarm order and the absence of Call and
            // Count matter here. ABSOLUTE becomes SetAbsAlarm and the default RELATIVE becomes
            // SetRelAlarm, with alarm time then cycle: Wake's Autostart(5, 0) gives
            // SetRelAlarm(Wake, 5, 0).
            var source = files["Os_Frm.c"];
            Assert.Equal("/* Set Alarm Activate automatically in application mode OSDEFAULTAPPMODE */\nSetAbsAlarm(Activate, 10, 20);\n/* Set Alarm Wake automatically in application mode OSDEFAULTAPPMODE */\nSetRelAlarm(Wake, 5, 0);",
                Block(source, "if (OSDEFAULTAPPMODE == appMode)\n    {"));
            // A mode other than the default is tested by its generated macro name (Service becomes
            // OS_APPMODE_SERVICE), while the default mode keeps the name OSDEFAULTAPPMODE.
            Assert.Equal("/* Set Alarm Activate automatically in application mode Service */\nSetAbsAlarm(Activate, 10, 20);\n/* Set Alarm Count automatically in application mode Service */\nSetRelAlarm(Count, 1, 1);",
                Block(source, "if (OS_APPMODE_SERVICE == appMode)\n    {"));
        }

        /// <summary>
        /// The base rate task of a mode is the task triggered by its smallest nonzero cycle. A mode
        /// with no cyclic trigger falls back to IDLE_LOOP.
        /// </summary>
        [Fact]
        public void BaseRateTasks_AreTheTasksOfTheFastestCyclicAlarmsOrTablesOrTheIdleLoop()
        {
            // In the default mode, cycles 10 (Slow), 5 (Fast) and 0 (Once) leave Fast. Quiet has
            // only OnceAlarm, whose cycle 0 is not cyclic. The Replace moves only the table's
            // autostart into Tabled, where its expiry point activates Slow.
            var header = Generate(Generator(
                "<OsAppMode name='OSDEFAULTAPPMODE' /><OsAppMode name='Quiet' /><OsAppMode name='Tabled' />" + Task("Slow", 1) + Task("Fast", 2) + Task("Once", 3) +
                Alarm("SlowAlarm", ActivateTask("Slow"), Autostart(0, 10)) + Alarm("FastAlarm", ActivateTask("Fast"), Autostart(0, 5)) +
                Alarm("OnceAlarm", ActivateTask("Once"), Autostart(0, 0) + Autostart(0, 0, "Quiet").Replace("'S'", "'S2'")) +
                ScheduleTable("Table", 20, ExpiryPoint("P1", 0, "Slow")).Replace(">OSDEFAULTAPPMODE<", ">Tabled<")))["Os_Cfg.h"];

            // The single define names Fast, the same task that the default mode's entry shows.
            Assert.Contains("#define BASIC_RATE_TASK Fast", header);
            Assert.Contains("Fast /* Task with smallest triggering rate in application mode OSDEFAULTAPPMODE */", header);
            Assert.Contains("IDLE_LOOP /* Task with smallest triggering rate in application mode Quiet */", header);
            Assert.Contains("Slow /* Task with smallest triggering rate in application mode Tabled */", header);
        }

        /// <summary>
        /// Expiry points, task activations and event settings are each numbered in one table shared
        /// by all schedule tables, and each table or expiry point points into these shared tables.
        /// </summary>
        [Fact]
        public void ScheduleTables_IndexTheSharedExpiryPointAndTaskTablesAndStartInTheirMode()
        {
            // Numbering traced: P1 = 0, P2 = 1, P3 = 2 in the expiry point table, and T1, T2, T3 =
            // 0, 1, 2 in the task table. Only P2 sets an event, so it holds event entry 0.
            var files = Generate(Generator(
                "<OsEvent name='Ev' />" + Task("T1", 1) + Task("T2", 2) + Task("T3", 3) + Task("Waiter", 4, "<OsTaskEventRef>Ev</OsTaskEventRef>") +
                ScheduleTable("First", 100, ExpiryPoint("P1", 0, "T1") + ExpiryPoint("P2", 50, "T2", "Waiter", "Ev")) +
                ScheduleTable("Second", 10, ExpiryPoint("P3", 0, "T3"))));

            var header = files["Os_Cfg.h"];
            // Second's only point, P3, follows First's two points, so Second starts at index 2.
            Assert.StartsWith("&g_ExpPnts[2] /* pointer to expiry point table */", Block(header, "/* Second */ {"));
            Assert.Contains("&g_taskTbl[2] /* Pointer to task table */", Block(header, "/* P3 */ {"));
            Assert.Contains("&g_eventTbl[0] /* Pointer to event table */", Block(header, "/* P2 */ {"));
            // One entry per task activation, in expiry point order. The event setting of P2 adds
            // no entry here.
            Assert.Equal("&g_TaskCb[T1] /*  Task Expiry Point 0 */,\n&g_TaskCb[T2] /*  Task Expiry Point 1 */,\n&g_TaskCb[T3] /*  Task Expiry Point 2 */",
                Block(header, "#define OS_EXPIRY_POINTS_TASKS \\\n{"));
            Assert.Contains("#define NUMBER_OF_EXPIRY_POINTS 3", header);
            // The ABSOLUTE autostart from the ScheduleTable helper starts the table with
            // StartScheduleTableAbs in its mode's branch.
            Assert.Contains("StartScheduleTableAbs(Second, 0.0f);", Block(files["Os_Frm.c"], "if (OSDEFAULTAPPMODE == appMode)\n    {"));

            // The blocks are grouped by counter, and a table's expiry points are emitted by offset.
            var sync = "<OsScheduleTableSync name='Sync'><OsScheduleTblSyncStrategy>EXPLICIT</OsScheduleTblSyncStrategy><OsScheduleTblExplicitPrecision>2</OsScheduleTblExplicitPrecision></OsScheduleTableSync>";
            // Counters are replaced wholly, so SystemTimer must be passed again next to Ticks. The
            // first Replace moves OnTicks from SystemTimer to Ticks. The second sync container is
            // renamed to None and given strategy NONE but keeps precision 2. P50 is declared
            // before P0.
            header = Generate(Generator(Task("T1", 1) + Task("T2", 2) +
                ScheduleTable("OnTicks", 100, ExpiryPoint("P50", 50, "T1") + ExpiryPoint("P0", 0, "T2"), sync + sync.Replace("'Sync'", "'None'").Replace("EXPLICIT<", "NONE<")).Replace(">SystemTimer<", ">Ticks<") +
                ScheduleTable("OnTimer", 10, ExpiryPoint("Q0", 0, "T1")),
                counters: SystemTimer + "<OsCounter name='Ticks'><OsCounterType>SOFTWARE</OsCounterType><OsCounterMaxAllowedValue>1000</OsCounterMaxAllowedValue></OsCounter>"))["Os_Cfg.h"];
            // OnTimer, declared second, still takes expiry point index 2 after OnTicks' two
            // points. It sits on counter id 0 and has no sync container, so it gets precision 0
            // and NONE_SYNCHRONISATION.
            Assert.Equal("&g_ExpPnts[2] /* pointer to expiry point table */,\n0 /* ID of counter 'SystemTimer' which drives this schedule table  */,\nOSDEFAULTAPPMODE /* application mode */,\n" +
                         "(TickType)10 /* duration of schedule table */,\n1 /* number of expiry points */,\n0 /* schedule table explicit precision */,\n" +
                         "OS_TRUE /* schedule table is repeating */,\nNONE_SYNCHRONISATION /* schedule table synchronisation */", Block(header, "/* OnTimer */ {"));
            // OnTicks shows the EXPLICIT container's strategy and its precision of 2.
            Assert.EndsWith("2 /* schedule table explicit precision */,\nOS_TRUE /* schedule table is repeating */,\nEXPLICIT_SYNCHRONISATION /* schedule table synchronisation */", Block(header, "/* OnTicks */ {"));
            Assert.StartsWith("&g_ExpPnts[0] /* pointer to expiry point table */", Block(header, "/* OnTicks */ {"));
            var exec = Block(header, "#define OS_SCHEDULE_TABLES_EXEC_CONTROL_BLOCK \\\n{");
            // In the execution block, table 0 comes before table 1.
            Assert.True(exec.IndexOf("&g_SchedTbl[0]") < exec.IndexOf("&g_SchedTbl[1]"));
            // Ticks' connected tables begin at offset 1 in the execution array, behind the one
            // table on SystemTimer. Expiry point indices follow declaration order, but table order
            // follows the counter.
            Assert.Contains("g_SchedTblExec + 1 /* Pointer to connected schedule tables */", Block(header, "/* Ticks */ {"));
        }

        /// <summary>
        /// Each hook set to true gets a define, and a hook left unset gets none.
        /// </summary>
        [Fact]
        public void Hooks_EachEnabledHookGetsItsDefine()
        {
            // The hooks come in a second OsOS element next to the one that Generator always writes
            // with an empty OsHooks.
            var header = Generate(Generator("<OsOS><OsHooks><OsErrorHook>true</OsErrorHook><OsPreTaskHook>true</OsPreTaskHook></OsHooks></OsOS>"))["Os_Cfg.h"];
            Assert.Contains("#define ERROR_HOOK_ENABLED", header);
            Assert.Contains("#define PRETASK_HOOK_ENABLED", header);
            Assert.DoesNotContain("#define STARTUP_HOOK_ENABLED", header);

            // With no further elements, only Generator's empty OsHooks is present, and the header
            // states that no hooks are defined.
            Assert.Contains("/* No Hooks defined for this operating system. */", Generate(Generator(string.Empty))["Os_Cfg.h"]);
        }
    }
}
