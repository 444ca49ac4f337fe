/*
 * Creates fifty kinds of builder message, each a RawBuilderMessage subclass whose constructor does
 * all the work. Each constructor fixes the severity through the base call, copies the shared
 * module name and both module numbers from OsConstants, and sets a MessageCode. It then picks a
 * DialogFormat and appends the caller's arguments with AddParameter in the order the constructor
 * lists them. The codes run from 15 to 64 without gaps, in declaration order. Only codes 25 and 34
 * ask for ModalDialog; every other class uses DoNotShow.
 */
using System;
using torneTec.Selvoro.Common.Libraries.BuilderCore.Messages;
using torneTec.Selvoro.Common.Libraries.SelvoroTypes;

namespace torneTec.Selvoro.Common.Plugins.OsCodeGenerator.Messages
{
    /// <summary>
    /// Info-level message whose only parameter is a counter name. Code 15 opens the run of
    /// consecutive codes in this file, and each later class takes the next number up to 64.
    /// </summary>
    public class OsSystemTimerFound : RawBuilderMessage
    {
        /// <summary>
        /// Severity is fixed by the base call rather than supplied by the caller. Reporting the
        /// same condition at another level therefore needs a separate class.
        /// </summary>
        public OsSystemTimerFound(string counter)
            : base(Severity.Info)
        {
            // These three module fields come from OsConstants and are identical in every class
            // here, so changing those constants moves all fifty messages together. Only
            // MessageCode, severity, dialog format and parameters tell the classes apart.
            this.ModuleName = OsConstants.ModuleName;
            this.MainModuleNumber = OsConstants.MainModuleNumber;
            this.SubModuleNumber = OsConstants.SubModuleNumber;
            // Codes are assigned by hand and nothing in this file checks them for duplicates. A
            // new class therefore needs a number outside 15 to 64 to stay distinct from its
            // siblings.
            this.MessageCode = 15;
            // DoNotShow is the setting in all but two classes of this file. Codes 25 and 34 use
            // ModalDialog instead.
            this.DialogFormat = DialogFormat.DoNotShow;

            // Parameters are appended in call order, so the counter name is the first and only
            // parameter.
            this.AddParameter(counter);
        }
    }
    /// <summary>
    /// A Warning rather than an Error, unlike the single-task messages at codes 17 and 18.
    /// </summary>
    public class OsTaskZeroActivation : RawBuilderMessage
    {
        /// <summary>
        /// Takes only the task name, the same shape as codes 17 and 18, which differ from it in
        /// severity and code.
        /// </summary>
        public OsTaskZeroActivation(string task)
            : base(Severity.Warning)
        {
            this.ModuleName = OsConstants.ModuleName;
            this.MainModuleNumber = OsConstants.MainModuleNumber;
            this.SubModuleNumber = OsConstants.SubModuleNumber;
            this.MessageCode = 16;
            this.DialogFormat = DialogFormat.DoNotShow;

            this.AddParameter(task);
        }
    }
    /// <summary>
    /// Error with a single task name. It has the same shape as OsTaskNotExtended, and the two
    /// differ only in code.
    /// </summary>
    public class OsMultiActivationLimit : RawBuilderMessage
    {
        public OsMultiActivationLimit(string task)
            : base(Severity.Error)
        {
            this.ModuleName = OsConstants.ModuleName;
            this.MainModuleNumber = OsConstants.MainModuleNumber;
            this.SubModuleNumber = OsConstants.SubModuleNumber;
            this.MessageCode = 17;
            this.DialogFormat = DialogFormat.DoNotShow;

            this.AddParameter(task);
        }
    }
    public class OsTaskNotExtended : RawBuilderMessage
    {
        public OsTaskNotExtended(string task)
            : base(Severity.Error)
        {
            this.ModuleName = OsConstants.ModuleName;
            this.MainModuleNumber = OsConstants.MainModuleNumber;
            this.SubModuleNumber = OsConstants.SubModuleNumber;
            this.MessageCode = 18;
            this.DialogFormat = DialogFormat.DoNotShow;

            this.AddParameter(task);
        }
    }
    /// <summary>
    /// Two string parameters, event first and task second. Because both arguments are strings, the
    /// compiler cannot catch a caller that swaps them.
    /// </summary>
    public class OsTaskEventNotValid : RawBuilderMessage
    {
        public OsTaskEventNotValid(string osEvent, string task)
            : base(Severity.Error)
        {
            this.ModuleName = OsConstants.ModuleName;
            this.MainModuleNumber = OsConstants.MainModuleNumber;
            this.SubModuleNumber = OsConstants.SubModuleNumber;
            this.MessageCode = 19;
            this.DialogFormat = DialogFormat.DoNotShow;

            // The event must be added before the task, because parameter position follows the
            // order of these calls.
            this.AddParameter(osEvent);
            this.AddParameter(task);
        }
    }
    /// <summary>
    /// Resource name comes before task name, the same item-then-task order as code 19.
    /// </summary>
    public class OsTaskResourceNotValid : RawBuilderMessage
    {
        public OsTaskResourceNotValid(string resource, string task)
            : base(Severity.Error)
        {
            this.ModuleName = OsConstants.ModuleName;
            this.MainModuleNumber = OsConstants.MainModuleNumber;
            this.SubModuleNumber = OsConstants.SubModuleNumber;
            this.MessageCode = 20;
            this.DialogFormat = DialogFormat.DoNotShow;

            this.AddParameter(resource);
            this.AddParameter(task);
        }
    }
    /// <summary>
    /// Schedule table name first, then counter name.
    /// </summary>
    public class OsSchedTblSyncFail : RawBuilderMessage
    {
        public OsSchedTblSyncFail(string schedTbl, string counter)
            : base(Severity.Error)
        {
            this.ModuleName = OsConstants.ModuleName;
            this.MainModuleNumber = OsConstants.MainModuleNumber;
            this.SubModuleNumber = OsConstants.SubModuleNumber;
            this.MessageCode = 21;
            this.DialogFormat = DialogFormat.DoNotShow;

            this.AddParameter(schedTbl);
            this.AddParameter(counter);
        }
    }
    /// <summary>
    /// Event then expiry point. Compare code 24, which puts the expiry point first, and codes 23
    /// and 25, which put the task first.
    /// </summary>
    public class OsExpiryPointEventNotValid : RawBuilderMessage
    {
        public OsExpiryPointEventNotValid(string osEvent, string expPnt)
            : base(Severity.Error)
        {
            this.ModuleName = OsConstants.ModuleName;
            this.MainModuleNumber = OsConstants.MainModuleNumber;
            this.SubModuleNumber = OsConstants.SubModuleNumber;
            this.MessageCode = 22;
            this.DialogFormat = DialogFormat.DoNotShow;

            this.AddParameter(osEvent);
            this.AddParameter(expPnt);
        }
    }
    /// <summary>
    /// Task comes before expiry point here, the reverse of code 24 even though both messages name a
    /// task and an expiry point.
    /// </summary>
    public class OsExpiryPointEventTaskNotValid : RawBuilderMessage
    {
        public OsExpiryPointEventTaskNotValid(string task, string expPnt)
            : base(Severity.Error)
        {
            this.ModuleName = OsConstants.ModuleName;
            this.MainModuleNumber = OsConstants.MainModuleNumber;
            this.SubModuleNumber = OsConstants.SubModuleNumber;
            this.MessageCode = 23;
            this.DialogFormat = DialogFormat.DoNotShow;

            this.AddParameter(task);
            this.AddParameter(expPnt);
        }
    }
    /// <summary>
    /// Expiry point first, then task. The constructor's parameter list and the AddParameter calls
    /// agree, so a caller that swaps the two string arguments would place the names in the wrong
    /// positions without any compile error.
    /// </summary>
    public class OsExpiryPointEventNotValidInTask : RawBuilderMessage
    {
        public OsExpiryPointEventNotValidInTask(string expPnt, string task)
            : base(Severity.Error)
        {
            this.ModuleName = OsConstants.ModuleName;
            this.MainModuleNumber = OsConstants.MainModuleNumber;
            this.SubModuleNumber = OsConstants.SubModuleNumber;
            this.MessageCode = 24;
            this.DialogFormat = DialogFormat.DoNotShow;

            this.AddParameter(expPnt);
            this.AddParameter(task);
        }
    }
    /// <summary>
    /// Same parameter shape as code 23: task first, then expiry point.
    /// </summary>
    public class OsExpiryPointTaskNotValid : RawBuilderMessage
    {
        public OsExpiryPointTaskNotValid(string task, string expPnt)
            : base(Severity.Error)
        {
            this.ModuleName = OsConstants.ModuleName;
            this.MainModuleNumber = OsConstants.MainModuleNumber;
            this.SubModuleNumber = OsConstants.SubModuleNumber;
            this.MessageCode = 25;
            // One of the only two ModalDialog settings in this file; the other is in
            // OsNoSystemTimer, code 34.
            this.DialogFormat = DialogFormat.ModalDialog;

            this.AddParameter(task);
            this.AddParameter(expPnt);
        }
    }
    /// <summary>
    /// Expiry point name then counter name. The counter is the second parameter here but the only
    /// one in codes 28, 30, 31 and 32.
    /// </summary>
    public class OsExpiryPointMaxAllValFail : RawBuilderMessage
    {
        public OsExpiryPointMaxAllValFail(string expPnt, string counter)
            : base(Severity.Error)
        {
            this.ModuleName = OsConstants.ModuleName;
            this.MainModuleNumber = OsConstants.MainModuleNumber;
            this.SubModuleNumber = OsConstants.SubModuleNumber;
            this.MessageCode = 26;
            this.DialogFormat = DialogFormat.DoNotShow;

            this.AddParameter(expPnt);
            this.AddParameter(counter);
        }
    }
    /// <summary>
    /// The single parameter is the schedule table name, not an expiry point name.
    /// </summary>
    public class OsExpiryPointNotinRow : RawBuilderMessage
    {
        public OsExpiryPointNotinRow(string schedTbl)
            : base(Severity.Error)
        {
            this.ModuleName = OsConstants.ModuleName;
            this.MainModuleNumber = OsConstants.MainModuleNumber;
            this.SubModuleNumber = OsConstants.SubModuleNumber;
            this.MessageCode = 27;
            this.DialogFormat = DialogFormat.DoNotShow;

            this.AddParameter(schedTbl);
        }
    }
    /// <summary>
    /// Warning with one counter name. Codes 29 to 32, which follow, are all errors.
    /// </summary>
    public class OsCounterHwIgnored : RawBuilderMessage
    {
        public OsCounterHwIgnored(string counter)
            : base(Severity.Warning)
        {
            this.ModuleName = OsConstants.ModuleName;
            this.MainModuleNumber = OsConstants.MainModuleNumber;
            this.SubModuleNumber = OsConstants.SubModuleNumber;
            this.MessageCode = 28;
            this.DialogFormat = DialogFormat.DoNotShow;

            this.AddParameter(counter);
        }
    }
    /// <summary>
    /// Parameterless error. Nothing is added, so the message carries only its fixed fields and code
    /// 29.
    /// </summary>
    public class OsCounterNoHW : RawBuilderMessage
    {
        public OsCounterNoHW()
            : base(Severity.Error)
        {
            this.ModuleName = OsConstants.ModuleName;
            this.MainModuleNumber = OsConstants.MainModuleNumber;
            this.SubModuleNumber = OsConstants.SubModuleNumber;
            this.MessageCode = 29;
            this.DialogFormat = DialogFormat.DoNotShow;
        }
    }
    /// <summary>
    /// Error with one counter name. It and code 31 share the same shape and differ only in code.
    /// </summary>
    public class OsCounterWrongTicksPerBase : RawBuilderMessage
    {
        public OsCounterWrongTicksPerBase(string counter)
            : base(Severity.Error)
        {
            this.ModuleName = OsConstants.ModuleName;
            this.MainModuleNumber = OsConstants.MainModuleNumber;
            this.SubModuleNumber = OsConstants.SubModuleNumber;
            this.MessageCode = 30;
            this.DialogFormat = DialogFormat.DoNotShow;

            this.AddParameter(counter);
        }
    }
    /// <summary>
    /// Same structure as code 30, with code 31.
    /// </summary>
    public class OsCounterWrongSecondsPerTick : RawBuilderMessage
    {
        public OsCounterWrongSecondsPerTick(string counter)
            : base(Severity.Error)
        {
            this.ModuleName = OsConstants.ModuleName;
            this.MainModuleNumber = OsConstants.MainModuleNumber;
            this.SubModuleNumber = OsConstants.SubModuleNumber;
            this.MessageCode = 31;
            this.DialogFormat = DialogFormat.DoNotShow;

            this.AddParameter(counter);
        }
    }
    /// <summary>
    /// Names a counter, unlike OsNoSystemTimer at code 34, which takes no parameter and uses
    /// ModalDialog.
    /// </summary>
    public class OsCounterNoSystemTimer : RawBuilderMessage
    {
        public OsCounterNoSystemTimer(string counter)
            : base(Severity.Error)
        {
            this.ModuleName = OsConstants.ModuleName;
            this.MainModuleNumber = OsConstants.MainModuleNumber;
            this.SubModuleNumber = OsConstants.SubModuleNumber;
            this.MessageCode = 32;
            this.DialogFormat = DialogFormat.DoNotShow;

            this.AddParameter(counter);
        }
    }
    /// <summary>
    /// Info message with the configuration name as parameter. It is one of six Info-level classes,
    /// at codes 15, 33, 46, 47, 51 and 60.
    /// </summary>
    public class RootContextOsValidation : RawBuilderMessage
    {
        public RootContextOsValidation(string osconfiguration)
            : base(Severity.Info)
        {
            this.ModuleName = OsConstants.ModuleName;
            this.MainModuleNumber = OsConstants.MainModuleNumber;
            this.SubModuleNumber = OsConstants.SubModuleNumber;
            this.MessageCode = 33;
            this.DialogFormat = DialogFormat.DoNotShow;

            this.AddParameter(osconfiguration);
        }
    }
    /// <summary>
    /// Parameterless error that uses ModalDialog, the only class in this file combining no
    /// parameters with a modal dialog.
    /// </summary>
    public class OsNoSystemTimer : RawBuilderMessage
    {
        public OsNoSystemTimer()
            : base(Severity.Error)
        {
            this.ModuleName = OsConstants.ModuleName;
            this.MainModuleNumber = OsConstants.MainModuleNumber;
            this.SubModuleNumber = OsConstants.SubModuleNumber;
            this.MessageCode = 34;
            // Changing this to DoNotShow would leave code 25 as the only message here that
            // requests a modal dialog.
            this.DialogFormat = DialogFormat.ModalDialog;
        }
    }
    /// <summary>
    /// Warning carrying two strings, alarm first and counter second.
    /// </summary>
    public class OsCounterAutoAssign : RawBuilderMessage
    {
        public OsCounterAutoAssign(string alarm, string counter)
            : base(Severity.Warning)
        {
            this.ModuleName = OsConstants.ModuleName;
            this.MainModuleNumber = OsConstants.MainModuleNumber;
            this.SubModuleNumber = OsConstants.SubModuleNumber;
            this.MessageCode = 35;
            this.DialogFormat = DialogFormat.DoNotShow;

            this.AddParameter(alarm);
            this.AddParameter(counter);
        }
    }
    /// <summary>
    /// Error naming one alarm. It has the same shape as code 37 and differs from it only in code.
    /// </summary>
    public class OsAlarmAlarmTimeSmallerZero : RawBuilderMessage
    {
        public OsAlarmAlarmTimeSmallerZero(string alarm)
            : base(Severity.Error)
        {
            this.ModuleName = OsConstants.ModuleName;
            this.MainModuleNumber = OsConstants.MainModuleNumber;
            this.SubModuleNumber = OsConstants.SubModuleNumber;
            this.MessageCode = 36;
            this.DialogFormat = DialogFormat.DoNotShow;

            this.AddParameter(alarm);
        }
    }
    /// <summary>
    /// Error naming one alarm, with the same structure as code 36.
    /// </summary>
    public class OsAlarmCycleTimeSmallerZero : RawBuilderMessage
    {
        public OsAlarmCycleTimeSmallerZero(string alarm)
            : base(Severity.Error)
        {
            this.ModuleName = OsConstants.ModuleName;
            this.MainModuleNumber = OsConstants.MainModuleNumber;
            this.SubModuleNumber = OsConstants.SubModuleNumber;
            this.MessageCode = 37;
            this.DialogFormat = DialogFormat.DoNotShow;

            this.AddParameter(alarm);
        }
    }
    /// <summary>
    /// Parameterless error with code 38.
    /// </summary>
    public class OsAppModeNoAppMode : RawBuilderMessage
    {
        public OsAppModeNoAppMode()
            : base(Severity.Error)
        {
            this.ModuleName = OsConstants.ModuleName;
            this.MainModuleNumber = OsConstants.MainModuleNumber;
            this.SubModuleNumber = OsConstants.SubModuleNumber;
            this.MessageCode = 38;
            this.DialogFormat = DialogFormat.DoNotShow;
        }
    }
    /// <summary>
    /// Error whose single parameter is called name.
    /// </summary>
    public class OsAppModeNotValid : RawBuilderMessage
    {
        public OsAppModeNotValid(string name)
            : base(Severity.Error)
        {
            this.ModuleName = OsConstants.ModuleName;
            this.MainModuleNumber = OsConstants.MainModuleNumber;
            this.SubModuleNumber = OsConstants.SubModuleNumber;
            this.MessageCode = 39;
            this.DialogFormat = DialogFormat.DoNotShow;

            this.AddParameter(name);
        }
    }
    /// <summary>
    /// Parameterless error; unlike code 39 it names no application mode.
    /// </summary>
    public class OsAppModeDefaultNotValid : RawBuilderMessage
    {
        public OsAppModeDefaultNotValid()
            : base(Severity.Error)
        {
            this.ModuleName = OsConstants.ModuleName;
            this.MainModuleNumber = OsConstants.MainModuleNumber;
            this.SubModuleNumber = OsConstants.SubModuleNumber;
            this.MessageCode = 40;
            this.DialogFormat = DialogFormat.DoNotShow;
        }
    }
    /// <summary>
    /// Error naming one event. It shares its shape with code 42.
    /// </summary>
    public class OsEventAutoGenerationFailed : RawBuilderMessage
    {
        public OsEventAutoGenerationFailed(string osevent)
            : base(Severity.Error)
        {
            this.ModuleName = OsConstants.ModuleName;
            this.MainModuleNumber = OsConstants.MainModuleNumber;
            this.SubModuleNumber = OsConstants.SubModuleNumber;
            this.MessageCode = 41;
            this.DialogFormat = DialogFormat.DoNotShow;

            this.AddParameter(osevent);
        }
    }
    /// <summary>
    /// Same structure as code 41, with code 42.
    /// </summary>
    public class OsEventNo64BitSupport : RawBuilderMessage
    {
        public OsEventNo64BitSupport(string osevent)
            : base(Severity.Error)
        {
            this.ModuleName = OsConstants.ModuleName;
            this.MainModuleNumber = OsConstants.MainModuleNumber;
            this.SubModuleNumber = OsConstants.SubModuleNumber;
            this.MessageCode = 42;
            this.DialogFormat = DialogFormat.DoNotShow;

            this.AddParameter(osevent);
        }
    }
    /// <summary>
    /// The only constructor here whose parameter is typed object. Whatever the caller passes
    /// reaches AddParameter without conversion in this constructor.
    /// </summary>
    public class OsEventMaskIsNegative : RawBuilderMessage
    {
        public OsEventMaskIsNegative(object osevent)
            : base(Severity.Error)
        {
            this.ModuleName = OsConstants.ModuleName;
            this.MainModuleNumber = OsConstants.MainModuleNumber;
            this.SubModuleNumber = OsConstants.SubModuleNumber;
            this.MessageCode = 43;
            this.DialogFormat = DialogFormat.DoNotShow;

            this.AddParameter(osevent);
        }
    }
    /// <summary>
    /// Error naming one expiry point.
    /// </summary>
    public class OsExpiryPointNoAction : RawBuilderMessage
    {
        public OsExpiryPointNoAction(string exppoint)
            : base(Severity.Error)
        {
            this.ModuleName = OsConstants.ModuleName;
            this.MainModuleNumber = OsConstants.MainModuleNumber;
            this.SubModuleNumber = OsConstants.SubModuleNumber;
            this.MessageCode = 44;
            this.DialogFormat = DialogFormat.DoNotShow;

            this.AddParameter(exppoint);
        }
    }
    /// <summary>
    /// Error with code 45 that names an alarm and a task as two strings. The compiler cannot catch
    /// a swapped pair at the call site.
    /// </summary>
    public class OsAlarmEventNotValidInTask : RawBuilderMessage
    {
        /// <summary>
        /// The alarm comes first and the task second. The order here must match the text entry for
        /// code 45.
        /// </summary>
        public OsAlarmEventNotValidInTask(string alarm, string task)
            : base(Severity.Error)
        {
            this.ModuleName = OsConstants.ModuleName;
            this.MainModuleNumber = OsConstants.MainModuleNumber;
            this.SubModuleNumber = OsConstants.SubModuleNumber;
            this.MessageCode = 45;
            this.DialogFormat = DialogFormat.DoNotShow;

            this.AddParameter(alarm);
            this.AddParameter(task);
        }
    }
    /// <summary>
    /// Info message with two strings, the event name then the mask.
    /// </summary>
    public class OsEventMasksAutoGenerated : RawBuilderMessage
    {
        public OsEventMasksAutoGenerated(string osEvent, string eventMask)
            : base(Severity.Info)
        {
            this.ModuleName = OsConstants.ModuleName;
            this.MainModuleNumber = OsConstants.MainModuleNumber;
            this.SubModuleNumber = OsConstants.SubModuleNumber;
            this.MessageCode = 46;
            this.DialogFormat = DialogFormat.DoNotShow;

            this.AddParameter(osEvent);
            this.AddParameter(eventMask);
        }
    }
    /// <summary>
    /// Parameterless Info message with code 47.
    /// </summary>
    public class DetermingSystemTimer : RawBuilderMessage
    {
        public DetermingSystemTimer()
            : base(Severity.Info)
        {
            this.ModuleName = OsConstants.ModuleName;
            this.MainModuleNumber = OsConstants.MainModuleNumber;
            this.SubModuleNumber = OsConstants.SubModuleNumber;
            this.MessageCode = 47;
            this.DialogFormat = DialogFormat.DoNotShow;
        }
    }

