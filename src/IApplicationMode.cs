namespace torneTec.Selvoro.Common.Plugins.OsCodeGenerator
{
	using System.Collections.Generic;

	/// <summary>
	/// View of an operating system application mode.
	/// </summary>
	public interface IApplicationMode : IViewItemBase
	{
		/// <summary>
		/// Gets a value indicating whether this instance is the default application mode.
		/// </summary>
		/// <value><c>True</c> if this instance is the default application mode, otherwise <c>False</c>.</value>
		bool IsDefaultApplicationMode { get; }

		/// <summary>
		/// Gets the alarms that are auto started by this application mode.
		/// </summary>
		/// <value>The auto started alarms.</value>
		IEnumerable<IAlarm> AutostartedAlarms { get; }

		/// <summary>
		/// Gets the tasks that are auto started by this application mode.
		/// </summary>
		/// <value>The auto started tasks.</value>
		IEnumerable<ITask> AutostartedTasks { get; }

		/// <summary>
		/// Gets the schedule tables that are auto started by this application mode.
		/// </summary>
		/// <value>The auto started schedule tables.</value>
		IEnumerable<IScheduleTable> AutostartedScheduleTables { get; }
	}
}
