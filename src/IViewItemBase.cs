namespace torneTec.Selvoro.Common.Plugins.OsCodeGenerator
{
	/// <summary>
	/// Base interface of all operating system view items.
	/// </summary>
	public interface IViewItemBase
	{
		/// <summary>
		/// Gets the item name.
		/// </summary>
		/// <value>The name.</value>
		string Name { get; }

		/// <summary>
		/// Gets the item id.
		/// </summary>
		/// <value>The item id.</value>
		uint ItemId { get; }
	}
}
