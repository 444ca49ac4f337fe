/*
 * Builds the C initializer for an alarm control block table, with one nested initializer per alarm
 * of the operating system. Each entry holds the triggering counter's ID, a nested active flag, a
 * zero offset, the autostart state and timing, and then five action fields. Every action helper
 * appends the same five slots in the same order: action constant, task, event mask, counter to
 * increment and callback. This keeps the columns aligned across alarms. An unrecognised action
 * kind, or an increment action without a counter, stops generation with an
 * OsCodeGeneratorException.
 */
namespace torneTec.Selvoro.Common.Plugins.OsCodeGenerator.OsCodeCompileUnits
{
    using System.Linq;
    using torneTec.Common.CCodeDom;
    using torneTec.Common.CCodeDom.CCodeMembers;
    using torneTec.Selvoro.Common.Libraries.BuilderCore;
    using torneTec.Selvoro.Common.Libraries.CodeGenerationBase.Utilities.CCodeDom;
    using torneTec.Selvoro.Common.Libraries.SelvoroCore;
    using torneTec.Selvoro.Common.Plugins.OsCodeGenerator.Exceptions;
    using torneTec.Selvoro.Common.Plugins.OsCodeGenerator.Messages;

    /// <summary>
    /// Code generating compile units for alarms.
    /// </summary>
    internal static class OsCodeAlarmCompileUnit
    {
        /// <summary>
        /// These symbol names are written verbatim into the generated C, one for each action kind
        /// handled below.
        /// </summary>
        private const string AlarmActionIncrementCounter = "OS_ALARMACTION_INCREMENTCOUNTER";
        private const string AlarmActionCallback = "OS_ALARMACTION_CALLBACK";
        private const string AlarmActionSetEvent = "OS_ALARMACTION_SETEVENT";
        private const string AlarmActionActivateTask = "OS_ALARMACTION_ACTIVATETASK";
        /// <summary>
        /// Emitted in the callback slot of every action except CallFunction.
        /// </summary>
        private const string NullPointer = "TL_NULL";

        /// <summary>
        /// Creating of alarm control block code out of operating system.
        /// </summary>
        /// <param name="initExpression">The resulting alarms control block initialization expression.</param>
        /// <param name="operatingSystem">Operating system containing alarms.</param>
        public static void CreateAlarmControlBlock(CCodeExpressionCollection initExpression, IOperatingSystemView operatingSystem)
        {
            // Entries follow the enumeration order of operatingSystem.Alarms, so an alarm's
            // position in the table matches that order. No alarms means no entries are added.
            foreach (var alarm in operatingSystem.Alarms)
            {
                initExpression.Add(CreateAlarmControlBlockItem(alarm));
            }
        }

        /// <summary>
        /// Builds one entry of eleven top-level values. Four come from here: counter ID, active
        /// group, offset and the action-dependent fields. Three come from
        /// CreateAlarmAutostartBlock, and five come from an action helper.
        /// </summary>
        private static ICCodeExpression CreateAlarmControlBlockItem(IAlarm alarm)
        {
            var initExpression = new CCodeExpressionCollection
                                     {
                                         Comment = alarm.Name
                                     };

            var counter = alarm.ReferencedCounter;
            initExpression.Add(counter.ItemId.ToCodeExpression(OsConstants.CounterType, string.Format("ID of counter '{0}' which triggers this alarm", counter.Name)));

            // The active flag goes into its own nested collection instead of being added as a
            // plain value like its neighbours.
            var alarmActive = new CCodeExpressionCollection();
            alarmActive.Add("OS_TRUE".ToCodeExpression("Active in all sub systems"));

            initExpression.Add(alarmActive);

            // Position in Counter chain.
            initExpression.Add(0.ToCodeExpression(OsConstants.TickType, "Alarm general offset."));
            
            // Must run before the action block, because the autostart fields come before the
            // action fields in the entry.
            CreateAlarmAutostartBlock(alarm, initExpression);

            // Any action kind other than these four falls through to the error branch.
            if (alarm.ActionKind == AlarmActionType.TriggerTask)
            {
                CreateTriggerTaskBlock(alarm, initExpression);
            }
            else if (alarm.ActionKind == AlarmActionType.SetEvent)
            {
                CreateSetEventBlock(alarm, initExpression);
            }
            else if (alarm.ActionKind == AlarmActionType.CallFunction)
            {
                CreateCallbackBlock(alarm, initExpression);
            }
            else if (alarm.ActionKind == AlarmActionType.IncrementCounter)
            {
                CreateIncrementCounterBlock(alarm, initExpression);
            }
            else
            {
                // The message is submitted to the message system first, and its text then becomes
                // the exception message. Throwing aborts the whole table, not just this alarm.
                var message = new OsAlarmActionCorrupt(alarm.Name).Submit().MessageText;
                throw new OsCodeGeneratorException(message);
            }

            return initExpression;
        }

