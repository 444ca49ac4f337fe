/*
 * Configures a task: stack size, priority, preemptability, activation limit, references to
 * accessing applications, events and resources, and a nested autostart collection. The scalar
 * settings are read-write. The reference lists and the autostart collection are get-only and are
 * edited in place.
 */
using System.ComponentModel;

using torneTec.CmnEcuConfigBaseServices;

namespace torneTec.Selvoro.Common.Plugins.OsCodeGenerator.Definition
{
    public partial interface IOsTask : IModuleContainer
    {
        /// <summary>
        /// Given in bytes, as a long.
        /// </summary>
        [Description(
            @"The size of the stack (in bytes) for this task to use.")]
        long OsTaskStackSize { get; set; }

        /// <summary>
        /// Only the order matters, so priorities 1, 5 and 9 rank the tasks the same way as 0, 1 and
        /// 2.
        /// </summary>
        [Description(
            @"The priority of a task is defined by the value of this attribute. This value has to be understood as a relative value, i.e. the values show only the relative ordering of the tasks.

                                OSEK OS defines the lowest priority as zero (0); larger values correspond to higher priorities.")]
        long OsTaskPriority { get; set; }

        [Description(
@"The OsTaskSchedule attribute defines the preemptability of the task.

                                If this attribute is set to NON, no internal resources may be assigned to this task.")]
        EnumOsTaskSchedule OsTaskSchedule { get; set; }

        /// <summary>
        /// The long type itself accepts zero and negative numbers; the minimum of 1 is a rule on
        /// the value, not something the type imposes.
        /// </summary>
        [Description(
            @"This attribute defines the maximum number of queued activation requests for the task. A value equal to 1 means that at any time only a single activation is permitted for this task. Note that the value must be a natural number starting at 1.")]
        long OsTaskActivation { get; set; }

        [Description(
            @"Reference to applications which have an access to this object.")]
        IParameters<string> OsTaskAccessingApplication { get; }

        /// <summary>
        /// Each entry is a string reference to an event, so a task can react to any number of
        /// events.
        /// </summary>
        [Description(
            @"This reference defines the list of events the extended task may react on.")]
        IParameters<string> OsTaskEventRef { get; }

        [Description(
            @"This reference defines a list of resources accessed by this task.")]
        IParameters<string> OsTaskResourceRef { get; }

        /// <summary>
        /// Because the container exists only for auto-started tasks, an empty collection means the
        /// task is not activated at startup.
        /// </summary>
        [Description(
@"This container determines whether the task is activated during the system start-up procedure or not for some specific application modes.

                                If the task shall be activated during the system start-up, this container is present and holds the references to the application modes in which the task is auto-started.")]
        IContainers<IOsTaskAutostart> OsTaskAutostart { get; }
    }
}