    /// <summary>
    /// Error with an application mode id passed as a string. Code 50 takes the same kind of
    /// argument.
    /// </summary>
    public  class OsAppModeNotDefined : RawBuilderMessage
    {
        public OsAppModeNotDefined(string appModeId)
            : base(Severity.Error)
        {
            this.ModuleName = OsConstants.ModuleName;
            this.MainModuleNumber = OsConstants.MainModuleNumber;
            this.SubModuleNumber = OsConstants.SubModuleNumber;
            this.MessageCode = 48;
            this.DialogFormat = DialogFormat.DoNotShow;

            this.AddParameter(appModeId);
        }
    }

    /// <summary>
    /// Error with an application mode name as its single string parameter; compare code 50, which
    /// takes an id.
    /// </summary>
    public  class OsAppModeNameNotUnique : RawBuilderMessage
    {
        public OsAppModeNameNotUnique(string appModeName)
            : base(Severity.Error)
        {
            this.ModuleName = OsConstants.ModuleName;
            this.MainModuleNumber = OsConstants.MainModuleNumber;
            this.SubModuleNumber = OsConstants.SubModuleNumber;
            this.MessageCode = 49;
            this.DialogFormat = DialogFormat.DoNotShow;

            this.AddParameter(appModeName);
        }
    }

