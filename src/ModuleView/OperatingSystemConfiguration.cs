/*
 * Reads the extended-status setting and the five hook switches from the OS container of a
 * configuration into read-only flags.
 */
using torneTec.Selvoro.Common.Plugins.OsCodeGenerator.Definition;

namespace torneTec.Selvoro.Common.Plugins.OsCodeGenerator.ModuleView {
    internal class OperatingSystemConfiguration : IOperatingSystemConfiguration {
        public bool SupportsExtendedStatus { get; private set; }
        public bool StartupHookEnabled { get; private set; }
        public bool ShutdownHookEnabled { get; private set; }
        public bool ErrorHookEnabled { get; private set; }
        public bool PreTaskHookEnabled { get; private set; }
        public bool PostTaskHookEnabled { get; private set; }

        /// <summary>
        /// The values are copied once here, so later changes to the configuration are not reflected
        /// in these properties.
        /// </summary>
        public OperatingSystemConfiguration(IOs operatingSystemConfiguration) {
            // Any status other than EXTENDED gives false.
            this.SupportsExtendedStatus = operatingSystemConfiguration.OsOS.OsStatus == EnumOsStatus.EXTENDED;
            var os = operatingSystemConfiguration.OsOS;
            var hooks = os.OsHooks;
            this.ErrorHookEnabled = hooks.OsErrorHook;
            this.PostTaskHookEnabled = hooks.OsPostTaskHook;
            this.PreTaskHookEnabled = hooks.OsPreTaskHook;
            this.ShutdownHookEnabled = hooks.OsShutdownHook;
            this.StartupHookEnabled = hooks.OsStartupHook;
        }
    }
}
