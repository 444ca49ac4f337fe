namespace torneTec.Selvoro.Common.Plugins.OsCodeGenerator
{
	using System.Collections.Generic;

	/// <summary>
	/// View of an operating system used for code generation.
	/// </summary>
	public interface IOperatingSystemView
	{
		/// <summary>
		/// Gets the tasks.
		/// </summary>
		/// <value>The tasks.</value>
		IEnumerable<ITask> Tasks { get; }

		/// <summary>
		/// Gets the counters.
		/// </summary>
		/// <value>The counters.</value>
		IEnumerable<ICounter> Counters { get; }

		/// <summary>
		/// Gets the alarms.
		/// </summary>
		/// <value>The alarms.</value>
		IEnumerable<IAlarm> Alarms { get; }

		/// <summary>
		/// Gets the schedule tables.
		/// </summary>
		/// <value>The schedule tables.</value>
		IEnumerable<IScheduleTable> ScheduleTables { get; }

		/// <summary>
		/// Gets the expiry points.
		/// </summary>
		/// <value>The expiry points.</value>
		IEnumerable<IExpiryPoint> ExpiryPoints { get; }

		/// <summary>
		/// Gets the resources.
		/// </summary>
		/// <value>The resources.</value>
		IEnumerable<IResource> Resources { get; }

		/// <summary>
		/// Gets the events.
		/// </summary>
		/// <value>The events.</value>
		IEnumerable<IEvent> Events { get; }

		/// <summary>
		/// Gets the application modes.
		/// </summary>
		/// <value>The application modes.</value>
		IEnumerable<IApplicationMode> ApplicationModes { get; }

		/// <summary>
		/// Gets the operating system configuration.
		/// </summary>
		/// <value>The configuration.</value>
		IOperatingSystemConfiguration Configuration { get; }

		/// <summary>
		/// Gets the system timer.
		/// </summary>
		/// <value>The system timer.</value>
		ICounter SystemTimer { get; }

		/// <summary>
		/// Gets the default application mode.
		/// </summary>
		/// <value>The default application mode.</value>
		IApplicationMode DefaultApplicationMode { get; }

		/// <summary>
		/// Gets a value indicating whether explicitly synchronizing schedule tables exist.
		/// </summary>
		/// <value><c>True</c> if explicitly synchronizing schedule tables exist, otherwise <c>False</c>.</value>
		bool HasExplicitlySynchronizingScheduleTables { get; }

		/// <summary>
		/// Gets the basic sample rate task of the specified application mode.
		/// </summary>
		/// <param name="applicationMode">The application mode.</param>
		/// <returns>The basic sample rate task.</returns>
		ITask GetBasicSampleRateTask(IApplicationMode applicationMode);

		/// <summary>
		/// Gets the number of schedule table event settings.
		/// </summary>
		/// <returns>The number of event settings.</returns>
		int GetNumberOfScheduleTableEventSettings();

		/// <summary>
		/// Gets the number of schedule table task activations.
		/// </summary>
		/// <returns>The number of task activations.</returns>
		int GetNumberOfScheduleTableTaskActivations();
	}
}