        private static void CreateIncrementCounterBlock(IAlarm alarm, CCodeExpressionCollection initExpression)
        {
            initExpression.Add(AlarmActionIncrementCounter.ToCodeExpression("Alarm action."));
            // Unused slots are filled with 0 so that every action produces the same five fields.
            initExpression.Add(0.ToCodeExpression(OsConstants.TaskType, "No task activation."));
            initExpression.Add(0.ToCodeExpression(OsConstants.EventMaskType, "No event mask."));

            var counter = alarm.CounterToIncrement;
            // Unlike the other actions, this one validates its target. A missing counter throws
            // instead of emitting an empty slot.
            if (counter != null)
            {
                // The counter is referenced by its name, not by its ItemId as the triggering
                // counter is in the leading field.
                initExpression.Add(counter.Name.ToCodeExpression("Counter which should increment"));
            }
            else
            {
                throw new OsCodeGeneratorException("No counter to increment specified.");
            }

            initExpression.Add(new CCodePrimitiveExpression(NullPointer, "Callback function."));
        }

        private static void CreateCallbackBlock(IAlarm alarm, CCodeExpressionCollection initExpression)
        {
            initExpression.Add(AlarmActionCallback.ToCodeExpression("Alarm action."));
            initExpression.Add(0.ToCodeExpression(OsConstants.TaskType, "No task activation."));
            initExpression.Add(0.ToCodeExpression(OsConstants.EventMaskType, "No event mask."));
            // In the counter slot, -1 means no counter is incremented. The task and mask slots use
            // 0 for unused values.
            initExpression.Add((-1).ToCodeExpression("No counter increment"));
            // The function name is emitted as a primitive expression in the callback slot.
            initExpression.Add(new CCodePrimitiveExpression(alarm.FunctionToExecute, "Callback function."));
        }

        private static void CreateSetEventBlock(IAlarm alarm, CCodeExpressionCollection initExpression)
        {
            initExpression.Add(AlarmActionSetEvent.ToCodeExpression("Alarm action."));
            // The task's name is the generated value, while its ItemId only appears in the emitted
            // comment.
            initExpression.Add(alarm.TaskToTrigger.Name.ToCodeExpression(OsConstants.TaskType, string.Format("ID of task '{0}' the event belongs to.", alarm.TaskToTrigger.ItemId)));
            // The event's own EventMask value is emitted, so the alarm sets exactly that mask on
            // the task.
            initExpression.Add(alarm.EventToSet.EventMask.ToCodeExpression(OsConstants.EventMaskType, string.Format("Mask for event '{0}'.", alarm.EventToSet.Name)));
            initExpression.Add((-1).ToCodeExpression("No counter increment"));
            initExpression.Add(NullPointer.ToCodeExpression("Callback function."));
        }

        private static void CreateTriggerTaskBlock(IAlarm alarm, CCodeExpressionCollection initExpression)
        {
            initExpression.Add(AlarmActionActivateTask.ToCodeExpression("Alarm action."));
            // Task activation reuses the task slot of SetEvent but leaves the event mask at 0.
            initExpression.Add(alarm.TaskToTrigger.Name.ToCodeExpression(OsConstants.TaskType, string.Format("ID of task '{0}' activated by this alarm.", alarm.TaskToTrigger.ItemId)));
            initExpression.Add(0.ToCodeExpression(OsConstants.EventMaskType, "No event mask."));
            initExpression.Add((-1).ToCodeExpression(OsConstants.CounterType, "No counter increment"));
            initExpression.Add(NullPointer.ToCodeExpression("Callback function."));
        }

        /// <summary>
        /// Appends three fields: started flag, nested next-occurrence value and cycle time. Only
        /// the first autostart is used. With none, both times are 0; with a first autostart of time
        /// 5 and cycle 10, the fields are 5 and 10.
        /// </summary>
        private static void CreateAlarmAutostartBlock(IAlarm alarm, CCodeExpressionCollection initExpression)
        {
            // Every alarm starts out as not running in the initializer, whether or not it has
            // autostarts.
            initExpression.Add("OS_FALSE".ToCodeExpression("Is started?"));

            // The next-occurrence value is wrapped in a nested collection, while the cycle time
            // below is added directly.
            var alarmTime = new CCodeExpressionCollection();
            if (!alarm.Autostarts.Any())
            {
                alarmTime.Add(0.ToCodeExpression(OsConstants.TickType, "Next occurrence of alarm."));
            }
            else
            {
                var autoStart = alarm.Autostarts.First();
                alarmTime.Add(autoStart.AutostartAlarmTime.ToCodeExpression(OsConstants.TickType, "Next occurrence of alarm."));
            }
            initExpression.Add(alarmTime);

            if (!alarm.Autostarts.Any())
            {
                initExpression.Add(0.ToCodeExpression(OsConstants.TickType, "Alarm cycle time in counter ticks."));
            }
            else
            {
                var autoStart = alarm.Autostarts.First();
                initExpression.Add(autoStart.AutostartCycleTime.ToCodeExpression(OsConstants.TickType, "Alarm cycle time in counter ticks."));
            }
        }
    }
}
