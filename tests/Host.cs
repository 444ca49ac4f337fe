// Drives the plug-in as the host does, on configurations written in the configuration file format.
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using torneTec.CmnEcuConfigBaseServices;
using torneTec.Selvoro.Common.Libraries.BuilderCore.Messages;
using torneTec.Selvoro.Common.Libraries.BuilderTypes.CodeGeneration;
using torneTec.Selvoro.Common.Libraries.BuilderTypes.IO;
using torneTec.Selvoro.Common.Libraries.BuilderTypes.Topology;
using torneTec.Selvoro.Common.Libraries.SelvoroCore;
using torneTec.Selvoro.Common.Plugins.OsCodeGenerator.Definition;
using Xunit;

// The message log and the expiry point numbering are shared by every generator, as in the builder.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace OsCodeGenerator.Tests
{
    /// <summary>
    /// Builds configuration fragments as XML strings in the configuration file format and runs the
    /// plug-in's jobs in the host's order. Every generator it creates shares MessageLog, which is
    /// why the assembly turns off test parallelization.
    /// </summary>
    internal static class Host
    {
        /// <summary>
        /// Default value of Generator's counters parameter: a hardware counter with 0.001 s per
        /// tick and a maximum of 1000. A test that passes counters replaces it and must list
        /// SystemTimer itself if it needs it.
        /// </summary>
        internal const string SystemTimer =
            "<OsCounter name='SystemTimer'><OsCounterType>HARDWARE</OsCounterType><OsSecondsPerTick>0.001</OsSecondsPerTick>" +
            "<OsCounterTicksPerBase>1</OsCounterTicksPerBase><OsCounterMaxAllowedValue>1000</OsCounterMaxAllowedValue></OsCounter>";

        /// <summary>
        /// Creates a generator, as the host does, for an OS with a system timer of 1 ms, the default
        /// application mode and the given further elements.
        /// </summary>
        internal static ICodeGenerator Generator(string elements, string status = "EXTENDED", string platform = "x86", string counters = SystemTimer)
        {
            // Clearing here means Messages() reports only what was logged since the most recently
            // created generator.
            MessageLog.Clear();
            // The default application mode is added only when the elements declare no mode at all,
            // so a test that lists modes controls every mode, including whether OSDEFAULTAPPMODE
            // exists.
            var xml = "<Os><OsOS><OsStatus>" + status + "</OsStatus><OsHooks /></OsOS>" +
                      (elements.Contains("<OsAppMode") ? string.Empty : "<OsAppMode name='OSDEFAULTAPPMODE' />") + counters + elements + "</Os>";
            ICodeGenerator generator = new torneTec.Selvoro.Common.Plugins.OsCodeGenerator.OsCodeGenerator();
            generator.Name = "AutosarOs";
            generator.Configuration = ConfigurationLoader.Load(XDocument.Parse(xml), typeof(IOs));
            // The definition reference comes from the DefinitionRef attribute of IOs. The
            // fatal-error test overwrites it to point elsewhere.
            generator.Properties.ModuleConfigurationDefinitionReference = typeof(IOs).GetCustomAttribute<DefinitionRefAttribute>().Reference;
            // The platform string lands in MyC: "x86" yields OS_PLATFORM_X86, and " " makes code
            // generation fail.
            generator.RecentTargetPlatform = new TargetPlatform { DesiredTargetPlatform = new TsmConfiguration { MyC = platform } };
            return generator;
        }

        /// <summary>
        /// Runs the steps up to code generation and returns the generated files, or null when a step failed.
        /// </summary>
        internal static CodeFileCollection Generate(ICodeGenerator generator)
        {
            var files = new CodeFileCollection();
            // && short-circuits, so each step runs only after the previous one returned true. A
            // failed step returns null, and a test that then indexes the files fails with a
            // NullReferenceException.
            return generator.CreateModuleView() && generator.Validate() && generator.StartCodeGeneration(files) ? files : null;
        }

        /// <summary>
        /// Only the module view is built before the topology is filled; Validate is not run.
        /// </summary>
        internal static VpuTopology Topology(ICodeGenerator generator)
        {
            var topology = new VpuTopology();
            Assert.True(generator.CreateModuleView());
            Assert.True(generator.UpdateVpuTopology(topology));
            return topology;
        }

        /// <summary>
        /// Gets the class names of the logged messages, e.g. "Error OsTaskNotExtended".
        /// </summary>
        internal static string[] Messages()
        {
            // Takes the first and fourth space-separated words of each message and drops a
            // trailing colon from the fourth. A message text of fewer than four words throws
            // IndexOutOfRangeException.
            return MessageLog.Messages.Select(message => message.MessageText.Split(' ')).Select(words => words[0] + " " + words[3].TrimEnd(':')).ToArray();
        }

        /// <summary>
        /// Gets the lines inside the braces that a marker opens, without indentation and line continuations.
        /// </summary>
        internal static string Block(string text, string marker)
        {
            // IndexOf gives -1 for a missing marker, so start becomes marker.Length - 1, which the
            // next assert catches.
            var start = text.IndexOf(marker, System.StringComparison.Ordinal) + marker.Length;
            // The marker must end with the opening brace, because the scan below starts already at
            // depth 1.
            Assert.True(start >= marker.Length && marker.EndsWith('{'), marker + " is missing");
            var end = start;
            // Counts braces until the matching one closes; end then stands one past it. Example:
            // in "A {x}" with marker "A {", start is 3, 'x' leaves depth 1 and end 4, '}' gives
            // depth 0 and end 5. Unbalanced braces run past the text and throw.
            for (var depth = 1; depth > 0; end++)
            {
                depth += text[end] == '{' ? 1 : text[end] == '}' ? -1 : 0;
            }

            // The length end - 1 - start excludes the closing brace (5 - 1 - 3 = 1 gives "x"). The
            // macro continuation backslash is trimmed first, then the indentation.
            var lines = text.Substring(start, end - 1 - start).Split('\n').Select(line => line.TrimEnd('\\').Trim());
            // Empty lines are dropped and lines are joined with "\n", which is why expected blocks
            // in the tests use "\n" only.
            return string.Join("\n", lines.Where(line => line.Length > 0));
        }

        /// <summary>
        /// Activation 1 and stack size 128. Text in more becomes children of the OsTask element,
        /// such as event or resource refs. A test makes the stack negative by replacing
        /// "&gt;128&lt;".
        /// </summary>
        internal static string Task(string name, int priority, string more = "")
        {
            return "<OsTask name='" + name + "'><OsTaskPriority>" + priority + "</OsTaskPriority><OsTaskActivation>1</OsTaskActivation>" +
                   "<OsTaskStackSize>128</OsTaskStackSize>" + more + "</OsTask>";
        }

        /// <summary>
        /// The action text goes inside OsAlarmAction, and the autostart text is added after it
        /// inside the alarm.
        /// </summary>
        internal static string Alarm(string name, string action, string autostart = "", string counter = "SystemTimer")
        {
            return "<OsAlarm name='" + name + "'><OsAlarmCounterRef>" + counter + "</OsAlarmCounterRef><OsAlarmAction>" + action + "</OsAlarmAction>" + autostart + "</OsAlarm>";
        }

        internal static string ActivateTask(string task)
        {
            return "<ChoiceOsAlarmAction>OsAlarmActivateTask</ChoiceOsAlarmAction><OsAlarmActivateTask name='A'><OsAlarmActivateTaskRef>" + task + "</OsAlarmActivateTaskRef></OsAlarmActivateTask>";
        }

        /// <summary>
        /// Each autostart container is named S, so a second autostart on one alarm needs
        /// Replace("'S'", "'S2'").
        /// </summary>
        internal static string Autostart(long alarmTime, long cycleTime, string mode = "OSDEFAULTAPPMODE", string type = "RELATIVE")
        {
            return "<OsAlarmAutostart name='S'><OsAlarmAutostartType>" + type + "</OsAlarmAutostartType><OsAlarmAlarmTime>" + alarmTime + "</OsAlarmAlarmTime>" +
                   "<OsAlarmCycleTime>" + cycleTime + "</OsAlarmCycleTime><OsAlarmAppModeRef>" + mode + "</OsAlarmAppModeRef></OsAlarmAutostart>";
        }

        /// <summary>
        /// A repeating schedule table on the system timer, autostarted in the default mode.
        /// </summary>
        internal static string ScheduleTable(string name, long duration, string expiryPoints, string more = "")
        {
            // A test can retarget the table with Replace(">SystemTimer<", ...) or
            // Replace(">OSDEFAULTAPPMODE<", ...): each string occurs only in the counter ref or in
            // the autostart mode ref. Text in more follows the autostart.
            return "<OsScheduleTable name='" + name + "'><OsScheduleTableCounterRef>SystemTimer</OsScheduleTableCounterRef><OsScheduleTableDuration>" + duration +
                   "</OsScheduleTableDuration><OsScheduleTableRepeating>true</OsScheduleTableRepeating>" + expiryPoints +
                   "<OsScheduleTableAutostart name='S'><OsScheduleTableAutostartType>ABSOLUTE</OsScheduleTableAutostartType>" +
                   "<OsScheduleTableAppModeRef>OSDEFAULTAPPMODE</OsScheduleTableAppModeRef></OsScheduleTableAutostart>" + more + "</OsScheduleTable>";
        }

        internal static string ExpiryPoint(string name, long offset, string activatedTask = null, string eventTask = null, string eventName = null)
        {
            // The task activation and the event setting are each added only when their task is
            // given, as containers named T and E. The event setting takes its event from
            // eventName.
            return "<OsScheduleTableExpiryPoint name='" + name + "'><OsScheduleTblExpPointOffset>" + offset + "</OsScheduleTblExpPointOffset>" +
                   (activatedTask == null ? string.Empty : "<OsScheduleTableTaskActivation name='T'><OsScheduleTableActivateTaskRef>" + activatedTask + "</OsScheduleTableActivateTaskRef></OsScheduleTableTaskActivation>") +
                   (eventTask == null ? string.Empty : "<OsScheduleTableEventSetting name='E'><OsScheduleTableSetEventRef>" + eventName + "</OsScheduleTableSetEventRef><OsScheduleTableSetEventTaskRef>" + eventTask + "</OsScheduleTableSetEventTaskRef></OsScheduleTableEventSetting>") +
                   "</OsScheduleTableExpiryPoint>";
        }
    }
}
