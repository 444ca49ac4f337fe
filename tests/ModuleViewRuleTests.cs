// The rules of the module view: system timer, stack sizes, application modes, event masks, resources
// and the checks that discard a view.
using Xunit;
using static OsCodeGenerator.Tests.Host;

namespace OsCodeGenerator.Tests
{
    /// <summary>
    /// Each test expects a view or generation to fail or succeed for one rule, and checks the
    /// message class that Messages() extracts.
    /// </summary>
    public class ModuleViewRuleTests
    {
        /// <summary>
        /// The alarm references the given counter, so that counter is the one the task's raster
        /// hangs on.
        /// </summary>
        private static string CyclicTask(string counter)
        {
            return Task("Task1", 1) + Alarm("Alarm1", ActivateTask("Task1"), Autostart(0, 10), counter);
        }

        /// <summary>
        /// All counters made here tick once per base with a maximum of 1000, so only name, type and
        /// tick time vary between tests.
        /// </summary>
        private static string Counter(string name, string type, string secondsPerTick = "0.001")
        {
            return "<OsCounter name='" + name + "'><OsCounterType>" + type + "</OsCounterType><OsSecondsPerTick>" + secondsPerTick +
                   "</OsSecondsPerTick><OsCounterTicksPerBase>1</OsCounterTicksPerBase><OsCounterMaxAllowedValue>1000</OsCounterMaxAllowedValue></OsCounter>";
        }

        [Fact]
        public void SystemTimer_IsTheCounterOfThatNameElseTheFirstHardwareCounter()
        {
            // The counter named SystemTimer wins over the hardware counter declared before it,
            // even though Fast ticks faster: 0.001 rather than 0.0005.
            Assert.Equal(0.001, Topology(Generator(CyclicTask("SystemTimer"), counters: Counter("Fast", "HARDWARE", "0.0005") + Counter("SystemTimer", "HARDWARE"))).OperatingSystemHardwareTickTime);
            // Without a counter of that name, the software counter Soft is skipped and the first
            // hardware counter Slow gives 0.005.
            Assert.Equal(0.005, Topology(Generator(CyclicTask("Slow"), counters: Counter("Soft", "SOFTWARE") + Counter("Slow", "HARDWARE", "0.005"))).OperatingSystemHardwareTickTime);

            // A counter named SystemTimer that is software fails the view even though the hardware
            // counter Slow exists.
            Assert.False(Generator(string.Empty, counters: Counter("SystemTimer", "SOFTWARE") + Counter("Slow", "HARDWARE")).CreateModuleView());
            Assert.Contains("Error OsCounterNoSystemTimer", Messages());
            Assert.False(Generator(string.Empty, counters: Counter("Soft", "SOFTWARE")).CreateModuleView());
            Assert.Contains("Error OsCounterNoHW", Messages());
            // A hardware SystemTimer with 0 seconds per tick is rejected.
            Assert.False(Generator(string.Empty, counters: Counter("SystemTimer", "HARDWARE", "0")).CreateModuleView());
            Assert.Contains("Error OsCounterWrongSecondsPerTick", Messages());
        }

        [Fact]
        public void CreateModuleView_DiscardsAViewWhoseItemsBreakTheirRules()
        {
            Assert.False(Generator(Task("Task1", 1).Replace(">128<", ">-4<")).CreateModuleView());
            Assert.Contains("Error OsTaskStackSizeMustNotBeNegativeMessage", Messages());

            // A callback name that starts with a digit is rejected.
            Assert.False(Generator(Task("Task1", 1) + Alarm("Alarm1", "<ChoiceOsAlarmAction>OsAlarmCallback</ChoiceOsAlarmAction><OsAlarmCallback name='C'><OsAlarmCallbackName>2nd</OsAlarmCallbackName></OsAlarmCallback>")).CreateModuleView());
            Assert.Contains("Error OsInvalidCallbackFunction", Messages());

            // Two expiry points of one table may not share the offset 5.
            Assert.False(Generator(Task("Task1", 1) + ScheduleTable("Table", 100, ExpiryPoint("A", 5, "Task1") + ExpiryPoint("B", 5, "Task1"))).CreateModuleView());
            Assert.Contains("Error OsScheduleTableExpiryPointOffsetNotUniqueMessage", Messages());

            // A duration of 1002 on SystemTimer, whose maximum allowed value is 1000, is rejected.
            Assert.False(Generator(Task("Task1", 1) + ScheduleTable("Table", 1002, ExpiryPoint("A", 5, "Task1"))).CreateModuleView());
            Assert.Contains("Error OsSchedTblWrongDuration", Messages());

            // A linked resource whose target does not exist makes the view fail. No message is
            // checked here.
            Assert.False(Generator("<OsResource name='Linked'><OsResourceProperty>LINKED</OsResourceProperty><OsResourceLinkedResourceRef>Gone</OsResourceLinkedResourceRef></OsResource>").CreateModuleView());
        }

