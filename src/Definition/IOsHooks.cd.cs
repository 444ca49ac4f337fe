/*
 * Groups the hook switches of the OS as read-write flags. Each flag selects whether its hook is
 * called.
 */
using System.ComponentModel;

using torneTec.CmnEcuConfigBaseServices;

namespace torneTec.Selvoro.Common.Plugins.OsCodeGenerator.Definition
{
    public partial interface IOsHooks : IModuleContainer
    {
        /// <summary>
        /// Unlike the five OSEK hook flags, this one is nullable, so a configuration may leave it
        /// unset. Code that reads it has to handle null as well as true and false.
        /// </summary>
        [Description(
@"Switch to enable/disable the call to the (user supplied) protection hook.

                                        true: Protection hook is called on protection error
                                        false: Protection hook is not called")]
        bool? OsProtectionHook { get; set; }

        /// <summary>
        /// The OSEK hook flags from here on are plain bools, so each always holds true or false and
        /// none can be left unset.
        /// </summary>
        [Description(
@"Startup hook as defined by OSEK

                                        true: Hook is called
                                        false: Hook is not called")]
        bool OsStartupHook { get; set; }

        [Description(
@"Shutdown hook as defined by OSEK

                                        true: Hook is called
                                        false: Hook is not called")]
        bool OsShutdownHook { get; set; }

        [Description(
@"Pre-task hook as defined by OSEK

                                        true: Hook is called
                                        false: Hook is not called")]
        bool OsPreTaskHook { get; set; }


        [Description(
@"Post-task hook as defined by OSEK

                                        true: Hook is called
                                        false: Hook is not called")]
        bool OsPostTaskHook { get; set; }

        [Description(
@"Error hook as defined by OSEK

                                        true: Hook is called
                                        false: Hook is not called")]
        bool OsErrorHook { get; set; }

    }
}
