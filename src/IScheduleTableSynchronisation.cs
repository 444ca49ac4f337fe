namespace torneTec.Selvoro.Common.Plugins.OsCodeGenerator
{
	/// <summary>
	/// View of a schedule table synchronization strategy.
	/// </summary>
	public interface IScheduleTableSynchronisation : IViewItemBase
	{
		/// <summary>
		/// Gets a value indicating whether the schedule table is explicitly synchronizing.
		/// </summary>
		/// <value><c>True</c> if explicit, <c>False</c> if implicit, <c>null</c> if none.</value>
		bool? IsExplicitlySynchronizing { get; }

		/// <summary>
		/// Gets the explicit synchronizing precision.
		/// </summary>
		/// <value>The precision.</value>
		ulong ExplicitSynchronizingPrecision { get; }

		/// <summary>
		/// Gets the synchronization type.
		/// </summary>
		/// <value>The synchronization type.</value>
		string SynchronizationType { get; }
	}
}
