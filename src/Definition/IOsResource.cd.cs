/*
 * Configures an OS resource: its kind, one link to another resource that matters only for the
 * LINKED kind, and the applications allowed to access it.
 */
using System;
using System.ComponentModel;

using torneTec.CmnEcuConfigBaseServices;

namespace torneTec.Selvoro.Common.Plugins.OsCodeGenerator.Definition
{
    public partial interface IOsResource : IModuleContainer
    {
        [Description(
            @"This specifies the type of the resource.")]
        EnumOsResourceProperty OsResourceProperty { get; set; }

        /// <summary>
        /// A single string rather than a collection, so a linked resource names exactly one other
        /// resource.
        /// </summary>
        [Description(
            @"The link to the resource. Must be valid if OsResourceProperty is LINKED. If OsResourceProperty is not LINKED the value is ignored.")]
        String OsResourceLinkedResourceRef { get; set; }

        [Description(
            @"Reference to applications which have an access to this object.")]
        IParameters<string> OsResourceAccessingApplication { get; }
    }
}
