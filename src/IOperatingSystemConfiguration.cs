namespace torneTec.Selvoro.Common.Plugins.OsCodeGenerator
{
	/// <summary>
	/// View of the operating system configuration.
	/// </summary>
	public interface IOperatingSystemConfiguration
	{
		/// <summary>
		/// Gets a value indicating whether extended status is supported.
		/// </summary>
		/// <value><c>True</c> if extended status is supported, otherwise <c>False</c>.</value>
		bool SupportsExtendedStatus { get; }

		/// <summary>
		/// Gets a value indicating whether the startup hook is enabled.
		/// </summary>
		/// <value><c>True</c> if the startup hook is enabled, otherwise <c>False</c>.</value>
		bool StartupHookEnabled { get; }

		/// <summary>
		/// Gets a value indicating whether the shutdown hook is enabled.
		/// </summary>
		/// <value><c>True</c> if the shutdown hook is enabled, otherwise <c>False</c>.</value>
		bool ShutdownHookEnabled { get; }

		/// <summary>
		/// Gets a value indicating whether the error hook is enabled.
		/// </summary>
		/// <value><c>True</c> if the error hook is enabled, otherwise <c>False</c>.</value>
		bool ErrorHookEnabled { get; }

		/// <summary>
		/// Gets a value indicating whether the pre task hook is enabled.
		/// </summary>
		/// <value><c>True</c> if the pre task hook is enabled, otherwise <c>False</c>.</value>
		bool PreTaskHookEnabled { get; }

		/// <summary>
		/// Gets a value indicating whether the post task hook is enabled.
		/// </summary>
		/// <value><c>True</c> if the post task hook is enabled, otherwise <c>False</c>.</value>
		bool PostTaskHookEnabled { get; }
	}
}