    /// <summary>
    /// Error with an application mode id as its single parameter; compare code 49, which takes a
    /// name.
    /// </summary>
    public  class OsAppModeIdNotUnique : RawBuilderMessage
    {
        public OsAppModeIdNotUnique(string appModeId)
            : base(Severity.Error)
        {
            this.ModuleName = OsConstants.ModuleName;
            this.MainModuleNumber = OsConstants.MainModuleNumber;
            this.SubModuleNumber = OsConstants.SubModuleNumber;
            this.MessageCode = 50;
            this.DialogFormat = DialogFormat.DoNotShow;

            this.AddParameter(appModeId);
        }
    }

    /// <summary>
    /// Parameterless Info message with code 51.
    /// </summary>
    public  class OsResourceSchedulerDeactivatedMessage : RawBuilderMessage
    {
        public OsResourceSchedulerDeactivatedMessage()
            : base(Severity.Info)
        {
            this.ModuleName = OsConstants.ModuleName;
            this.MainModuleNumber = OsConstants.MainModuleNumber;
            this.SubModuleNumber = OsConstants.SubModuleNumber;
            this.MessageCode = 51;
            this.DialogFormat = DialogFormat.DoNotShow;
        }
    }

    /// <summary>
    /// Warning with task name first, then resource name. String and string are the same type in C#.
    /// </summary>
    public class NonPreemptiveTaskReferencesInternalResourceMessage : RawBuilderMessage
    {
        public NonPreemptiveTaskReferencesInternalResourceMessage(String taskName, String resourceName)
            : base(Severity.Warning)
        {
            this.ModuleName = OsConstants.ModuleName;
            this.MainModuleNumber = OsConstants.MainModuleNumber;
            this.SubModuleNumber = OsConstants.SubModuleNumber;
            this.MessageCode = 52;
            this.DialogFormat = DialogFormat.DoNotShow;

            this.AddParameter(taskName);
            this.AddParameter(resourceName);
        }
    }

