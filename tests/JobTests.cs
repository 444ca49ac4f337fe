// One test a job of the plug-in, driven as the host drives it.
using System.Linq;
using torneTec.Selvoro.Common.Libraries.BuilderTypes.IO;
using torneTec.Selvoro.Common.Libraries.CodeGenerationBase.VariableDescription;
using Xunit;
using static OsCodeGenerator.Tests.Host;

namespace OsCodeGenerator.Tests
{
    /// <summary>
    /// Each test creates its own generator through Host, so the shared message log is cleared at
    /// its start.
    /// </summary>
    public class JobTests
    {
        /// <summary>
        /// Task10ms has priority 10 and is activated every 10 ticks after 10 ticks. Task100ms has
        /// priority 5 and is activated every 100 ticks from 0. On the 1 ms SystemTimer these give
        /// the 0.01 s and 0.1 s rasters of the topology test.
        /// </summary>
        private static readonly string TwoTasks =
            Task("Task10ms", 10) + Task("Task100ms", 5) +
            Alarm("Alarm10ms", ActivateTask("Task10ms"), Autostart(10, 10)) + Alarm("Alarm100ms", ActivateTask("Task100ms"), Autostart(0, 100));

        [Fact]
        public void CreateModuleView_BuildsTheViewOfAValidConfigurationAndDiscardsOneWithAnUnresolvedReference()
        {
            Assert.True(Generator(TwoTasks).CreateModuleView());

            // A second view of the same configuration finds the idle task and scheduler resource of the first.
            var generator = Generator("<OsOS><OsUseResScheduler>true</OsUseResScheduler></OsOS>" + TwoTasks);
            // Building the view twice on one generator must succeed both times.
            Assert.True(generator.CreateModuleView());
            Assert.True(generator.CreateModuleView());

            // Ev resolves but NoSuchEvent does not, and one unresolved event ref is enough to make
            // view creation fail.
            Assert.False(Generator("<OsEvent name='Ev' />" + Task("Task10ms", 10, "<OsTaskEventRef>Ev</OsTaskEventRef><OsTaskEventRef>NoSuchEvent</OsTaskEventRef>")).CreateModuleView());
            Assert.Contains("Error OsTaskEventNotValid", Messages());
        }

        [Fact]
        public void Validate_PassesAValidConfigurationAndFailsAnExtendedTaskUnderStandardStatus()
        {
            var generator = Generator(TwoTasks);
            Assert.True(generator.CreateModuleView());
            Assert.True(generator.Validate());

            // The view builds, but Validate rejects a task that waits on an event under STANDARD
            // status.
            generator = Generator("<OsEvent name='Ev' />" + Task("Waiter", 3, "<OsTaskEventRef>Ev</OsTaskEventRef>"), status: "STANDARD");
            Assert.True(generator.CreateModuleView());
            Assert.False(generator.Validate());
            Assert.Contains("Error OsTaskNotExtended", Messages());
        }

        [Fact]
        public void StartCodeGeneration_WritesTheTasksIntoBothFilesAndFailsWithoutATargetPlatform()
        {
            var files = Generate(Generator(TwoTasks));

            // Assert.Equal compares the key sequence, so Os_Frm.c must be written before Os_Cfg.h.
            Assert.Equal(new[] { "Os_Frm.c", "Os_Cfg.h" }, files.Keys);
            var header = files["Os_Cfg.h"];
            Assert.Contains("#define OS_PLATFORM_X86", header);
            // Task ids follow declaration order starting at 1, not at 0. The topology test gives
            // raster 0 to IDLE_LOOP.
            Assert.Contains("#define Task10ms (TaskType)1", header);
            Assert.Contains("#define Task100ms (TaskType)2", header);
            Assert.Contains("#define Task10ms_PRIO (PrioType)10", header);
            Assert.Contains("#define Task100ms_PRIO (PrioType)5", header);
            Assert.Contains("#define OS_TASK_CONTROL_BLOCK_WITH_STACKS \\", header);
            Assert.Contains("Tsk_Task100ms /* Task function. */", header);
            Assert.Contains("Os_TaskControlBlockType g_TaskCb[NUMBER_OF_TASKS] = OS_TASK_CONTROL_BLOCK;", files["Os_Frm.c"]);
            // The stack array length is the configured OsTaskStackSize of 128.
            Assert.Contains("BaseType stack_Task10ms[128];", files["Os_Frm.c"]);

            // A blank platform passes both view creation and Validate, and fails only in
            // generation.
            var generator = Generator(TwoTasks, platform: " ");
            Assert.True(generator.CreateModuleView());
            Assert.True(generator.Validate());
            var failed = new CodeFileCollection();
            Assert.False(generator.StartCodeGeneration(failed));
            // The failed run must leave no header in the collection.
            Assert.DoesNotContain("Os_Cfg.h", failed.Keys);
            // Only the last two messages are compared, in logged order.
            Assert.Equal(new[] { "Error InvalidPlatformSpecification", "Error CodeGenerationError" }, Messages().Skip(Messages().Length - 2));
        }

        [Fact]
        public void GetAccessibleVariables_ListsEveryTaskButTheIdleLoopAtItsIndex()
        {
            var generator = Generator(TwoTasks);
            Assert.True(generator.CreateModuleView());
            // The generator renames the group it is given, so the root name passed in does not
            // matter.
            var variables = new VariableDescriptorGroup(null, "Root");

            generator.GetAccessibleVariables(variables);

            Assert.Equal("OperatingSystem", variables.ReadableName);
            // One sub-group per configured task in declaration order, with none for IDLE_LOOP.
            Assert.Equal(new[] { "Task10ms", "Task100ms" }, variables.Groups.Select(group => group.ReadableName));
            var priority = variables.Groups.Last().Descriptors.First();
            // Task100ms has id 2. OffsetInBytes counts a UInt8 item as 1 byte and any other as 4,
            // so 2 bytes and, below, 8 bytes are index 2 at one and at four bytes per element.
            Assert.Equal(("Task100ms_priority", "g_TaskPriorities", 2L), (priority.Name, priority.Symbol, priority.OffsetInBytes));
            var callCount = variables.Groups.Last().Descriptors.ElementAt(1);
            Assert.Equal(("g_NumberOfTaskInvocations", 8L), (callCount.Symbol, callCount.OffsetInBytes));
        }

        [Fact]
        public void UpdateVpuTopology_TakesTheSystemTimerResolutionAndGivesEveryTaskARaster()
        {
            // Background has no alarm, so nothing triggers it cyclically.
            var topology = Topology(Generator(TwoTasks + Task("Background", 1)));

            Assert.Equal(0.001, topology.OperatingSystemHardwareTickTime);
            // Three tasks plus IDLE_LOOP give four rasters.
            Assert.Equal(4, topology.MeasurementRasters.Count);
            Assert.Equal(0U, topology.MeasurementRasters["IDLE_LOOP"].Key);
            // The sample time is the alarm cycle times the tick time: 10 × 0.001 = 0.01 s. The
            // raster id equals the task id.
            Assert.Equal((1U, 0.01), (topology.MeasurementRasters["Task10ms"].Key, topology.MeasurementRasters["Task10ms"].Value));
            Assert.Equal((2U, 0.1), (topology.MeasurementRasters["Task100ms"].Key, topology.MeasurementRasters["Task100ms"].Value));
            // A task without a cyclic trigger gets the sample time -1.
            Assert.Equal((3U, -1d), (topology.MeasurementRasters["Background"].Key, topology.MeasurementRasters["Background"].Value));
        }
    }
}
