/*
 * Wraps a task's startup activation as a list of application mode references, so one entry can
 * cover several modes.
 */
using System.ComponentModel;

using torneTec.CmnEcuConfigBaseServices;

namespace torneTec.Selvoro.Common.Plugins.OsCodeGenerator.Definition
{
    public partial interface IOsTaskAutostart : IModuleContainer
    {
        [Description(
            @"Reference to application modes in which that task is activated on startup of the OS")]
        IParameters<string> OsTaskAppModeRef { get; }
    }
}
