/*
 * Checks an operating system view before code generation and reports each bad configuration by
 * creating a message object and calling Submit on it. Nothing is returned, and checking goes on
 * after each finding. Validate runs six checks in a fixed order: tasks, resources, schedule tables
 * (each table's expiry points are checked from there), counters, application modes and events. The
 * counter check is the only one that changes the view: it calls Ignore on hardware counters whose
 * time resolution differs from the system timer's.
 */
namespace torneTec.Selvoro.Common.Plugins.OsCodeGenerator.Validation
{
	using System.Linq;
	using torneTec.Selvoro.Common.Plugins.OsCodeGenerator.Messages;

	/// <summary>
	/// Validates a <see cref="IOperatingSystemView"/> for code generation purpose.
	/// </summary>
	internal static class OsCodeCompileUnitValidation
	{
		/// <summary>
		/// Validates the specified model for code generation purpose and adds build errors for incorrect configurations.
		/// </summary>
		/// <param name="operatingSystem">The operating system.</param>
		public static void Validate(IOperatingSystemView operatingSystem)
		{
			// The earlier checks run before PerformCounterValidation calls Ignore on any counter.
			PerformTaskValidation(operatingSystem);
			PerformResourceValidation(operatingSystem);
			PerformScheduleTableValidation(operatingSystem);
			PerformCounterValidation(operatingSystem);
			PerformApplicationModeValidation(operatingSystem);
			PerformEventValidation(operatingSystem);
		}

		/// <summary>
		/// Determines whether the collection contains more than one item.
		/// </summary>
		/// <typeparam name="T">The type parameter.</typeparam>
		/// <param name="collection">The collection.</param>
		/// <returns>True if the collection has more than one item.</returns>
		internal static bool ContainsMoreThanOneItem<T>(this System.Collections.Generic.IEnumerable<T> collection)
		{
			using (System.Collections.Generic.IEnumerator<T> enumerator = collection.GetEnumerator())
			{
				// Advances at most twice, so a long or lazily built sequence is not read in full.
				// An empty or one-item collection gives false, and two or more items give true.
				return enumerator.MoveNext() && enumerator.MoveNext();
			}
		}

		/// <summary>
		/// Performs the task validation.
		/// </summary>
		/// <param name="operatingSystem">The operating system.</param>
		private static void PerformTaskValidation(IOperatingSystemView operatingSystem)
		{
			foreach (ITask task in operatingSystem.Tasks)
			{
				// Only tasks with events must have a single activation and need extended status.
				if (task.Events.Any())
				{
					if (task.MaximumNumberOfAllowedActivations > 1U)
					{
						new OsMultiActivationLimit(task.Name).Submit();
					}

					if (operatingSystem.Configuration.SupportsExtendedStatus == false)
					{
						new OsTaskNotExtended(task.Name).Submit();
					}
				}

				foreach (IResource resource in task.Resources)
				{
					// A null value marks a linked resource, which is skipped here. The message is
					// submitted only for an internal resource on a task that does not allow
					// preemption.
					if (resource.IsInternalResource != null && (resource.IsInternalResource.Value && !task.AllowPreemption))
					{
						new NonPreemptiveTaskReferencesInternalResourceMessage(task.Name, resource.Name).Submit();
					}
				}

				// Every task is checked for zero activations, whether or not it has events.
				if (task.MaximumNumberOfAllowedActivations == 0U)
				{
					new OsTaskZeroActivation(task.Name).Submit();
				}
			}
		}

		/// <summary>
		/// Performs the resource validation.
		/// </summary>
		/// <param name="operatingSystem">The operating system.</param>
		private static void PerformResourceValidation(IOperatingSystemView operatingSystem)
		{
			foreach (IResource resource in operatingSystem.Resources)
			{
				// A null IsInternalResource marks a linked resource, and it is reported when it
				// has no target.
				if (resource.IsInternalResource == null && resource.LinkedResource == null)
				{
					new LinkedOsResourceIllegalReferenceMessage(resource.Name).Submit();
				}
			}
		}

