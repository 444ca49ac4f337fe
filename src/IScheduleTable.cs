namespace torneTec.Selvoro.Common.Plugins.OsCodeGenerator
{
	using System.Collections.Generic;

	/// <summary>
	/// View of an operating system schedule table.
	/// </summary>
	public interface IScheduleTable : IViewItemBase
	{
		/// <summary>
		/// Gets the expiry points keyed by their offset.
		/// </summary>
		/// <value>The expiry points.</value>
		IEnumerable<KeyValuePair<ulong, IExpiryPoint>> ExpiryPoints { get; }

		/// <summary>
		/// Gets the number of expiry points.
		/// </summary>
		/// <value>The number of expiry points.</value>
		uint NumberOfExpiryPoints { get; }

		/// <summary>
		/// Gets the expiry point index.
		/// </summary>
		/// <value>The expiry point index.</value>
		int ExpiryPointIndex { get; }

		/// <summary>
		/// Gets the synchronization strategies.
		/// </summary>
		/// <value>The synchronization strategies.</value>
		IEnumerable<IScheduleTableSynchronisation> SynchronizationStrategies { get; }

		/// <summary>
		/// Gets the referenced counter.
		/// </summary>
		/// <value>The referenced counter.</value>
		ICounter ReferencedCounter { get; }

		/// <summary>
		/// Gets the duration.
		/// </summary>
		/// <value>The duration.</value>
		uint Duration { get; }

		/// <summary>
		/// Gets a value indicating whether the schedule table is repeating.
		/// </summary>
		/// <value><c>True</c> if repeating, otherwise <c>False</c>.</value>
		bool IsRepeating { get; }

		/// <summary>
		/// Gets the autostarts.
		/// </summary>
		/// <value>The autostarts.</value>
		IEnumerable<IScheduleTableAutostart> Autostarts { get; }
	}
}
