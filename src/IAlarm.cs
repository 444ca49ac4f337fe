namespace torneTec.Selvoro.Common.Plugins.OsCodeGenerator
{
	using System.Collections.Generic;

	/// <summary>
	/// View of an operating system alarm.
	/// </summary>
	public interface IAlarm : IViewItemBase
	{
		/// <summary>
		/// Gets the counter the alarm is assigned to.
		/// </summary>
		/// <value>The referenced counter.</value>
		ICounter ReferencedCounter { get; }

		/// <summary>
		/// Gets the event set by the alarm.
		/// </summary>
		/// <value>The event to set.</value>
		IEvent EventToSet { get; }

		/// <summary>
		/// Gets the task triggered by the alarm.
		/// </summary>
		/// <value>The task to trigger.</value>
		ITask TaskToTrigger { get; }

		/// <summary>
		/// Gets the counter incremented by the alarm.
		/// </summary>
		/// <value>The counter to increment.</value>
		ICounter CounterToIncrement { get; }

		/// <summary>
		/// Gets the kind of action performed by the alarm.
		/// </summary>
		/// <value>The action kind.</value>
		AlarmActionType ActionKind { get; }

		/// <summary>
		/// Gets the function executed by the alarm.
		/// </summary>
		/// <value>The function name.</value>
		string FunctionToExecute { get; }

		/// <summary>
		/// Gets the autostarts of the alarm.
		/// </summary>
		/// <value>The autostarts.</value>
		IEnumerable<IAlarmAutostart> Autostarts { get; }

		/// <summary>
		/// Validates this alarm.
		/// </summary>
		void Validate();
	}
}