		/// <summary>
		/// Performs the schedule table validation.
		/// </summary>
		/// <param name="operatingSystem">The operating system.</param>
		private static void PerformScheduleTableValidation(IOperatingSystemView operatingSystem)
		{
			foreach (IScheduleTable scheduleTable in operatingSystem.ScheduleTables)
			{
				ICounter counter = scheduleTable.ReferencedCounter;

				if (counter != null)
				{
					foreach (IScheduleTableSynchronisation synchronization in scheduleTable.SynchronizationStrategies)
					{
						// Only implicit synchronisation (false) is checked, and explicit or none
						// is skipped. The duration must equal the counter range: MaximumValue 999
						// requires Duration 1000.
						if (synchronization.IsExplicitlySynchronizing != null && 
							(!synchronization.IsExplicitlySynchronizing.Value && counter.MaximumValue + 1U != scheduleTable.Duration))
						{
							new OsSchedTblSyncFail(scheduleTable.Name, counter.Name).Submit();
						}
					}
				}
				else
				{
					// Without a counter the synchronisation check is skipped, but the expiry
					// points are still checked below.
					new OsSchedTblNotValidCounter(scheduleTable.Name).Submit();
				}

				if (!scheduleTable.ExpiryPoints.Any())
				{
					new OsSchedTblNoExpiryPoint(scheduleTable.Name).Submit();
				}
				else
				{
					// Only the expiry points are passed, in the order the table enumerates them,
					// and the ordering check below depends on that order.
					PerformExpiryPointValidation(scheduleTable.ExpiryPoints.Select(item => item.Value), scheduleTable, operatingSystem);
				}
			}
		}

		/// <summary>
		/// Performs the expiry point validation.
		/// </summary>
		/// <param name="expiryPoints">The expiry points.</param>
		/// <param name="scheduleTable">The schedule table.</param>
		/// <param name="operatingSystemView">The operating system view.</param>
		private static void PerformExpiryPointValidation(System.Collections.Generic.IEnumerable<IExpiryPoint> expiryPoints, IScheduleTable scheduleTable, IOperatingSystemView operatingSystemView)
		{
			// Only one ordering message is sent per table, after all points have been seen.
			bool isInRow = true;
			ulong maximumOffset = 0;

			foreach (IExpiryPoint item in expiryPoints)
			{
				if (!item.TasksToActivate.Any() && !item.EventsToSet.Any())
				{
					new OsExpiryPointNoTaskEvent(item.Name).Submit();
				}

				// Events are paired with EventAssociatedTasks by position, so the i-th event is
				// checked against the i-th task. With 3 events and 2 tasks, the third event is
				// reported as having no valid task.
				int currentTaskIndex = 0;
				int numberOfEventAssociatedTask = item.EventAssociatedTasks.Count();
				foreach (IEvent expiryPointEvent in item.EventsToSet)
				{
					if (currentTaskIndex < numberOfEventAssociatedTask)
					{
						ITask task = item.EventAssociatedTasks.ElementAt(currentTaskIndex);
						if (task == null)
						{
							new OsExpiryPointEventNoValidTask(item.Name).Submit();
							// The index is advanced here because continue skips the increment at
							// the end of the loop, so each event still moves the index by exactly
							// one.
							currentTaskIndex++;
							continue;
						}
						else if (task.Events.Contains(expiryPointEvent) == false)
						{
							new OsExpiryPointEventNotValidInTask(item.Name, task.Name).Submit();
						}
					}
					else
					{
						new OsExpiryPointEventNoValidTask(item.Name).Submit();
					}

					currentTaskIndex++;
				}

				ICounter counter = scheduleTable.ReferencedCounter;
				// An offset equal to MaximumValue is allowed, and only a larger offset is
				// reported.
				if (counter != null && item.Offset > counter.MaximumValue)
				{
					new OsExpiryPointMaxAllValFail(item.Name, counter.Name).Submit();
				}

				// The offset is compared with the previous point's offset, because maximumOffset
				// is overwritten each time. Offsets 10, 5, 7 flag the table at 5, and equal
				// neighbouring offsets are not flagged.
				if (maximumOffset > item.Offset)
				{
					isInRow = false;
				}

				maximumOffset = item.Offset;
			}

			if (!isInRow)
			{
				new OsExpiryPointNotinRow(scheduleTable.Name).Submit();
			}
		}

