using torneTec.Selvoro.Common.Libraries.BuilderCore.Messages;
using torneTec.Selvoro.Common.Libraries.SelvoroTypes;
using torneTec.Selvoro.Common.Plugins.OsCodeGenerator.Definition;


namespace torneTec.Selvoro.Common.Plugins.OsCodeGenerator.Messages
{
	/// <summary>
	/// Indicates that the EcuConfigurationModel of the AUTOSAR OSEK OS is corrupt.
	/// </summary>
	public class OsConfigCorrupt : RawBuilderMessage
	{
		#region Constructor

		/// <summary>
		/// The module and submodule numbers together with MessageCode identify the message; each
		/// code must stay unique within submodule 1420.
		/// </summary>
		public OsConfigCorrupt()
			: base(Severity.ERROR)
		{
			// taken from the matrix
			this.ModuleName = OsConstants.ModuleName;
			// Every message in this file uses module 99 and submodule 1420, and only MessageCode
			// tells them apart.
			this.MainModuleNumber = OsConstants.MainModuleNumber;
			this.SubModuleNumber = OsConstants.SubModuleNumber;
			this.MessageCode = 1;
			this.DialogFormat = DialogFormat.normal;
		}

		#endregion
	}

	/// <summary>
	/// Indicates that the AUTOSAR OSEK OS configuration contains no counter.
	/// </summary>
	public class OsNoCounterSpecified : RawBuilderMessage
	{
		#region Constructor

		public OsNoCounterSpecified()
			: base(Severity.ERROR)
		{
			// taken from the matrix
			this.ModuleName = OsConstants.ModuleName;
			this.MainModuleNumber = OsConstants.MainModuleNumber;
			this.SubModuleNumber = OsConstants.SubModuleNumber;
			this.MessageCode = 2;
			this.DialogFormat = DialogFormat.normal;
		}

		#endregion
	}

	/// <summary>
	/// Indicates that the AUTOSAR OSEK OS configuration model contains no tasks.
	/// </summary>
	public class OsNoTaskSpecified : RawBuilderMessage
	{
		#region Constructor

		public OsNoTaskSpecified()
			: base(Severity.ERROR)
		{
			// taken from the matrix
			this.ModuleName = OsConstants.ModuleName;
			this.MainModuleNumber = OsConstants.MainModuleNumber;
			this.SubModuleNumber = OsConstants.SubModuleNumber;
			this.MessageCode = 3;
			this.DialogFormat = DialogFormat.normal;
		}

		#endregion
	}

	/// <summary>
	/// Indicates that no counter is specified for the OSEK OS alarm.
	/// </summary>
	public class OsAlarmCounterNotVaild : RawBuilderMessage
	{
		#region Constructor

		public OsAlarmCounterNotVaild(string alarm)
			: base(Severity.ERROR)
		{
			// taken from the matrix
			this.ModuleName = OsConstants.ModuleName;
			this.MainModuleNumber = OsConstants.MainModuleNumber;
			this.SubModuleNumber = OsConstants.SubModuleNumber;
			this.MessageCode = 4;
			this.DialogFormat = DialogFormat.normal;
			// Parameters are passed in order, so the alarm name is the first placeholder in the
			// message.
			this.AddParameter(alarm);
		}

		#endregion
	}

	/// <summary>
	/// Indicates that the specified alarm time exceeds the maximum
	/// allowed counter value of the specified counter.
	/// </summary>
	public class OsAlarmTimeBiggerCounterMax : RawBuilderMessage
	{
		#region Constructor

		public OsAlarmTimeBiggerCounterMax(string alarm, string counter)
			: base(Severity.ERROR)
		{
			// taken from the matrix
			this.ModuleName = OsConstants.ModuleName;
			this.MainModuleNumber = OsConstants.MainModuleNumber;
			this.SubModuleNumber = OsConstants.SubModuleNumber;
			this.MessageCode = 5;
			this.DialogFormat = DialogFormat.normal;
			this.AddParameter(alarm);
			// The counter name is the second parameter and must follow the alarm name.
			this.AddParameter(counter);
		}

		#endregion
	}

	/// <summary>
	/// Indicates that the specified cycle value exceeds the maximum
	/// allowed counter value of the specified counter.
	/// </summary>
	public class OsAlarmCycleBiggerCounterMax : RawBuilderMessage
	{
		#region Constructor

		public OsAlarmCycleBiggerCounterMax(string alarm, string counter)
			: base(Severity.ERROR)
		{
			// taken from the matrix
			this.ModuleName = OsConstants.ModuleName;
			this.MainModuleNumber = OsConstants.MainModuleNumber;
			this.SubModuleNumber = OsConstants.SubModuleNumber;
			this.MessageCode = 6;
			this.DialogFormat = DialogFormat.normal;
			this.AddParameter(alarm);
			// The order of parameters matches the message text: the alarm first, then the counter.
			this.AddParameter(counter);
		}

		#endregion
	}

	/// <summary>
	/// Indicates that the OSEK OS alarm has no task specified.
	/// </summary>
	public class OsAlarmTaskNotValid : RawBuilderMessage
	{
		#region Constructor

		public OsAlarmTaskNotValid(string alarm)
			: base(Severity.ERROR)
		{
			// taken from the matrix
			this.ModuleName = OsConstants.ModuleName;
			this.MainModuleNumber = OsConstants.MainModuleNumber;
			this.SubModuleNumber = OsConstants.SubModuleNumber;
			this.MessageCode = 7;
			this.DialogFormat = DialogFormat.normal;
			this.AddParameter(alarm);
		}

