namespace torneTec.Selvoro.Common.Plugins.OsCodeGenerator
{
	using System.Collections.Generic;

	/// <summary>
	/// View of a schedule table expiry point.
	/// </summary>
	public interface IExpiryPoint : IViewItemBase
	{
		/// <summary>
		/// Gets the event index.
		/// </summary>
		/// <value>The event index.</value>
		uint IndexEvent { get; }

		/// <summary>
		/// Gets the task index.
		/// </summary>
		/// <value>The task index.</value>
		uint IndexTask { get; }

		/// <summary>
		/// Gets the events set at this expiry point.
		/// </summary>
		/// <value>The events to set.</value>
		IEnumerable<IEvent> EventsToSet { get; }

		/// <summary>
		/// Gets the tasks activated at this expiry point.
		/// </summary>
		/// <value>The tasks to activate.</value>
		IEnumerable<ITask> TasksToActivate { get; }

		/// <summary>
		/// Gets the tasks associated with the events to set.
		/// </summary>
		/// <value>The event associated tasks.</value>
		IEnumerable<ITask> EventAssociatedTasks { get; }

		/// <summary>
		/// Gets the offset.
		/// </summary>
		/// <value>The offset.</value>
		ulong Offset { get; }

		/// <summary>
		/// Gets the maximum advance.
		/// </summary>
		/// <value>The maximum advance.</value>
		ulong MaximumAdvance { get; }

		/// <summary>
		/// Gets the maximum retard.
		/// </summary>
		/// <value>The maximum retard.</value>
		ulong MaximumRetard { get; }
	}
}
