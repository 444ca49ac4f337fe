namespace torneTec.Selvoro.Common.Plugins.OsCodeGenerator.Definition
{
	/// <summary>
	/// Interface OsAlarm.
	/// </summary>
	public interface IOsAlarm : torneTec.CmnEcuConfigBaseServices.IModuleContainer
	{
		/// <summary>
		/// Gets the OS alarm access to application parameter.
		/// </summary>
		/// <value>Alarm acess to application parameter.</value>
		[System.ComponentModel.Description("Reference to applications which have an access to this object.")]
		torneTec.CmnEcuConfigBaseServices.IParameters<string> OsAlarmAccessingApplication { get; }

		/// <summary>
		/// Gets or sets the OS alarm counter reference.
		/// </summary>
		/// <value>Alarm counter reference.</value>
		[System.ComponentModel.Description("Reference to the assigned counter for that alarm")]
		string OsAlarmCounterRef { get; set; }

		/// <summary>
		/// Gets the os alarm action.
		/// </summary>
		/// <value>The os alarm action.</value>
		[System.ComponentModel.Description("This container defines which type of notification is used when the alarm expires.")]
		IOsAlarmAction OsAlarmAction { get; }

		/// <summary>
		/// Gets the os alarm autostart.
		/// </summary>
		/// <value>The os alarm autostart.</value>
		[System.ComponentModel.Description("If present this container defines if an alarm is started automatically at system start-up depending on the application mode.")]
		torneTec.CmnEcuConfigBaseServices.IContainers<IOsAlarmAutostart> OsAlarmAutostart { get; }
	}
	
	/// <summary>
	/// Interface OsAlarmAction.
	/// </summary>
	public interface IOsAlarmAction : torneTec.CmnEcuConfigBaseServices.IModuleContainer
	{
		/// <summary>
		/// Gets or sets the choice OS alarm action.
		/// </summary>
		/// <value>The choice OS alarm action.</value>
		EnumOsAlarmAction ChoiceOsAlarmAction { get; set; }

		/// <summary>
		/// Gets the os alarm action to activate a task.
		/// </summary>
		/// <value>The os alarm action task.</value>
		[System.ComponentModel.Description("This container specifies the parameters to activate a task.")]
		torneTec.CmnEcuConfigBaseServices.IContainers<IOsAlarmActivateTask> OsAlarmActivateTask { get; }

		/// <summary>
		/// Gets the OS alarm action callback.
		/// </summary>
		/// <value>The OS alarm action.</value>
		[System.ComponentModel.Description("This container specifies the parameters to call a callback OS alarm action.")]
		torneTec.CmnEcuConfigBaseServices.IContainers<IOsAlarmCallback> OsAlarmCallback { get; }

		/// <summary>
		/// Gets the OS alarm increment counter container.
		/// </summary>
		/// <value>The OS alarm increment counter.</value>
		[System.ComponentModel.Description("This container specifies the parameters to increment a counter.")]
		torneTec.CmnEcuConfigBaseServices.IContainers<IOsAlarmIncrementCounter> OsAlarmIncrementCounter { get; }

		/// <summary>
		/// Gets the os alarm action with set event.
		/// </summary>
		/// <value>The os alarm set event.</value>
		[System.ComponentModel.Description("This container specifies the parameters to set an event")]
		torneTec.CmnEcuConfigBaseServices.IContainers<IOsAlarmSetEvent> OsAlarmSetEvent { get; }
	}
	
	/// <summary>
	/// Interface OsAlarmActivateTask.
	/// </summary>
	public interface IOsAlarmActivateTask : torneTec.CmnEcuConfigBaseServices.IModuleContainer
	{
		/// <summary>
		/// Gets or sets the os alarm action task.
		/// </summary>
		/// <value>The os alarm action task.</value>
		[System.ComponentModel.Description("Reference to the task that will be activated by that alarm action")]
		string OsAlarmActivateTaskRef { get; set; }
	}
	
	/// <summary>
	/// Interface OsAlarmCallback.
	/// </summary>
	public interface IOsAlarmCallback : torneTec.CmnEcuConfigBaseServices.IModuleContainer
	{
		/// <summary>
		/// Gets or sets the os OS alarm callback.
		/// </summary>
		/// <value>The os OS alarm callback.</value>
		[System.ComponentModel.Description("Name of the function that is called when this alarm callback is triggered.")]
		string OsAlarmCallbackName { get; set; }
	}
	
	/// <summary>
	/// Interface OsAlarmIncrementCounter.
	/// </summary>
	public interface IOsAlarmIncrementCounter : torneTec.CmnEcuConfigBaseServices.IModuleContainer
	{
		/// <summary>
		/// Gets or sets the os alarm action counter.
		/// </summary>
		/// <value>The os alarm action counter.</value>
		[System.ComponentModel.Description("Reference to the counter that will be incremented by that alarm action")]
		string OsAlarmIncrementCounterRef { get; set; }
	}
	
	/// <summary>
	/// Interface OsAlarmSetEvent.
	/// </summary>
	public interface IOsAlarmSetEvent : torneTec.CmnEcuConfigBaseServices.IModuleContainer
	{
		/// <summary>
		/// Gets or sets the os alarm set event.
		/// </summary>
		/// <value>The os alarm set event.</value>
		[System.ComponentModel.Description("Reference to the event that will be set by that alarm action")]
		string OsAlarmSetEventRef { get; set; }
		
		/// <summary>
		/// Gets or sets the os alarm action set event task.
		/// </summary>
		/// <value>The os alarm action set event task.</value>
		[System.ComponentModel.Description("Reference to the task that will be activated by that event")]
		string OsAlarmSetEventTaskRef { get; set; }
	}

	/// <summary>
	/// Interface OsAlarmAutostart.
	/// </summary>
	public interface IOsAlarmAutostart : torneTec.CmnEcuConfigBaseServices.IModuleContainer
	{
		/// <summary>
		/// Gets or sets the OS alarm time.
		/// </summary>
		/// <value>Alarm time.</value>
		[System.ComponentModel.Description("The relative or absolute tick value when the alarm expires for the first time. Note that for an alarm which is RELATIVE the value must be at bigger than 0.")]
		long OsAlarmAlarmTime { get; set; }

		/// <summary>
		/// Gets or sets the type of the OS alarm autostart.
		/// </summary>
		/// <value>Alarm autostart type (absolute/relative).</value>
		[System.ComponentModel.Description("This specifies the type of autostart for the alarm..")]
		EnumOsAlarmAutostartType OsAlarmAutostartType { get; set; }

		/// <summary>
		/// Gets or sets the OS alarm cycle time.
		/// </summary>
		/// <value>Alarm cycle time.</value>
		[System.ComponentModel.Description("Cycle time of a cyclic alarm in ticks. If the value is 0 than the alarm is not cyclic.")]
		long OsAlarmCycleTime { get; set; }

		/// <summary>
		/// Gets the OS alarm app mode reference.
		/// </summary>
		/// <value>Alarm app mode references.</value>
		[System.ComponentModel.Description("Reference to the application modes for which the AUTOSTART shall be performed")]
		torneTec.CmnEcuConfigBaseServices.IParameters<string> OsAlarmAppModeRef { get; }
	}
}