    /// <summary>
    /// Error naming one resource.
    /// </summary>
    public class LinkedOsResourceIllegalReferenceMessage : RawBuilderMessage
    {
        public LinkedOsResourceIllegalReferenceMessage(String resourceName)
            : base(Severity.Error)
        {
            this.ModuleName = OsConstants.ModuleName;
            this.MainModuleNumber = OsConstants.MainModuleNumber;
            this.SubModuleNumber = OsConstants.SubModuleNumber;
            this.MessageCode = 53;
            this.DialogFormat = DialogFormat.DoNotShow;

            this.AddParameter(resourceName);
        }
    }

    /// <summary>
    /// Error with two parameters of different types, the task name then the stack size.
    /// </summary>
    public class OsTaskStackSizeMustNotBeNegativeMessage : RawBuilderMessage
    {
        public OsTaskStackSizeMustNotBeNegativeMessage(String taskName, int stackSize)
            : base(Severity.Error)
        {
            this.ModuleName = OsConstants.ModuleName;
            this.MainModuleNumber = OsConstants.MainModuleNumber;
            this.SubModuleNumber = OsConstants.SubModuleNumber;
            this.MessageCode = 54;
            this.DialogFormat = DialogFormat.DoNotShow;

            this.AddParameter(taskName);
            // The stack size is passed as an int, not formatted into text here.
            this.AddParameter(stackSize);
        }
    }

