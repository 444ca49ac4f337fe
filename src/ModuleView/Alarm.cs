/*
 * Builds the code-generation view of one configured OS alarm from its configuration record.
 * Initialize must run first: it resolves the counter that drives the alarm, picks one action from
 * the alarm's action choice and resolves its target, wraps each autostart entry in an
 * AlarmAutostart, and sets ItemId to the alarm's position in the configuration's alarm list. All
 * lookups and issue reporting go through the shared ModuleViewBuilder. Validate then rechecks the
 * resolved state for the chosen action kind and compares autostart alarm times against the driving
 * counter's maximum.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using torneTec.CmnEcuConfigBaseServices;
using torneTec.Selvoro.Common.Libraries.CodeGenerationBase.Utilities;
using torneTec.Selvoro.Common.Plugins.OsCodeGenerator.Definition;
using torneTec.Selvoro.Common.Plugins.OsCodeGenerator.Messages;

namespace torneTec.Selvoro.Common.Plugins.OsCodeGenerator.ModuleView
{
    internal class Alarm :
        ViewItemBase,
        IAlarm,
        IViewItemBase
    {
        /// <summary>
        /// Shared builder used to resolve counter, task, event and application mode references by
        /// name and to collect reported issues; the same instance is handed to each autostart
        /// wrapper.
        /// </summary>
        private readonly ModuleViewBuilder moduleViewBuilder;
        /// <summary>
        /// Configuration record this view is built from; its name labels most issues reported
        /// during initialization.
        /// </summary>
        private readonly IOsAlarm alarm;

        /// <summary>
        /// Counter that drives this alarm; stays null when the reference is blank or does not
        /// resolve, which makes Validate stop before the autostart time checks.
        /// </summary>
        public ICounter ReferencedCounter { get; private set; }
        /// <summary>
        /// Which action properties get filled depends on ActionKind: SetEvent fills EventToSet and
        /// TaskToTrigger, TriggerTask fills TaskToTrigger, IncrementCounter fills
        /// CounterToIncrement, and CallFunction fills FunctionToExecute.
        /// </summary>
        public IEvent EventToSet { get; private set; }
        public ITask TaskToTrigger { get; private set; }
        public ICounter CounterToIncrement { get; private set; }
        /// <summary>
        /// Invalid when the action choice is unknown or its action element is missing; otherwise
        /// set even if the target failed to resolve, so Validate can report the missing target.
        /// </summary>
        public AlarmActionType ActionKind { get; private set; }
        public string FunctionToExecute { get; private set; }
        /// <summary>
        /// Null until Initialize runs; afterwards it holds one initialized AlarmAutostart per
        /// configured autostart entry and may be empty.
        /// </summary>
        public IEnumerable<IAlarmAutostart> Autostarts { get; private set; }

        public Alarm(IOsAlarm alarm,
            ModuleViewBuilder moduleViewBuilder)
        : base(alarm)
        {
            this.alarm = alarm;
            this.moduleViewBuilder = moduleViewBuilder;
            // Placeholder until Initialize replaces it with the alarm's list index.
            this.ItemId = 0;
        }

        /// <summary>
        /// Initializes this instance.
        /// </summary>
        public override void Initialize()
        {
            // A blank counter reference and an unresolvable one are reported with different
            // messages; in both cases ReferencedCounter stays null and initialization continues.
            if (!string.IsNullOrWhiteSpace(this.alarm.OsAlarmCounterRef))
            {
                this.ReferencedCounter = this.moduleViewBuilder.GetCounter(
                    this.alarm.OsAlarmCounterRef, this.alarm);
                if (this.ReferencedCounter == null)
                {
                    this.moduleViewBuilder.ReportIssue(new OsAlarmCounterNotVaild(this.alarm.GetName()).Submit());
                }
            }
            else
            {
                this.moduleViewBuilder.ReportIssue(new OsNoCounterSpecified().Submit());
            }

            // Action and autostarts are resolved regardless of the counter result, so a missing
            // counter does not hide action or autostart problems.
            this.DetermineAlarmAction();
            this.DetermineAutostartFunction();
            // For example, the third entry of the configuration's alarm list gets the id 2.
            this.ItemId = this.DetermineAlarmId(this.alarm);
        }

        /// <summary>
        /// Rechecks the state left by Initialize and submits a message for each inconsistency it
        /// finds; it changes no state.
        /// </summary>
        public void Validate()
        {
            if (this.ActionKind == AlarmActionType.SetEvent)
            {
                // A missing task or event is reported once here; only when both resolved is the
                // event checked to be one of the task's events.
                if (this.TaskToTrigger == null || this.EventToSet == null)
                {
                    new OsAlarmTaskEventNotValid(this.Name).Submit();
                }
                else if (!this.TaskToTrigger.Events.Contains(this.EventToSet))
                {
                    new OsAlarmEventNotValidInTask(this.Name, this.TaskToTrigger.Name).Submit();
                }
            }

            if (this.ActionKind == AlarmActionType.TriggerTask &&
                this.TaskToTrigger == null)
            {
                new OsAlarmTaskNotValid(this.Name).Submit();
            }

            if (this.ActionKind == AlarmActionType.IncrementCounter &&
                this.CounterToIncrement == null)
            {
                new OsAlarmCounterNotVaild(this.Name).Submit();
            }

            if (this.ActionKind == AlarmActionType.CallFunction)
            {
                // Same rule as in InitializeCallbackAction: the name must be non-blank and a valid
                // C identifier.
                if (string.IsNullOrWhiteSpace(this.FunctionToExecute) ||
                    !CodeGenerationUtilities.IsCIdentifier(this.FunctionToExecute))
                {
                    new OsInvalidCallbackFunction(this.Name).Submit();
                }
            }

            // Without a counter there is no maximum to compare against, so the autostart checks
            // are skipped.
            if (this.ReferencedCounter == null)
            {
                new OsAlarmCounterNotVaild(this.Name).Submit();
                return;
            }

            foreach (IAlarmAutostart autostart in this.Autostarts)
            {
                // Example: with a counter maximum of 1000, an autostart alarm time of 1500 is
                // reported while 1000 is accepted; a negative configured time was set to zero by
                // AlarmAutostart.
                if (autostart.AutostartAlarmTime > this.ReferencedCounter.MaximumValue)
                {
                    new OsAlarmTimeBiggerCounterMax(this.Name, this.ReferencedCounter.Name).Submit();
                }
            }
        }

        /// <summary>
        /// Each wrapper is initialized at once, so its own issues are reported while this alarm
        /// initializes; the list is assigned even when empty, so Validate can iterate it.
        /// </summary>
        private void DetermineAutostartFunction()
        {
            List<IAlarmAutostart> autostarts = new List<IAlarmAutostart>();
            foreach (IOsAlarmAutostart autostart in this.alarm.OsAlarmAutostart)
            {
                AlarmAutostart viewAutostart = new AlarmAutostart(autostart, this.alarm, this.moduleViewBuilder);
                viewAutostart.Initialize();
                autostarts.Add(viewAutostart);
            }
            this.Autostarts = autostarts;
        }

        private void DetermineAlarmAction()
        {
            // Reset first so that an unknown choice, or an action method returning early on a
            // missing element, leaves the kind Invalid.
            this.ActionKind = AlarmActionType.Invalid;
            switch (this.alarm.OsAlarmAction.ChoiceOsAlarmAction)
            {
                case EnumOsAlarmAction.OsAlarmIncrementCounter:
                    this.InitializeIncrementCounterFunction();
                    break;

                case EnumOsAlarmAction.OsAlarmCallback:
                    this.InitializeCallbackAction();
                    break;

                case EnumOsAlarmAction.OsAlarmActivateTask:
                    this.InitializeActivateTaskAction();
                    break;

                case EnumOsAlarmAction.OsAlarmSetEvent:
                    this.InitializeSetEventAction();
                    break;
                default:
                    this.moduleViewBuilder.ReportIssue(
                        new OsAlarmActionCorrupt(this.alarm.GetName()).Submit());
                    break;
            }
        }

        /// <summary>
        /// An alarm missing from the list gives -1 and, like any index above 65535, makes
        /// Convert.ToUInt16 throw an OverflowException.
        /// </summary>
        private uint DetermineAlarmId(IOsAlarm osAlarm)
        {
            int id = this.moduleViewBuilder.Configuration.OsAlarm.IndexOf(osAlarm);
            return Convert.ToUInt16(id);
        }

        private void InitializeActivateTaskAction()
        {
            // Only the first activate-task element is used; an empty list is reported as a corrupt
            // configuration and leaves ActionKind Invalid.
            IOsAlarmActivateTask action = this.alarm.OsAlarmAction.OsAlarmActivateTask.FirstOrDefault();

            if (action == null)
            {
                this.moduleViewBuilder.ReportIssue(new OsConfigCorrupt().Submit());
                return;
            }

            if (!string.IsNullOrWhiteSpace(action.OsAlarmActivateTaskRef))
            {
                this.TaskToTrigger = this.moduleViewBuilder.GetTask(
                    action.OsAlarmActivateTaskRef,
                    action);
                if (this.TaskToTrigger == null)
                {
                    this.moduleViewBuilder.ReportIssue(new OsAlarmTaskNotValid(this.alarm.GetName()).Submit());
                }
            }
            else
            {
                this.moduleViewBuilder.ReportIssue(new OsAlarmTaskNotValid(this.alarm.GetName()).Submit());
            }

            // Set even when the task did not resolve, so Validate reports the null task for this
            // kind.
            this.ActionKind = AlarmActionType.TriggerTask;
        }

        private void InitializeCallbackAction()
        {
            IOsAlarmCallback action = this.alarm.OsAlarmAction.OsAlarmCallback.FirstOrDefault();

            if (action == null)
            {
                this.moduleViewBuilder.ReportIssue(new OsConfigCorrupt().Submit());
                return;
            }

            this.FunctionToExecute = action.OsAlarmCallbackName;

            // An invalid name is reported but still stored, and ActionKind still becomes
            // CallFunction.
            if (string.IsNullOrWhiteSpace(this.FunctionToExecute) ||
                !CodeGenerationUtilities.IsCIdentifier(this.FunctionToExecute))
            {
                this.moduleViewBuilder.ReportIssue(
                    new OsInvalidCallbackFunction(this.Name)
                        .Submit());
            }

            this.ActionKind = AlarmActionType.CallFunction;
        }

        private void InitializeIncrementCounterFunction()
        {
            // As with the other actions, only the first element is used and a missing one leaves
            // ActionKind Invalid.
            IOsAlarmIncrementCounter action = this.alarm.OsAlarmAction.OsAlarmIncrementCounter.FirstOrDefault();

            if (action == null)
            {
                this.moduleViewBuilder.ReportIssue(new OsConfigCorrupt().Submit());
                return;
            }

            if (!string.IsNullOrWhiteSpace(action.OsAlarmIncrementCounterRef))
            {
                // This is the counter the action advances, kept apart from ReferencedCounter,
                // which drives the alarm itself.
                this.CounterToIncrement = this.moduleViewBuilder.GetCounter(
                    action.OsAlarmIncrementCounterRef,
                    action);
                if (this.CounterToIncrement == null)
                {
                    this.moduleViewBuilder.ReportIssue(new OsAlarmCounterNotVaild(this.alarm.GetName()).Submit());
                }
            }
            else
            {
                this.moduleViewBuilder.ReportIssue(new OsAlarmCounterNotVaild(this.alarm.GetName()).Submit());
            }

            this.ActionKind = AlarmActionType.IncrementCounter;
        }

        private void InitializeSetEventAction()
        {
            IOsAlarmSetEvent action = this.alarm.OsAlarmAction.OsAlarmSetEvent.FirstOrDefault();

            if (action == null)
            {
                this.moduleViewBuilder.ReportIssue(new OsConfigCorrupt().Submit());
                return;
            }

            // The event and the task are resolved separately and each failure is reported with the
            // same message, so one broken action can yield two reports.
            if (!string.IsNullOrWhiteSpace(action.OsAlarmSetEventRef))
            {
                this.EventToSet = this.moduleViewBuilder.GetEvent(
                    action.OsAlarmSetEventRef,
                    action);
                if (this.EventToSet == null)
                {
                    this.moduleViewBuilder.ReportIssue(new OsAlarmTaskEventNotValid(this.alarm.GetName()).Submit());
                }
            }
            else
            {
                this.moduleViewBuilder.ReportIssue(new OsAlarmTaskEventNotValid(this.alarm.GetName()).Submit());
            }

            if (!string.IsNullOrWhiteSpace(action.OsAlarmSetEventTaskRef))
            {
                this.TaskToTrigger = this.moduleViewBuilder.GetTask(
                    action.OsAlarmSetEventTaskRef,
                    action);
                if (this.TaskToTrigger == null)
                {
                    this.moduleViewBuilder.ReportIssue(new OsAlarmTaskEventNotValid(this.alarm.GetName()).Submit());
                }
            }
            else
            {
                this.moduleViewBuilder.ReportIssue(new OsAlarmTaskEventNotValid(this.alarm.GetName()).Submit());
            }

            this.ActionKind = AlarmActionType.SetEvent;
        }
    }
}
