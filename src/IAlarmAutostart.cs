namespace torneTec.Selvoro.Common.Plugins.OsCodeGenerator
{
	using System.Collections.Generic;

	/// <summary>
	/// View of an alarm autostart.
	/// </summary>
	public interface IAlarmAutostart
	{
		/// <summary>
		/// Gets a value indicating whether the autostart is absolute.
		/// </summary>
		/// <value><c>True</c> if the autostart is absolute, otherwise <c>False</c>.</value>
		bool AbsoluteAutoStart { get; }

		/// <summary>
		/// Gets the autostart cycle time.
		/// </summary>
		/// <value>The cycle time.</value>
		uint AutostartCycleTime { get; }

		/// <summary>
		/// Gets the autostart alarm time.
		/// </summary>
		/// <value>The alarm time.</value>
		uint AutostartAlarmTime { get; }

		/// <summary>
		/// Gets the application modes the autostart is performed in.
		/// </summary>
		/// <value>The referenced application modes.</value>
		IEnumerable<IApplicationMode> ReferencedApplicationModes { get; }
	}
}