    /// <summary>
    /// The offset, a long, is the only parameter. No table or expiry point name is added, so the
    /// message by itself does not say which table holds the repeated offset.
    /// </summary>
    public class OsScheduleTableExpiryPointOffsetNotUniqueMessage : RawBuilderMessage
    {
        public OsScheduleTableExpiryPointOffsetNotUniqueMessage(long offset)
            : base(Severity.Error)
        {
            this.ModuleName = OsConstants.ModuleName;
            this.MainModuleNumber = OsConstants.MainModuleNumber;
            this.SubModuleNumber = OsConstants.SubModuleNumber;
            this.MessageCode = 55;
            this.DialogFormat = DialogFormat.DoNotShow;

            this.AddParameter(offset);
        }
    }
    /// <summary>
    /// Error naming one schedule table.
    /// </summary>
    public class OsScheduleTablesMustHaveAValidCounterReferenceMessage : RawBuilderMessage
    {
        public OsScheduleTablesMustHaveAValidCounterReferenceMessage(string scheduleTableName)
            : base(Severity.Error)
        {
            this.ModuleName = OsConstants.ModuleName;
            this.MainModuleNumber = OsConstants.MainModuleNumber;
            this.SubModuleNumber = OsConstants.SubModuleNumber;
            this.MessageCode = 56;
            this.DialogFormat = DialogFormat.DoNotShow;

            this.AddParameter(scheduleTableName);
        }
    }

