/*
 * Pairs a name with a time in seconds, which is rounded to the nearest counter tick. For example,
 * 0.0104 s at 0.001 s per tick becomes 10.
 */
using System.ComponentModel;

using torneTec.CmnEcuConfigBaseServices;

namespace torneTec.Selvoro.Common.Plugins.OsCodeGenerator.Definition
{
    public partial interface IOsTimeConstant : IModuleContainer
    {
        [Description(
            @"The name which is accessed by the application to get the above OsTimeValue.")]
        string OsConstName { get; set; }

        [Description(
            @"This parameter contains the value of the constant in seconds.")]
        double OsTimeValue { get; set; }
    }
}
