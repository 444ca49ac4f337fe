namespace torneTec.Selvoro.Common.Plugins.OsCodeGenerator
{
	/// <summary>
	/// View of an operating system resource.
	/// </summary>
	public interface IResource : IViewItemBase
	{
		/// <summary>
		/// Gets the calculated resource priority.
		/// </summary>
		/// <value>The calculated resource priority.</value>
		uint CalculatedResourcePriority { get; }

		/// <summary>
		/// Gets the linked resource.
		/// </summary>
		/// <value>The linked resource.</value>
		IResource LinkedResource { get; }

		/// <summary>
		/// Gets a value indicating whether this resource is internal.
		/// </summary>
		/// <value><c>True</c> if internal, <c>False</c> if standard, <c>null</c> if linked.</value>
		bool? IsInternalResource { get; }

		/// <summary>
		/// Gets the highest priority task acquiring this resource.
		/// </summary>
		/// <value>The highest task acquiring.</value>
		ITask HighestTaskAcquiring { get; }

		/// <summary>
		/// Gets the resource type.
		/// </summary>
		/// <returns>The resource type.</returns>
		string GetResourceType();
	}
}