    /// <summary>
    /// Error whose single parameter is named alarmName.
    /// </summary>
    public class OsInvalidCallbackFunction : RawBuilderMessage
    {
        public OsInvalidCallbackFunction(string alarmName)
            : base(Severity.Error)
        {
            this.ModuleName = OsConstants.ModuleName;
            this.MainModuleNumber = OsConstants.MainModuleNumber;
            this.SubModuleNumber = OsConstants.SubModuleNumber;
            this.MessageCode = 57;
            this.DialogFormat = DialogFormat.DoNotShow;

            this.AddParameter(alarmName);
        }
    }

    /// <summary>
    /// Parameterless error with code 58.
    /// </summary>
    public  class CodeGenerationError : RawBuilderMessage
    {
        public CodeGenerationError()
            : base(Severity.Error)
        {
            this.ModuleName = OsConstants.ModuleName;
            this.MainModuleNumber = OsConstants.MainModuleNumber;
            this.SubModuleNumber = OsConstants.SubModuleNumber;
            this.MessageCode = 58;
            this.DialogFormat = DialogFormat.DoNotShow;
        }
    }

    /// <summary>
    /// Parameterless error with code 59.
    /// </summary>
    public  class InvalidPlatformSpecification : RawBuilderMessage
    {
        public InvalidPlatformSpecification()
            : base(Severity.Error)
        {
            this.ModuleName = OsConstants.ModuleName;
            this.MainModuleNumber = OsConstants.MainModuleNumber;
            this.SubModuleNumber = OsConstants.SubModuleNumber;
            this.MessageCode = 59;
            this.DialogFormat = DialogFormat.DoNotShow;
        }
    }

