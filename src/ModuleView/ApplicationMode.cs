using System;
using System.Collections.Generic;
using System.Linq;
using torneTec;
using torneTec.Selvoro.Common.Plugins.OsCodeGenerator.Definition;
using torneTec.Selvoro.Common.Plugins.OsCodeGenerator.Messages;

namespace torneTec.Selvoro.Common.Plugins.OsCodeGenerator.ModuleView
{
	/// <summary>
	/// Represents an application mode, i.&#160;e. a state of the OSEK OS which
	/// could be used to increase efficiency or reuse of application
	/// components.<para/>
	/// Valid values for <see cref="IViewItemBase.Name"/> in the view are <b>
	/// OSDEFAULTAPPMODE</b> and others depending on the OS configuration.
	/// </summary>
	class ApplicationMode : ViewItemBase, IApplicationMode
	{
		#region Constants

		/// <summary>
		/// A constant for the OSEK AUTOSAR standard name for the default
		/// application mode.
		/// </summary>
		internal const string OsekDefaultAppModeName = "OSDEFAULTAPPMODE";

		#endregion

		#region Fields

		/// <summary>
		/// The module view builder.
		/// </summary>
		readonly ModuleViewBuilder moduleViewBuilder;

		/// <summary>
		/// The application mode.
		/// </summary>
		readonly IOsAppMode appMode;

		#endregion

		#region IApplicationMode members

		/// <summary>
		/// Gets a value indicating whether the current application mode is
		/// the default application mode.
		/// </summary>
		public Boolean IsDefaultApplicationMode { get; private set; }

		/// <summary>
		/// Gets a collection of the alarms which are activated automatically
		/// in the current application mode.
		/// </summary>
		public IEnumerable<IAlarm> AutostartedAlarms { get; private set; }

		/// <summary>
		/// Gets a collection of the tasks which are activated automatically
		/// in the current application mode.
		/// </summary>
		public IEnumerable<ITask> AutostartedTasks { get; private set; }

		/// <summary>
		/// Gets a collection of the schedule tables which are synchronised
		/// automatically in the current application mode.
		/// </summary>
		public IEnumerable<IScheduleTable> AutostartedScheduleTables { get; private set; }

		#endregion

		#region Constructor

