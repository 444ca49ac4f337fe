// The OSEK rules that validation checks: tasks, alarms, schedule tables, counters, application modes
// and events. A warning leaves validation passing; an error fails it.
using torneTec.Selvoro.Common.Libraries.BuilderTypes.CodeGeneration;
using Xunit;
using static OsCodeGenerator.Tests.Host;

namespace OsCodeGenerator.Tests
{
    public class ValidationRuleTests
    {
        /// <summary>
        /// The module view must be built before validation. This asserts that step and returns the
        /// validation result, so tests can expect failure.
        /// </summary>
        private static bool Validate(ICodeGenerator generator)
        {
            Assert.True(generator.CreateModuleView());
            return generator.Validate();
        }

        [Fact]
        public void Tasks_AnExtendedTaskTakesOneActivationOnlyAndTheOtherTaskRulesWarn()
        {
            // An extended task whose activation is raised from 1 to 2 is an error. Replace leaves
            // the text unchanged when Task emits no matching fragment.
            Assert.False(Validate(Generator("<OsEvent name='Ev' />" + Task("Waiter", 3, "<OsTaskEventRef>Ev</OsTaskEventRef>").Replace("<OsTaskActivation>1<", "<OsTaskActivation>2<"))));
            Assert.Contains("Error OsMultiActivationLimit", Messages());

            // Zero activations and a non-preemptive task with an internal resource only warn, so
            // validation still passes.
            Assert.True(Validate(Generator(
                "<OsResource name='Inner'><OsResourceProperty>INTERNAL</OsResourceProperty></OsResource>" +
                Task("Never", 3).Replace("<OsTaskActivation>1<", "<OsTaskActivation>0<") +
                Task("Cooperative", 2, "<OsTaskSchedule>NON</OsTaskSchedule><OsTaskResourceRef>Inner</OsTaskResourceRef>"))));
            Assert.Contains("Warning OsTaskZeroActivation", Messages());
            Assert.Contains("Warning NonPreemptiveTaskReferencesInternalResourceMessage", Messages());
        }

        [Fact]
        public void Alarms_TheEventMustBelongToTheTaskAndTheAlarmTimeFitTheCounter()
        {
            // The alarm sets event Other on Waiter, but Waiter references only Ev.
            var setEvent = "<ChoiceOsAlarmAction>OsAlarmSetEvent</ChoiceOsAlarmAction><OsAlarmSetEvent name='S'><OsAlarmSetEventRef>Other</OsAlarmSetEventRef>" +
                           "<OsAlarmSetEventTaskRef>Waiter</OsAlarmSetEventTaskRef></OsAlarmSetEvent>";
            Assert.False(Validate(Generator(
                "<OsEvent name='Ev' /><OsEvent name='Other' />" + Task("Waiter", 3, "<OsTaskEventRef>Ev</OsTaskEventRef>") + Alarm("Wake", setEvent))));
            Assert.Contains("Error OsAlarmEventNotValidInTask", Messages());

            Assert.False(Validate(Generator(Task("Task1", 1) + Alarm("Late", ActivateTask("Task1"), Autostart(1001, 10)))));
            Assert.Contains("Error OsAlarmTimeBiggerCounterMax", Messages());
            Assert.True(Validate(Generator(Task("Task1", 1) + Alarm("Last", ActivateTask("Task1"), Autostart(1000, 10)))));
        }

        [Fact]
        public void ScheduleTables_BreakingTheirRulesFailsValidation()
        {
            var implicitSync = "<OsScheduleTableSync name='Sync'><OsScheduleTblSyncStrategy>IMPLICIT</OsScheduleTblSyncStrategy></OsScheduleTableSync>";
            // Four tables each break one rule in a single run, and all four errors must appear
            // together: Short uses implicit sync at duration 100, Beyond has an offset of 1001,
            // WrongEvent sets Other on Waiter, and Empty has no expiry point.
            Assert.False(Validate(Generator(
                "<OsEvent name='Ev' /><OsEvent name='Other' />" + Task("Task1", 1) + Task("Waiter", 3, "<OsTaskEventRef>Ev</OsTaskEventRef>") +
                ScheduleTable("Short", 100, ExpiryPoint("P1", 0, "Task1"), implicitSync) +
                ScheduleTable("Beyond", 1001, ExpiryPoint("P2", 1001, "Task1")) +
                ScheduleTable("WrongEvent", 100, ExpiryPoint("P3", 0, "Task1", "Waiter", "Other")) +
                ScheduleTable("Empty", 100, string.Empty))));

            var messages = Messages();
            Assert.Contains("Error OsSchedTblSyncFail", messages);
            Assert.Contains("Error OsExpiryPointMaxAllValFail", messages);
            Assert.Contains("Error OsExpiryPointEventNotValidInTask", messages);
            Assert.Contains("Error OsSchedTblNoExpiryPoint", messages);

            // With duration 1001 instead of Short's 100, implicit sync passes, as does an expiry
            // point at offset 0.
            Assert.True(Validate(Generator(Task("Task1", 1) + ScheduleTable("Whole", 1001, ExpiryPoint("P1", 0, "Task1"), implicitSync))));
        }

        [Fact]
        public void Counters_AHardwareCounterOfAnotherResolutionIsIgnoredInTheGeneratedCode()
        {
            // The second counter is SystemTimer renamed Fast, with its 0.001 value changed to
            // 0.0001.
            var generator = Generator(string.Empty, counters: SystemTimer + SystemTimer.Replace("SystemTimer", "Fast").Replace("0.001", "0.0001"));

            var header = Generate(generator)["Os_Cfg.h"];

            Assert.Contains("Warning OsCounterHwIgnored", Messages());
            // Fast is still counted, giving two counters but only one hardware counter, and no id
            // is emitted for Fast.
            Assert.Contains("#define NUMBER_OF_COUNTERS 2", header);
            Assert.Contains("#define NUMBER_OF_HW_COUNTERS 1", header);
            Assert.DoesNotContain("Id of hardware counter Fast", header);
        }

        [Fact]
        public void ApplicationModesAndEvents_AModeNamedLikeTheDefaultAndAMaskBeyond32BitsFail()
        {
            // The alarm autostarts in OsDefaultAppMode, the mode that differs from the default
            // only in case.
            Assert.False(Validate(Generator(
                "<OsAppMode name='OSDEFAULTAPPMODE' /><OsAppMode name='OsDefaultAppMode' />" + Task("Task1", 1) +
                Alarm("Alarm1", ActivateTask("Task1"), Autostart(1, 10, "OsDefaultAppMode")))));
            Assert.Contains("Error ApplicationModeNameNotValidMessage", Messages());

            // 4294967296 is 2^32, one past the largest 32-bit mask, so it is rejected as needing
            // 64 bits.
            Assert.False(Validate(Generator("<OsEvent name='Wide'><OsEventMask>4294967296</OsEventMask></OsEvent>")));
            Assert.Contains("Error OsEventNo64BitSupport", Messages());
        }
    }
}