    /// <summary>
    /// Info message naming the application mode that was selected.
    /// </summary>
    public  class DefaultApplicationModeSelected : RawBuilderMessage
    {
        public DefaultApplicationModeSelected(string appModeName)
            : base(Severity.Info)
        {
            this.ModuleName = OsConstants.ModuleName;
            this.MainModuleNumber = OsConstants.MainModuleNumber;
            this.SubModuleNumber = OsConstants.SubModuleNumber;
            this.MessageCode = 60;
            this.DialogFormat = DialogFormat.DoNotShow;

            // Unlike every other parameter in this file, the name is passed through
            // MessageParameter.EncodeValueInformation before it is added.
            this.AddParameter(MessageParameter.EncodeValueInformation(appModeName));
        }
    }

    /// <summary>
    /// Parameterless warning with code 61.
    /// </summary>
    public class NoDefaultApplicationModeDefined : RawBuilderMessage
    {
        public NoDefaultApplicationModeDefined()
            : base(Severity.Warning)
        {
            this.ModuleName = OsConstants.ModuleName;
            this.MainModuleNumber = OsConstants.MainModuleNumber;
            this.SubModuleNumber = OsConstants.SubModuleNumber;
            this.MessageCode = 61;
            this.DialogFormat = DialogFormat.DoNotShow;
        }
    }