		/// <summary>
		/// Initializes a new instance of the <see cref="ApplicationMode"/> class.
		/// </summary>
		/// <param name="appMode">
		/// The application mode.
		/// </param>
		/// <param name="moduleViewBuilder">
		/// The module view builder.
		/// </param>
		public ApplicationMode(IOsAppMode appMode, ModuleViewBuilder moduleViewBuilder)
			: base(appMode)
		{
			// The builder is kept so that Initialize can resolve references later, after every
			// view item exists.
			this.appMode = appMode;
			this.moduleViewBuilder = moduleViewBuilder;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="ApplicationMode"/> class
		/// for setting up the NO_APPMODE pseudo application mode.
		/// </summary>
		/// <param name="name">
		/// The name of the application mode.
		/// </param>
		ApplicationMode(String name)
			: base(null)
		{
			// The pseudo mode has no configuration item behind it, so the name is set directly and
			// the id is fixed at 0.
			Name = name;
			ItemId = 0;
		}

		#endregion

		#region Operations

		/// <summary>
		/// This method initializes the current object and the connected
		/// objects of the module view.
		/// </summary>
		public override void Initialize()
		{
			// The id depends on the position of OSDEFAULTAPPMODE in the configuration, so it must
			// be computed before anything reads ItemId.
			this.ItemId = this.DetermineApplicationModeId(this.appMode);
			this.AutostartedAlarms = this.DetermineAutostartedAlarms(this.appMode, this.moduleViewBuilder);
			this.AutostartedTasks = this.DetermineAutostartedTasks(this.appMode, this.moduleViewBuilder);
			this.AutostartedScheduleTables = this.DetermineAutostartedScheduleTables(this.appMode, this.moduleViewBuilder);
			// This flag is set from the name only; SetAsDefaultApplicationMode can also set it for
			// a mode with another name, and running Initialize again would reset it from the name.
			this.IsDefaultApplicationMode = this.CheckNameForDefaultApplicationMode();
		}

		#endregion

		#region Instances

		/// <summary>
		/// Gets an instance of a "no application mode". Can be used for autostarting /
		/// releasing schedule tables which are automatically synchronized / released when
		/// the OS is initializated.
		/// </summary>
		public static readonly IApplicationMode NoApplicationMode = new ApplicationMode("NOAPPMODE");

		/// <summary>
		/// Sets the specified application mode as the default OSEK application mode.
		/// </summary>
		/// <param name="newDefaultApplicationMode">
		/// The application mode to be marked as the default application mode.
		/// </param>
		internal static void SetAsDefaultApplicationMode(IApplicationMode newDefaultApplicationMode)
		{
			// Only concrete ApplicationMode instances can be marked; any other IApplicationMode is
			// silently left unchanged.
			if (newDefaultApplicationMode is ApplicationMode)
			{
				((ApplicationMode)newDefaultApplicationMode).IsDefaultApplicationMode = true;
			}
		}

		#endregion

		/// <summary>
		/// Checks whether the name of the current application mode
		/// corresponds to the name of the OSEK AUTOSAR default
		/// application mode.
		/// </summary>
		bool CheckNameForDefaultApplicationMode()
		{
			// The comparison is case sensitive, so "osdefaultappmode" does not count as the
			// default mode.
			return System.String.Equals(this.Name, OsekDefaultAppModeName,
				System.StringComparison.InvariantCulture
			);
		}

		/// <summary>
		/// A method for determining the index of the application mode.<para />
		/// Note that there is no one-to-one numbering of application modes.
		/// Some application modes get numbered 0 (NO_APPMODE) or 1 (OSDEFAULTAPPMODE).
		/// This may introduce other application modes to be numbered 0
		/// when they are alphabetically located in front of either
		/// NO or OSDEFAULTAPPMODE in the model. So we search for them
		/// and add the correct offset to the index.
		/// </summary>
		byte DetermineApplicationModeId(IOsAppMode applicationMode)
		{
			// get the original index
			int origIndex = this.moduleViewBuilder.Configuration.OsAppMode.IndexOf(applicationMode);

			// the default application mode always gets numbered 0
			if (this.CheckNameForDefaultApplicationMode())
			{
				// OSDEFAULTAPPMODE always gets 0 here, wherever it stands in the list.
				return 0;
			}

			// check whether we got an OSDEFAULTAPPMODE defined ...
			IOsAppMode defaultAppMode = this.moduleViewBuilder.Configuration.OsAppMode
				.FirstOrDefault(item => System.String.Equals(item.GetName(), OsekDefaultAppModeName,
					System.StringComparison.InvariantCulture));
			// Without an OSDEFAULTAPPMODE in the configuration, the list index is used unchanged.
			if (defaultAppMode != null)
			{
				// ... and increment the computed index when the
				// other appmode is defined before the OSDEFAULTAPPMODE
				int otherIndex = this.moduleViewBuilder.Configuration.OsAppMode.IndexOf(defaultAppMode);
				// Modes listed before OSDEFAULTAPPMODE move up by one so they do not clash with
				// its 0. Example: with [A, OSDEFAULTAPPMODE, B], A gets 1, the default gets 0 and
				// B keeps 2.
				if (otherIndex > origIndex)
				{
					// Convert.ToByte below throws OverflowException when the index goes above 255.
					origIndex++;
				}
			}

			// return the original index
			return Convert.ToByte(origIndex);
		}

		/// <summary>
		/// A method for determining a list of schedule tables which
		/// are autostarted in a given application mode.
		/// </summary>
		IEnumerable<IScheduleTable> DetermineAutostartedScheduleTables(IOsAppMode applicationMode,
			ModuleViewBuilder builder)
		{
			// References are resolved in configuration order, and duplicates are kept as often as
			// they are listed.
			IList<IScheduleTable> tables = new List<IScheduleTable>();

			// for each refp
			foreach (string refp in applicationMode.OsScheduleTableRef)
			{
				// solve the reference
				IScheduleTable table = builder.GetScheduleTable(refp, applicationMode);
				// Whatever GetScheduleTable returns, including null, is added without a check.
				tables.Add(table);
			}
			return tables;
		}

		/// <summary>
		/// A method for determining a list of tasks which
		/// are autostarted in a given application mode.
		/// </summary>
		IEnumerable<ITask> DetermineAutostartedTasks(IOsAppMode applicationMode,
			ModuleViewBuilder builder)
		{
			// An empty OsTaskRef gives an empty list rather than null.
			IList<ITask> tasks = new List<ITask>();

			// for each refp
			foreach (string refp in applicationMode.OsTaskRef)
			{
				// solve the reference
				ITask task = builder.GetTask(refp, applicationMode);
				tasks.Add(task);
			}
			return tasks;
		}

		/// <summary>
		/// A method for determining a list of alarms which
		/// are autostarted in a given application mode.
		/// </summary>
		IEnumerable<IAlarm> DetermineAutostartedAlarms(IOsAppMode applicationMode,
			ModuleViewBuilder builder)
		{
			// The alarm list is built from OsAlarmRef.
			IList<IAlarm> alarms = new List<IAlarm>();

			// for each refp
			foreach (string refp in applicationMode.OsAlarmRef)
			{
				// solve the reference
				IAlarm alarm = builder.GetAlarm(refp, applicationMode);
				alarms.Add(alarm);
			}
			return alarms;
		}

	}
}
