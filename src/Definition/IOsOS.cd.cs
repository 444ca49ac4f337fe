/*
 * Holds the global OS settings: several boolean feature switches, the status level, an optional
 * scalability class and the nested hooks container. Scalar members are read-write.
 * OsScalabilityClass is the only nullable one, with null standing for automatic choice. The hooks
 * container is reached through a get-only property.
 */
using System;
using System.ComponentModel;

using torneTec.CmnEcuConfigBaseServices;

namespace torneTec.Selvoro.Common.Plugins.OsCodeGenerator.Definition
{
    public partial interface IOsOS : IModuleContainer
    {

        [Description(
            @"The OsUseResScheduler attribute defines whether the resource RES_SCHEDULER is used within the application.")]
        bool OsUseResScheduler { get; set; }

        [Description(
            @"As defined by OSEK")]
        bool OsUseParameterAccess { get; set; }

        [Description(
            @"As defined by OSEK")]
        bool OsUseGetServiceId { get; set; }

        /// <summary>
        /// Non-nullable, so a concrete status must always be chosen. OsScalabilityClass is
        /// different, because it can be null.
        /// </summary>
        [Description(
            @"The Status attribute specifies whether a system with standard or extended status has to be used. Automatic assigment is not supported for this attribute.")]
        EnumOsStatus OsStatus { get; set; }

        [Description(
@"Select stack monitoring of Tasks/Category 2 ISRs

                                true: Stacks are monitored
                                false: Stacks are not monitored")]
        bool OsStackMonitoring { get; set; }

        [Description(
@"A scalability class for each System Object OS has to be selected. In order to customize the operating system to the needs of the user and to take full advantage of the processor features the operating system can be scaled according to the scalability classes.

                                If the scalability class is omitted this translates to the OIL AUTO mechanism.")]
        EnumOsScalabilityClass? OsScalabilityClass { get; set; }

        /// <summary>
        /// Get-only: the hooks are changed through the returned container's own setters, and the
        /// container itself is never replaced.
        /// </summary>
        [Description(
            @"Container to structure all hooks belonging to the OS")]
        IOsHooks OsHooks { get; }

    }
}