		/// <summary>
		/// Performs the counter validation.
		/// </summary>
		/// <param name="operatingSystem">The operating system.</param>
		private static void PerformCounterValidation(IOperatingSystemView operatingSystem)
		{
			// Without a system timer no resolution comparison is made, but an empty counter list
			// is still reported below.
			if (operatingSystem.SystemTimer == null)
			{
				new OsNoSystemTimer().Submit();
			}
			else
			{
				ICounter systemTimer = operatingSystem.SystemTimer;
				
				// Only analyze hardware counter (software counter do not have Time resolution).
				foreach (ICounter counter in operatingSystem.Counters.Where(ctr => ctr.IsSoftwareCounter == false))
				{
					// The resolutions are compared exactly as doubles, so any difference makes the
					// counter ignored and reported.
					if (!counter.TimeResolution.Equals(systemTimer.TimeResolution))
					{
						counter.Ignore();
						new OsCounterHwIgnored(counter.Name).Submit();
					}
				}
			}

			if (!operatingSystem.Counters.Any())
			{
				new OsNoCounterSpecified().Submit();
			}
		}

		/// <summary>
		/// Performs the application mode validation.
		/// </summary>
		/// <param name="operatingSystem">The operating system.</param>
		private static void PerformApplicationModeValidation(IOperatingSystemView operatingSystem)
		{
			// Both checks submit the same message, so a default mode that is the sentinel and also
			// not in the list produces two messages.
			if (operatingSystem.DefaultApplicationMode == ModuleView.ApplicationMode.NoApplicationMode)
			{
				new OsAppModeNoAppMode().Submit();
			}

			if (!operatingSystem.ApplicationModes.Contains(operatingSystem.DefaultApplicationMode))
			{
				new OsAppModeNoAppMode().Submit();
			}

			// Selects modes whose name matches OSDEFAULTAPPMODE only when case is ignored, such as
			// "OsDefaultAppMode". Such a mode is reported if it is used anywhere: in its own
			// autostart lists, or in an alarm, schedule table or task autostart. The nested else
			// chain submits at most one message per mode.
			foreach (IApplicationMode applicationMode in operatingSystem.ApplicationModes.Where(appMode => string.Equals(appMode.Name, "OSDEFAULTAPPMODE", System.StringComparison.InvariantCulture) == false).Where(appMode => string.Equals(appMode.Name, "OSDEFAULTAPPMODE", System.StringComparison.InvariantCultureIgnoreCase)))
			{
				if (applicationMode.AutostartedAlarms.Any() || applicationMode.AutostartedScheduleTables.Any() || applicationMode.AutostartedTasks.Any())
				{
					new ApplicationModeNameNotValidMessage(applicationMode.Name).Submit();
				}
				else
				{
					if (operatingSystem.Alarms.Any(alarm => alarm.Autostarts.Any(start => start.ReferencedApplicationModes.Contains(applicationMode))))
					{
						new ApplicationModeNameNotValidMessage(applicationMode.Name).Submit();
					}
					else
					{
						if (operatingSystem.ScheduleTables.Any(table => table.Autostarts.Any(start => start.ReferencedApplicationModes.Contains(applicationMode))))
						{
							new ApplicationModeNameNotValidMessage(applicationMode.Name).Submit();
						}
						else
						{
							if (operatingSystem.Tasks.Any(task => task.AutostartApplicationModes.Contains(applicationMode)))
							{
								new ApplicationModeNameNotValidMessage(applicationMode.Name).Submit();
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Performs the event validation.
		/// </summary>
		/// <param name="operatingSystem">The operating system.</param>
		private static void PerformEventValidation(IOperatingSystemView operatingSystem)
		{
			foreach (IEvent osEvent in operatingSystem.Events)
			{
				// A mask is reported only when it needs more than 32 bits, such as 0x100000000.
				// Any mask up to 0xFFFFFFFF passes.
				if (osEvent.EventMask != 0 && osEvent.EventMask > uint.MaxValue)
				{
					new OsEventNo64BitSupport(osEvent.Name).Submit();
				}
			}
		}
	}
}