		#endregion
	}

	/// <summary>
	/// Indicates that the OSEK OS alarm has no task event specified.
	/// </summary>
	public class OsAlarmTaskEventNotValid : RawBuilderMessage
	{
		#region Constructor

		public OsAlarmTaskEventNotValid(string alarm)
			: base(Severity.ERROR)
		{
			// taken from the matrix
			this.ModuleName = OsConstants.ModuleName;
			this.MainModuleNumber = OsConstants.MainModuleNumber;
			this.SubModuleNumber = OsConstants.SubModuleNumber;
			this.MessageCode = 8;
			this.DialogFormat = DialogFormat.normal;
			this.AddParameter(alarm);
		}

		#endregion
	}

	/// <summary>
	/// Indicates that the OSEK OS alarm has no proper action specified.
	/// </summary>
	public class OsAlarmActionCorrupt : RawBuilderMessage
	{
		#region Constructor

		public OsAlarmActionCorrupt(string alarm)
			: base(Severity.ERROR)
		{
			// taken from the matrix
			this.ModuleName = OsConstants.ModuleName;
			this.MainModuleNumber = OsConstants.MainModuleNumber;
			this.SubModuleNumber = OsConstants.SubModuleNumber;
			this.MessageCode = 9;
			this.DialogFormat = DialogFormat.normal;
			this.AddParameter(alarm);
		}
		#endregion
	}

	/// <summary>
	/// Indicates that the schedule table does not name exactly one
	/// counter reference to be driven.
	/// </summary>
	public class OsSchedTblNotValidCounter : RawBuilderMessage
	{
		#region Constructor

		public OsSchedTblNotValidCounter(string scheduleTable)
			: base(Severity.ERROR)
		{
			// taken from the matrix
			this.ModuleName = OsConstants.ModuleName;
			this.MainModuleNumber = OsConstants.MainModuleNumber;
			this.SubModuleNumber = OsConstants.SubModuleNumber;
			this.MessageCode = 10;
			this.DialogFormat = DialogFormat.normal;
			// The same message is also raised when the counter reference is empty or whitespace.
			this.AddParameter(scheduleTable);
		}

		#endregion
	}

	/// <summary>
	/// Indicates that the specified duration of the schedule table
	/// exceeds the maximum allowed counter value of the specified counter.
	/// </summary>
	public class OsSchedTblWrongDuration : RawBuilderMessage
	{
		#region Constructor

		public OsSchedTblWrongDuration(string schedTbl, string counter)
			: base(Severity.ERROR)
		{
			// taken from the matrix
			this.ModuleName = OsConstants.ModuleName;
			this.MainModuleNumber = OsConstants.MainModuleNumber;
			this.SubModuleNumber = OsConstants.SubModuleNumber;
			this.MessageCode = 11;
			this.DialogFormat = DialogFormat.normal;
			this.AddParameter(schedTbl);
			// The schedule table name comes first and the counter name second.
			this.AddParameter(counter);
		}

		#endregion
	}

	/// <summary>
	/// Indicates that the schedule table has no expiry point specified.
	/// </summary>
	public class OsSchedTblNoExpiryPoint : RawBuilderMessage
	{
		#region Constructor

		public OsSchedTblNoExpiryPoint(string schedTbl)
			: base(Severity.ERROR)
		{
			// taken from the matrix
			this.ModuleName = OsConstants.ModuleName;
			this.MainModuleNumber = OsConstants.MainModuleNumber;
			this.SubModuleNumber = OsConstants.SubModuleNumber;
			this.MessageCode = 12;
			this.DialogFormat = DialogFormat.normal;
			this.AddParameter(schedTbl);
		}

		#endregion
	}

	/// <summary>
	/// Indicates that the expiry point has more than just one
	/// adjustable expiry point specified with advance and retard values.
	/// </summary>
	public class OsExpiryPointMoreAdvRet : RawBuilderMessage
	{
		#region Constructor

		/// <summary>
		/// This is a warning, so the build goes on and the first adjustable entry is used.
		/// </summary>
		public OsExpiryPointMoreAdvRet(string expirypnt)
			: base(Severity.WARNING)
		{
			// taken from the matrix
			this.ModuleName = OsConstants.ModuleName;
			this.MainModuleNumber = OsConstants.MainModuleNumber;
			this.SubModuleNumber = OsConstants.SubModuleNumber;
			this.MessageCode = 13;
			this.DialogFormat = DialogFormat.normal;
			this.AddParameter(expirypnt);
		}

		#endregion
	}

	/// <summary>
	/// Indicates that the expiry point has neither an event nor a task specified.
	/// </summary>
	public class OsExpiryPointNoTaskEvent : RawBuilderMessage
	{
		#region Constructor

		/// <summary>
		/// This is a warning, since an expiry point with nothing to do is still processed.
		/// </summary>
		public OsExpiryPointNoTaskEvent(string expirypoint)
			: base(Severity.WARNING)
		{
			// taken from the matrix
			this.ModuleName = OsConstants.ModuleName;
			this.MainModuleNumber = OsConstants.MainModuleNumber;
			this.SubModuleNumber = OsConstants.SubModuleNumber;
			this.MessageCode = 14;
			this.DialogFormat = DialogFormat.normal;
			this.AddParameter(expirypoint);
		}

		#endregion
	}
}
