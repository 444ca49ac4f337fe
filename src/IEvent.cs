namespace torneTec.Selvoro.Common.Plugins.OsCodeGenerator
{
	/// <summary>
	/// View of an operating system event.
	/// </summary>
	public interface IEvent : IViewItemBase
	{
		/// <summary>
		/// Gets the event mask.
		/// </summary>
		/// <value>The event mask.</value>
		ulong EventMask { get; }
	}
}
