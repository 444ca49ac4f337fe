namespace torneTec.Selvoro.Common.Plugins.OsCodeGenerator
{
	using System.Collections.Generic;

	/// <summary>
	/// View of a schedule table autostart.
	/// </summary>
	public interface IScheduleTableAutostart
	{
		/// <summary>
		/// Gets a value indicating whether the start is synchronous.
		/// </summary>
		/// <value><c>True</c> if synchronous, otherwise <c>False</c>.</value>
		bool StartSynchronous { get; }

		/// <summary>
		/// Gets a value indicating whether the start time is relative.
		/// </summary>
		/// <value><c>True</c> if relative, otherwise <c>False</c>.</value>
		bool StartTimeRelative { get; }

		/// <summary>
		/// Gets the autostart offset.
		/// </summary>
		/// <value>The autostart offset.</value>
		ulong AutoStartOffset { get; }

		/// <summary>
		/// Gets the application modes the autostart is performed in.
		/// </summary>
		/// <value>The referenced application modes.</value>
		IEnumerable<IApplicationMode> ReferencedApplicationModes { get; }
	}
}
