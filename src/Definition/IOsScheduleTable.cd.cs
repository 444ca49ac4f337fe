/*
 * Describes a schedule table: the counter that drives it, its length in ticks, whether it repeats,
 * and nested collections for autostart, expiry points and synchronisation. The scalar settings are
 * read-write and the nested collections are get-only. Tick values here and in the nested expiry
 * points are counted in ticks of the counter named by OsScheduleTableCounterRef.
 */
using System;
using System.ComponentModel;

using torneTec.CmnEcuConfigBaseServices;

namespace torneTec.Selvoro.Common.Plugins.OsCodeGenerator.Definition
{
    public partial interface IOsScheduleTable : IModuleContainer
    {
        [Description(
@"true: first expiry point on the schedule table shall be processed at final expiry point delay ticks after the final expiry point is processed.

                                false: the schedule table processing stops when the final expiry point is processed.")]
        bool OsScheduleTableRepeating { get; set; }

        [Description(
@"This parameter contains a reference to the counter which drives the schedule table.")]
        String OsScheduleTableCounterRef { get; set; }

        /// <summary>
        /// A long counted in counter ticks, not seconds. Expiry point offsets are measured within
        /// this length.
        /// </summary>
        [Description(
@"This parameter defines the modulus of the schedule table (in ticks).")]
        long OsScheduleTableDuration { get; set; }

        [Description(
            @"Reference to applications which have an access to this object.")]
        IParameters<string> OsSchTblAccessingApplication { get; }

        [Description(
@"This parameter specifies if and how the schedule table is started on startup of the Operating System. The options to start a schedule table correspond to the API calls to start schedule tables during runtime.")]
        IContainers<IOsScheduleTableAutostart> OsScheduleTableAutostart { get; }

        /// <summary>
        /// Each expiry point has its own offset and its own lists of task activations, event
        /// settings and adjustment limits.
        /// </summary>
        [Description(
@"The point on a Schedule Table at which the OS activates tasks and/or sets events")]
        IContainers<IOsScheduleTableExpiryPoint> OsScheduleTableExpiryPoint { get; }

        /// <summary>
        /// A collection of IOsScheduleTableSync entries, each pairing a strategy with an optional
        /// precision.
        /// </summary>
        [Description(
@"This parameter specifies the synchronization parameters of the schedule table.")]
        IContainers<IOsScheduleTableSync> OsScheduleTableSync { get; }
    }
}
