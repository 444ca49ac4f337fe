/*
 * Builds the code-generation view of one OS task. Initialize derives scheduling values, resolves
 * event, resource and application mode references through the builder, and assigns ItemId. Two
 * later passes need the complete operating system view. The first computes sample times per
 * application mode from alarms and repeating schedule tables. The second decides whether the task
 * can be measured and gives it a raster index.
 */
namespace torneTec.Selvoro.Common.Plugins.OsCodeGenerator.ModuleView
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using Definition;
	using Messages;

	internal class Task : ViewItemBase, ITask
	{
		internal const String IdleLoopTaskName = "IDLE_LOOP";
		internal const Double NonPeriodicalTaskSampleTime = -1d;
		private readonly IOsTask osTask;
		private readonly ModuleViewBuilder moduleViewBuilder;

		public Task(IOsTask osTask, ModuleViewBuilder moduleViewBuilder)
			: base(osTask)
		{
			this.osTask = osTask;
			this.moduleViewBuilder = moduleViewBuilder;

			// A RasterId of -1 means "not measurable" until UpdateMeasurementRasterId runs.
			this.RasterId = -1;
			this.IsAvailableForMeasurement = false;
		}

		public Boolean AllowPreemption { get; private set; }

		public UInt32 Priority { get; private set; }

		public UInt32 MaximumNumberOfAllowedActivations { get; private set; }

		public UInt32 StackSize { get; private set; }

		public IEnumerable<IEvent> Events { get; private set; }

		public IEnumerable<IResource> Resources { get; private set; }

		public IEnumerable<IApplicationMode> AutostartApplicationModes { get; private set; }

		public IEnumerable<KeyValuePair<IApplicationMode, Double>> SampleTimesPerApplicationMode { get; private set; }

		public Boolean IsAvailableForMeasurement { get; private set; }

		public Int32 RasterId { get; private set; }

		public override void Initialize()
		{
			this.AllowPreemption = EnumOsTaskSchedule.FULL == this.osTask.OsTaskSchedule;
			this.MaximumNumberOfAllowedActivations = Convert.ToUInt32(this.osTask.OsTaskActivation);

			// The idle loop task, matched here ignoring case, keeps Priority 0.
			if (!String.Equals(this.Name, IdleLoopTaskName, StringComparison.CurrentCultureIgnoreCase))
			{
				this.Priority = Convert.ToUInt32(this.osTask.OsTaskPriority);
			}

			// A negative stack size is reported and StackSize stays 0.
			if (0 <= this.osTask.OsTaskStackSize)
			{
				this.StackSize = Convert.ToUInt32(this.osTask.OsTaskStackSize);
			}
			else
			{
				this.moduleViewBuilder.ReportIssue(new OsTaskStackSizeMustNotBeNegativeMessage(this.Name, Convert.ToInt32(this.osTask.OsTaskStackSize)).Submit());
			}

			this.Resources = this.DetermineResources();
			this.Events = this.DetermineEvents();
			this.AutostartApplicationModes = this.DetermineAutostartApplicationModes();
			// The position is shifted by one so that ItemId 0 is free for the idle loop task. The
			// first configured task therefore gets 1.
			this.ItemId = Convert.ToUInt32(this.moduleViewBuilder.Configuration.OsTask.IndexOf(this.osTask)) + 1U;

			if (String.Equals(this.Name, IdleLoopTaskName, StringComparison.InvariantCulture))
			{
				this.ItemId = 0U;
			}

			// Stays empty until UpdateSampleTimePerApplicationMode replaces it.
			this.SampleTimesPerApplicationMode = new Dictionary<IApplicationMode, Double>();
		}

		/// <summary>
		/// For each alarm that triggers this task, every mode of every autostart gets cycle time
		/// times counter resolution; 10 ticks at 0.001 gives 0.01. For each repeating schedule
		/// table, every expiry point that activates the task adds Duration times resolution for
		/// each autostart mode. Alarms or tables without a counter are skipped.
		/// </summary>
		internal void UpdateSampleTimePerApplicationMode(IOperatingSystemView moduleView)
		{
			var sampleTimesPerApplicationMode = new Dictionary<IApplicationMode, Double>();

			foreach (var alarm in moduleView.Alarms.Where(item => (AlarmActionType.TriggerTask == item.ActionKind) && (item.TaskToTrigger == this)))
			{
				var counter = alarm.ReferencedCounter;
				if (null != counter)
				{
					foreach (var autostart in alarm.Autostarts)
					{
						UpdateSampleTimeDataStore(sampleTimesPerApplicationMode, autostart.ReferencedApplicationModes, autostart.AutostartCycleTime * counter.TimeResolution);
					}
				}
			}

			foreach (var scheduleTable in moduleView.ScheduleTables.Where(item => item.IsRepeating))
			{
				var counter = scheduleTable.ReferencedCounter;
				if (null != counter)
				{
					foreach (var expiryPoint in scheduleTable.ExpiryPoints)
					{
						var point = expiryPoint.Value;
						// Two expiry points of the same table that both activate this task hit the
						// same modes twice, so those modes end up as -1.
						if ((point != null) && point.TasksToActivate.Contains(this))
						{
							foreach (var autostart in scheduleTable.Autostarts)
							{
								UpdateSampleTimeDataStore(sampleTimesPerApplicationMode, autostart.ReferencedApplicationModes, scheduleTable.Duration * counter.TimeResolution);
							}
						}
					}
				}
			}

			this.SampleTimesPerApplicationMode = sampleTimesPerApplicationMode;
		}

		internal void UpdateMeasurementRasterId(IOperatingSystemView osView)
		{
			// A task that waits on any event is never measurable. Otherwise it qualifies when an
			// alarm triggering it autostarts in the default mode with a nonzero cycle, or a
			// repeating table activating it autostarts in the default mode.
			this.IsAvailableForMeasurement = (this.Events.Any()) ? false : osView.Alarms.Any(item => (item.TaskToTrigger == this) && item.Autostarts.Any(start => start.ReferencedApplicationModes.Contains(osView.DefaultApplicationMode) && (0U != start.AutostartCycleTime)))
											   || osView.ScheduleTables.Any(item => item.IsRepeating && item.ExpiryPoints.Any(point => point.Value.TasksToActivate.Contains(this)) && item.Autostarts.Any(start => start.ReferencedApplicationModes.Contains(osView.DefaultApplicationMode)));

			this.RasterId = -1;
			if (this.IsAvailableForMeasurement)
			{
				// The raster id is the task's index among the tasks flagged available at call
				// time. Tasks earlier in the list must therefore have been updated first for the
				// numbering to run 0, 1, 2 and so on.
				this.RasterId = osView.Tasks.Where(task => task.IsAvailableForMeasurement).ToList().IndexOf(this);
			}
		}

		/// <summary>
		/// The first contribution for a mode is stored as its sample time. Any further contribution
		/// turns the mode into NonPeriodicalTaskSampleTime (-1), because a task with two sources
		/// has no single period.
		/// </summary>
		private static void UpdateSampleTimeDataStore(IDictionary<IApplicationMode, Double> sampleTimes, IEnumerable<IApplicationMode> referencedApplicationModes, Double sampleTime)
		{
			if (null == sampleTimes)
			{
				return;
			}

			foreach (var applicationMode in referencedApplicationModes)
			{
				if (!sampleTimes.ContainsKey(applicationMode))
				{
					sampleTimes.Add(applicationMode, sampleTime);
				}
				else
				{
					sampleTimes[applicationMode] = NonPeriodicalTaskSampleTime;
				}
			}
		}

		/// <summary>
		/// Only the first autostart entry is read. Names that cannot be resolved are reported and
		/// still added as null, so the list keeps the same length and order as the references.
		/// </summary>
		private IEnumerable<IApplicationMode> DetermineAutostartApplicationModes()
		{
			if (!this.osTask.OsTaskAutostart.Any())
			{
				return new IApplicationMode[0];
			}

			var applicationModes = new List<IApplicationMode>();
			var autostartTask = this.osTask.OsTaskAutostart.First();
			foreach (String applicationModeName in autostartTask.OsTaskAppModeRef)
			{
				var applicationMode = this.moduleViewBuilder.GetApplicationMode(applicationModeName, autostartTask);

				if (null == applicationMode)
				{
					this.moduleViewBuilder.ReportIssue(new OsAppModeNotValid(this.osTask.GetName()).Submit());
				}

				applicationModes.Add(applicationMode);
			}

			return applicationModes;
		}

		/// <summary>
		/// Unresolved event names are reported and added as null. A failed reference still counts
		/// in Events.Any() during the measurement pass.
		/// </summary>
		private IEnumerable<IEvent> DetermineEvents()
		{
			var events = new List<IEvent>();
			foreach (String eventName in this.osTask.OsTaskEventRef)
			{
				var eventView = this.moduleViewBuilder.GetEvent(eventName, this.osTask);

				if (null == eventView)
				{
					this.moduleViewBuilder.ReportIssue(new OsTaskEventNotValid(eventName, this.osTask.GetName()).Submit());
				}

				events.Add(eventView);
			}

			return events;
		}

		/// <summary>
		/// Unresolved resource names are reported and added as null, so the list stays the same
		/// length as the configured references.
		/// </summary>
		private IEnumerable<IResource> DetermineResources()
		{
			var resources = new List<IResource>();
			foreach (String resourceName in this.osTask.OsTaskResourceRef)
			{
				var resource = this.moduleViewBuilder.GetResource(resourceName, this.osTask);

				if (null == resource)
				{
					this.moduleViewBuilder.ReportIssue(new OsTaskResourceNotValid(resourceName, this.osTask.GetName()).Submit());
				}

				resources.Add(resource);
			}

			return resources;
		}
	}
}
