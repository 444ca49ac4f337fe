namespace torneTec.Selvoro.Common.Plugins.OsCodeGenerator
{
	/// <summary>
	/// Defines the action that is performed when an alarm expires.
	/// </summary>
	public enum AlarmActionType : uint
	{
		/// <summary>
		/// No valid action.
		/// </summary>
		Invalid = 0U,

		/// <summary>
		/// Activates a task.
		/// </summary>
		TriggerTask = 1U,

		/// <summary>
		/// Sets an event.
		/// </summary>
		SetEvent = 2U,

		/// <summary>
		/// Calls a function.
		/// </summary>
		CallFunction = 3U,

		/// <summary>
		/// Increments a counter.
		/// </summary>
		IncrementCounter = 4U
	}
}
