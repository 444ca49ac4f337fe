namespace torneTec.Selvoro.Common.Plugins.OsCodeGenerator
{
	using System.Collections.Generic;

	/// <summary>
	/// View of an operating system counter.
	/// </summary>
	public interface ICounter : IViewItemBase
	{
		/// <summary>
		/// Gets the schedule tables this counter is connected to.
		/// </summary>
		/// <value>The connected schedule tables.</value>
		IEnumerable<IScheduleTable> ConnectedScheduleTables { get; }

		/// <summary>
		/// Gets the maximum allowed value.
		/// </summary>
		/// <value>The maximum value.</value>
		uint MaximumValue { get; }

		/// <summary>
		/// Gets the schedule table index.
		/// </summary>
		/// <value>The schedule table index.</value>
		uint ScheduleTableIndex { get; }

		/// <summary>
		/// Gets a value indicating whether this counter is the system timer.
		/// </summary>
		/// <value><c>True</c> if this counter is the system timer, otherwise <c>False</c>.</value>
		bool IsSystemTimer { get; }

		/// <summary>
		/// Gets a value indicating whether this counter is a software counter.
		/// </summary>
		/// <value><c>True</c> if this counter is a software counter, otherwise <c>False</c>.</value>
		bool IsSoftwareCounter { get; }

		/// <summary>
		/// Gets a value indicating whether this counter is an ignored hardware counter.
		/// </summary>
		/// <value><c>True</c> if this counter is an ignored hardware counter, otherwise <c>False</c>.</value>
		bool IsIgnoredHardwareCounter { get; }

		/// <summary>
		/// Gets the counter time resolution.
		/// </summary>
		/// <value>The time resolution.</value>
		double TimeResolution { get; }

		/// <summary>
		/// Gets the minimum cycle.
		/// </summary>
		/// <value>The minimum cycle.</value>
		uint MinimumCycle { get; }

		/// <summary>
		/// Gets the ticks per base time.
		/// </summary>
		/// <value>The ticks per base time.</value>
		uint TicksPerBaseTime { get; }

		/// <summary>
		/// Gets the alarms triggered by this counter.
		/// </summary>
		/// <value>The triggered alarms.</value>
		IEnumerable<IAlarm> TriggeredAlarms { get; }

		/// <summary>
		/// Sets this counter as ignored.
		/// </summary>
		void Ignore();
	}
}