        [Fact]
        public void CreateModuleView_ReportsAConfigurationWithoutTheModuleAsFatal()
        {
            var generator = Generator(string.Empty);
            // Pointing the definition reference elsewhere means the configuration holds no module
            // of that definition.
            generator.Properties.ModuleConfigurationDefinitionReference = "/Other/Os";

            Assert.False(generator.CreateModuleView());
            // Validate fails as well after the failed view.
            Assert.False(generator.Validate());
            Assert.Contains("Fatal UnhandledExceptionMessage", Messages());
        }

        [Fact]
        public void ApplicationModes_TheDefaultModeTakesIdZeroAndTheFirstModeStandsInForAMissingOne()
        {
            // OSDEFAULTAPPMODE takes id 0 though declared second. The other modes take 1 and 2 in
            // declaration order.
            var header = Generate(Generator("<OsAppMode name='Run' /><OsAppMode name='OSDEFAULTAPPMODE' /><OsAppMode name='Service' />"))["Os_Cfg.h"];
            Assert.Contains("#define OS_APPMODE_RUN (AppModeType)1", header);
            Assert.Contains("#define OSDEFAULTAPPMODE (AppModeType)0", header);
            Assert.Contains("#define OS_APPMODE_SERVICE (AppModeType)2", header);

            // Generator adds no default mode here because modes are listed. The first mode, Run,
            // takes id 0, OSDEFAULTAPPMODE is defined with the same id, and an Info message is
            // logged.
            header = Generate(Generator("<OsAppMode name='Run' /><OsAppMode name='Service' />"))["Os_Cfg.h"];
            Assert.Contains("Info DefaultApplicationModeSelected", Messages());
            Assert.Contains("#define OS_APPMODE_RUN (AppModeType)0", header);
            Assert.Contains("#define OSDEFAULTAPPMODE (AppModeType)0", header);
        }

        [Fact]
        public void EventMasks_AnUnsetMaskTakesTheFirstBitThatTheTasksOtherEventsLeaveFree()
        {
            // Waiter's E1 and E4 hold bits 1 and 4, so the first free bit for Auto is 2. Masks are
            // free per task, so Pair's A1 may reuse 2.
            var header = Generate(Generator(
                "<OsEvent name='E1'><OsEventMask>1</OsEventMask></OsEvent><OsEvent name='E4'><OsEventMask>4</OsEventMask></OsEvent><OsEvent name='Auto' />" +
                Task("Waiter", 3, "<OsTaskEventRef>E1</OsTaskEventRef><OsTaskEventRef>E4</OsTaskEventRef><OsTaskEventRef>Auto</OsTaskEventRef>") +
                "<OsEvent name='A1' /><OsEvent name='A2' />" + Task("Pair", 4, "<OsTaskEventRef>A1</OsTaskEventRef><OsTaskEventRef>A2</OsTaskEventRef>")))["Os_Cfg.h"];

            Assert.Contains("#define E4 (EventMaskType)4", header);
            Assert.Contains("#define Auto (EventMaskType)2", header);
            // For Pair, whose events both lack masks, the expected values are A1 = 2 and A2 = 1,
            // not bits in declaration order.
            Assert.Contains("#define A1 (EventMaskType)2", header);
            Assert.Contains("#define A2 (EventMaskType)1", header);
        }

        [Fact]
        public void Resources_TakeTheHighestAccessingTaskAsCeilingAndTheSchedulerIdZero()
        {
            // ResA is used by Low (priority 2) and High (priority 9), ResB only by Low, and ResC
            // by no task. OsUseResScheduler adds RES_SCHEDULER.
            var header = Generate(Generator(
                "<OsOS><OsUseResScheduler>true</OsUseResScheduler></OsOS>" +
                "<OsResource name='ResA' /><OsResource name='ResB' /><OsResource name='ResC' />" +
                Task("Low", 2, "<OsTaskResourceRef>ResA</OsTaskResourceRef><OsTaskResourceRef>ResB</OsTaskResourceRef>") +
                Task("High", 9, "<OsTaskResourceRef>ResA</OsTaskResourceRef>")))["Os_Cfg.h"];

            // The ceiling is the priority macro of the highest-priority task using the resource,
            // so High rather than Low.
            Assert.StartsWith("High_PRIO /* Resource priority. (Resource is occupied by task High) */", Block(header, "Definition for resource ResA */ {"));
            Assert.StartsWith("Low_PRIO", Block(header, "Definition for resource ResB */ {"));
            // A resource that no task uses gets ceiling 0.
            Assert.StartsWith("(PrioType)0", Block(header, "Definition for resource ResC */ {"));
            // RES_SCHEDULER's ceiling is the maximum task priority, and it holds resource id 0, so
            // configured resources start at 1.
            Assert.StartsWith("OS_TASKPRIORITY_MAX", Block(header, "Definition for resource RES_SCHEDULER */ {"));
            Assert.Contains("#define ResA (ResourceType)1", header);
            Assert.Contains("#define RES_SCHEDULER (ResourceType)0", header);
        }
    }
}
