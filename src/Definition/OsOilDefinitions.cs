namespace torneTec.Selvoro.Common.Plugins.OsCodeGenerator.Definition
{
	using System.CodeDom;
	using System.ComponentModel;
	using torneTec.CmnEcuConfigBaseServices;

	/// <summary>
	/// This specifies the type of the autostart for the schedule table.
	/// </summary>
	[Description("This specifies the type of the autostart for the schedule table.")]
	public enum EnumOsScheduleTableAutostartType
	{
		/// <summary>
		/// Shall be activated absolute.
		/// </summary>
		ABSOLUTE,
		
		/// <summary>
		/// Shall be activated relativ.
		/// </summary>
		RELATIVE,

		/// <summary>
		/// Shall be activated synchronous.
		/// </summary>
		SYNCHRON
	}

	/// <summary>
	/// The OsTaskSchedule attribute defines the preemptability of the task.
	///
	/// If this attribute is set to NON, no internal resources may be assigned to this task.
	/// </summary>
	[Description("The OsTaskSchedule attribute defines the preemptability of the task.\r\n\r\n                                If this attribute is set to NON, no internal resources may be assigned to this task.")]
	public enum EnumOsTaskSchedule
	{
		/// <summary>
		/// Full schedule of task.
		/// </summary>
		FULL, 

		/// <summary>
		/// Non preemptive schedule of task.
		/// </summary>
		NON
	}

	/// <summary>
	/// This specifies the type of the resource.
	/// </summary>
	[Description("This specifies the type of the resource.")]
	public enum EnumOsResourceProperty
	{
		/// <summary>
		/// Internal resource.
		/// </summary>
		INTERNAL,

		/// <summary>
		/// Linked resource.
		/// </summary>
		LINKED,

		/// <summary>
		/// Standard resource.
		/// </summary>
		STANDARD
	}

	/// <summary>
	/// This parameter contains the natural type or unit of the counter.
	/// </summary>
	[Description("This parameter contains the natural type or unit of the counter.")]
	public enum EnumOsCounterType
	{
		/// <summary>
		/// Counter is based on a hardware counter.
		/// </summary>
		HARDWARE,

		/// <summary>
		/// Counter is based on a software counter.
		/// </summary>
		SOFTWARE
	}

	/// <summary>
	/// This specifies the type of autostart for the alarm..
	/// </summary>
	[Description("This specifies the type of autostart for the alarm..")]
	public enum EnumOsAlarmAutostartType
	{
		/// <summary>
		/// Absolute autostart.
		/// </summary>
		ABSOLUTE,

		/// <summary>
		/// Relative autostart.
		/// </summary>
		RELATIVE
	}

	/// <summary>
	/// This container defines which type of notification is used when the alarm expires.
	/// </summary>
	[Description("This container defines which type of notification is used when the alarm expires.")]
	public enum EnumOsAlarmAction
	{
		/// <summary>
		/// Activates a task.
		/// </summary>
		OsAlarmActivateTask,

		/// <summary>
		/// Callback function.
		/// </summary>
		OsAlarmCallback,

		/// <summary>
		/// Increments a counter in a counter description.
		/// </summary>
		OsAlarmIncrementCounter,

		/// <summary>
		/// Sets an event mask specified in an event description.
		/// </summary>
		OsAlarmSetEvent
	}

	/// <summary>
	/// AUTOSAR OS provides support for synchronisation in two ways: explicit and implicit.
	/// </summary>
	[Description("AUTOSAR OS provides support for synchronisation in two ways: explicit and implicit.")]
	public enum EnumOsScheduleTblSyncStrategy
	{
		/// <summary>
		/// Explicit synchronisation.
		/// </summary>
		EXPLICIT,

		/// <summary>
		/// Implicit synchronisation.
		/// </summary>
		IMPLICIT,

		/// <summary>
		/// No synchronisation.
		/// </summary>
		NONE
	}

	/// <summary>
	/// The Status attribute specifies whether a system with standard or extended status has to be used. Automatic assigment is not supported for this attribute.
	/// </summary>
	[Description("The Status attribute specifies whether a system with standard or extended status has to be used. Automatic assigment is not supported for this attribute.")]
	public enum EnumOsStatus
	{
		/// <summary>
		/// Extended status.
		/// </summary>
		EXTENDED,

		/// <summary>
		/// Standard status.
		/// </summary>
		STANDARD
	}

	/// <summary>
	/// A scalability class for each System Object OS has to be selected. In order to customize the operating system to the needs of the user and to take full advantage of the processor features the operating system can be scaled according to the scalability classes.
	///
	///                                If the scalability class is omitted this translates to the OIL AUTO mechanism.
	/// </summary>
	[Description("A scalability class for each System Object OS has to be selected. In order to customize the operating system to the needs of the user and to take full advantage of the processor features the operating system can be scaled according to the scalability classes.\r\n\r\n                                If the scalability class is omitted this translates to the OIL AUTO mechanism.")]
	public enum EnumOsScalabilityClass
	{
		/// <summary>
		/// Scalability Class SC1
		/// </summary>
		SC1,

		/// <summary>
		/// Scalability Class SC2
		/// </summary>
		SC2,

		/// <summary>
		/// Scalability Class SC3
		/// </summary>
		SC3,

		/// <summary>
		/// Scalability Class SC4
		/// </summary>
		SC4
	}

	/// <summary>
	/// Interface OS.
	/// </summary>
	[RefinedDefinitionRef(@"/AUTOSAR/Os")]
	[DefinitionRef(@"/torneTec_Sim/Os")]
	public interface IOs : IModule
	{
		/// <summary>
		/// Gets the os alarm.
		/// </summary>
		/// <value>The os alarm.</value>
		[Description("An OsAlarm may be used to asynchronously inform or activate a specific task. It is possible to start alarms automatically at system start-up depending on the application mode.")]
		IContainers<IOsAlarm> OsAlarm { get; }

		/// <summary>
		/// Gets the configuration of application modes.
		/// </summary>
		/// <value>The OS application mode.</value>
		[Description(@"OsAppMode is the object used to define OSEK OS properties for an OSEK OS application mode.

                        No standard attributes are defined for AppMode.

                        In a CPU, at least one AppMode object has to be defined.

                        [source: OSEK OIL Spec. 2.5]

                        An OsAppMode called OSDEFAULTAPPMODE must always be there for OSEK compatilbility.")]
		IContainers<IOsAppMode> OsAppMode { get; }

		/// <summary>
		/// Gets the configuration of a counters.
		/// </summary>
		/// <value>OS counters.</value>
		[Description("Configuration information for the counters that belong to the OsApplication.")]
		IContainers<IOsCounter> OsCounter { get; }

		/// <summary>
		/// Gets the os event.
		/// </summary>
		/// <value>The os event.</value>
		[Description("Representation of OS events in the configuration context. Adopted from the OSEK OIL specification.")]
		IContainers<IOsEvent> OsEvent { get; }

		/// <summary>
		/// Gets the OS configuration.
		/// </summary>
		/// <value>OS configuration.</value>
		[Description(@"OS is the object used to define OSEK OS properties for an OSEK application.

                        Per CPU exactly one OS object has to be defined.")]
		IOsOS OsOS { get; }

		/// <summary>
		/// Gets the OS resource container.
		/// </summary>
		/// <value>OS resources.</value>
		[Description("An OsResource object is used to co-ordinate the concurrent access by tasks and ISRs to a shared resource, e.g. the scheduler, any program sequence, memory or any hardware area.")]
		IContainers<IOsResource> OsResource { get; }

		/// <summary>
		/// Gets the OS schedule table container.
		/// </summary>
		/// <value>OS schedule tables.</value>
		[Description("An OsScheduleTable addresses the synchronization issue by providing an encapsulation of a statically defined set of alarms that cannot be modified at runtime.")]
		IContainers<IOsScheduleTable> OsScheduleTable { get; }

		/// <summary>
		/// Gets the os task.
		/// </summary>
		/// <value>The os task.</value>
		[Description("This container represents an OSEK task.")]
		IContainers<IOsTask> OsTask { get; }
	}
}
