namespace torneTec.Selvoro.Common.Plugins.OsCodeGenerator
{
	using System.Collections.Generic;

	/// <summary>
	/// View of an operating system task.
	/// </summary>
	public interface ITask : IViewItemBase
	{
		/// <summary>
		/// Gets a value indicating whether the task may be preempted.
		/// </summary>
		/// <value><c>True</c> if preemption is allowed, otherwise <c>False</c>.</value>
		bool AllowPreemption { get; }

		/// <summary>
		/// Gets the priority.
		/// </summary>
		/// <value>The priority.</value>
		uint Priority { get; }

		/// <summary>
		/// Gets the maximum number of allowed activations.
		/// </summary>
		/// <value>The maximum number of allowed activations.</value>
		uint MaximumNumberOfAllowedActivations { get; }

		/// <summary>
		/// Gets the stack size.
		/// </summary>
		/// <value>The stack size.</value>
		uint StackSize { get; }

		/// <summary>
		/// Gets the events of the task.
		/// </summary>
		/// <value>The events.</value>
		IEnumerable<IEvent> Events { get; }

		/// <summary>
		/// Gets the resources of the task.
		/// </summary>
		/// <value>The resources.</value>
		IEnumerable<IResource> Resources { get; }

		/// <summary>
		/// Gets the application modes the task is auto started in.
		/// </summary>
		/// <value>The autostart application modes.</value>
		IEnumerable<IApplicationMode> AutostartApplicationModes { get; }

		/// <summary>
		/// Gets the sample times per application mode.
		/// </summary>
		/// <value>The sample times per application mode.</value>
		IEnumerable<KeyValuePair<IApplicationMode, double>> SampleTimesPerApplicationMode { get; }

		/// <summary>
		/// Gets a value indicating whether the task is available for measurement.
		/// </summary>
		/// <value><c>True</c> if available for measurement, otherwise <c>False</c>.</value>
		bool IsAvailableForMeasurement { get; }

		/// <summary>
		/// Gets the raster id.
		/// </summary>
		/// <value>The raster id.</value>
		int RasterId { get; }
	}
}