    /// <summary>
    /// Parameterless warning with code 62. It and code 61 differ only in code.
    /// </summary>
    public class MultipleApplicationModesDefined : RawBuilderMessage
    {
        public MultipleApplicationModesDefined()
            : base(Severity.Warning)
        {
            this.ModuleName = OsConstants.ModuleName;
            this.MainModuleNumber = OsConstants.MainModuleNumber;
            this.SubModuleNumber = OsConstants.SubModuleNumber;
            this.MessageCode = 62;
            this.DialogFormat = DialogFormat.DoNotShow;
        }
    }

    /// <summary>
    /// Error naming one expiry point, the same shape as code 44.
    /// </summary>
    public class OsExpiryPointEventNoValidTask : RawBuilderMessage
    {
        public OsExpiryPointEventNoValidTask(string expName)
            : base(Severity.Error)
        {
            this.ModuleName = OsConstants.ModuleName;
            this.MainModuleNumber = OsConstants.MainModuleNumber;
            this.SubModuleNumber = OsConstants.SubModuleNumber;
            this.MessageCode = 63;
            this.DialogFormat = DialogFormat.DoNotShow;

            this.AddParameter(expName);
        }
    }

    /// <summary>
    /// Error with code 64, the highest in this file, naming one application mode.
    /// </summary>
    public  class ApplicationModeNameNotValidMessage : RawBuilderMessage
    {
        public ApplicationModeNameNotValidMessage(string appModeName)
            : base(Severity.Error)
        {
            this.ModuleName = OsConstants.ModuleName;
            this.MainModuleNumber = OsConstants.MainModuleNumber;
            this.SubModuleNumber = OsConstants.SubModuleNumber;
            this.MessageCode = 64;
            this.DialogFormat = DialogFormat.DoNotShow;

            this.AddParameter(appModeName);
        }
    }
}
