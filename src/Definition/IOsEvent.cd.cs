/*
 * Declares an OS event whose only setting is a nullable mask. Null leaves the mask for automatic
 * assignment.
 */
using System.ComponentModel;

using torneTec.CmnEcuConfigBaseServices;

namespace torneTec.Selvoro.Common.Plugins.OsCodeGenerator.Definition
{
    public partial interface IOsEvent : IModuleContainer
    {
        [Description("If event mask would be set to AUTO in OIL, this parameter should be omitted here.")]
        long? OsEventMask { get; set; }
    }
}
