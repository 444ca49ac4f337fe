using System;
using System.Collections.Generic;
using System.Linq;
using torneTec.Selvoro.Common.Plugins.OsCodeGenerator.Definition;
using torneTec.Selvoro.Common.Plugins.OsCodeGenerator.Messages;

namespace torneTec.Selvoro.Common.Plugins.OsCodeGenerator.ModuleView
{
	/// <summary>
	/// Represents a discrete time in a schedule table that expires after a specified
	/// offset in the schedule table. The offset is measured in the counter ticks of the
	/// base increased by the processing occured in the preceding expiry points.
	/// </summary>
	class ExpiryPoint : ViewItemBase, IExpiryPoint
	{
		#region Fields

		/// <summary>
		/// The underlying OSEK OS Expiry Point for schedule tables.
		/// </summary>
		readonly IOsScheduleTableExpiryPoint expiryPoint;

		/// <summary>
		/// The module view builder.
		/// </summary>
		readonly ModuleViewBuilder moduleViewBuilder;

		/// <summary>
		/// Indicates that the expiry point was initialized.
		/// </summary>
		bool initialized;

		/// <summary>
		/// The number of events of all schedule table expiry points initialized so far.
		/// </summary>
		static uint numberOfAllScheduleTableEvents;

		/// <summary>
		/// The number of tasks of all schedule table expiry points initialized so far.
		/// </summary>
		static uint numberOfAllScheduleTableTasks;

		/// <summary>
		/// The number of expiry points created so far.
		/// </summary>
		static uint itemCount;
		#endregion

		#region IExpiryPoint members

		/// <summary>
		/// Gets the offset of the active index of the whole model
		/// of OSEK OS schedule tables contained in this view.<para />
		/// This property will removed soon.
		/// </summary>
		public UInt32 IndexEvent { get; private set; }

		/// <summary>
		/// Gets the offset of the active index of the whole model
		/// of OSEK OS schedule tables contained in this view.<para />
		/// This property will removed soon.
		/// </summary>
		public UInt32 IndexTask { get; private set; }

		/// <summary>
		/// Gets the list of events to set in this expiry point.
		/// </summary>
		public IEnumerable<IEvent> EventsToSet { get; private set; }

		/// <summary>
		/// Gets the list of tasks to activate in this expiry point.
		/// </summary>
		public IEnumerable<ITask> TasksToActivate { get; private set; }

		/// <summary>
		/// Gets the list of tasks associated with the events to set in this expiry point.
		/// </summary>
		public IEnumerable<ITask> EventAssociatedTasks { get; private set; }

		/// <summary>
		/// Gets the offset from the last expiry point of this schedule
		/// table in counter ticks (in case this is the first expiry point,
		/// the offset is measured from the beginning of the schedule table).
		/// </summary>
		public UInt64 Offset { get; private set; }

		/// <summary>
		/// Gets the maximum number of counter ticks advance for the
		/// next expiry point of the schedule table. 
		/// </summary>
		public UInt64 MaximumAdvance { get; private set; }

		/// <summary>
		/// Gets the maximum number of counter ticks retard for the
		/// next expiry point of the schedule table.
		/// </summary>
		public UInt64 MaximumRetard { get; private set; }

		#endregion

		#region Constructor

		/// <summary>
		/// Initializes a new instance of the <see cref="ExpiryPoint"/> class.
		/// </summary>
		/// <param name="expiryPoint">
		/// The underlying expiry point.
		/// </param>
		/// <param name="moduleViewBuilder">
		/// The module view builder.
		/// </param>
		public ExpiryPoint(IOsScheduleTableExpiryPoint expiryPoint, ModuleViewBuilder moduleViewBuilder)
			:
			base(expiryPoint)
		{
			// The builder resolves the event and task references during Initialize.
			this.expiryPoint = expiryPoint;
			this.moduleViewBuilder = moduleViewBuilder;

			// start with empty first
			this.EventsToSet = new List<IEvent>();
			// Both lists start empty so templates never see null before initialization.
			this.TasksToActivate = new List<ITask>();

			// count the items
			this.ItemId = itemCount;
			// ItemId is numbered globally across every schedule table through a static counter, so
			// Reset must run before each new build.
			itemCount++;
		}

		#endregion


		#region Operations

		/// <summary>
		/// This method performs initialization of the public properties of an
		/// instance of an expiry point class.
		/// </summary>
		public override void Initialize()
		{
			// GUARD
			if (this.initialized)
			{
				// The guard keeps a second call from adding this point's counts to the static
				// totals twice.
				return;
			}

			// Only the first adjustable entry is used; when there are more, a warning is reported.
			IOsScheduleTblAdjustableExpPoint firstAdj;

			// check whether there is an adjustable expiry point
			if (this.expiryPoint.OsScheduleTblAdjustableExpPoint.Any())
			{
				// retrieve the first (and only) one
				firstAdj = this.expiryPoint.OsScheduleTblAdjustableExpPoint.First();

				// evaluate the advance property
				this.MaximumAdvance = Convert.ToUInt64(firstAdj.OsScheduleTableMaxAdvance);

				// evaluate the retard property
				this.MaximumRetard = Convert.ToUInt64(firstAdj.OsScheduleTableMaxRetard);

				// check for the only allowed situation
				if (this.expiryPoint.OsScheduleTblAdjustableExpPoint.Last() != firstAdj)
				{
					// report this issue
					this.moduleViewBuilder.ReportIssue(
						new OsExpiryPointMoreAdvRet(this.expiryPoint.GetName()).Submit()
					);
				}
			}
			else
			{
				// set manually to zero
				this.MaximumAdvance = 0;
				// Without an adjustable expiry point, both advance and retard are 0.
				this.MaximumRetard = 0;
			}

			// get the offset
			this.Offset = Convert.ToUInt64(this.expiryPoint.OsScheduleTblExpPointOffset);

			// the sets of events / tasks
			IList<IEvent> eventList;
			// The events and their tasks are filled in pairs, so position i in each list belongs
			// to the same setting.
			this.EventAssociatedTasks = this.DetermineEventAndTaskSettings(out eventList);
			// An event is added only when its task reference also resolves, which keeps both lists
			// the same length.
			this.EventsToSet = eventList;
			// Activations whose task does not resolve are dropped without a message.
			this.TasksToActivate = this.DetermineTaskActivations();

			// check whether both sets are empty
			if (!this.TasksToActivate.Any() && !this.EventsToSet.Any())
			{
				// report this issue
				this.moduleViewBuilder.ReportIssue(
					new OsExpiryPointNoTaskEvent(this.Name).Submit()
				);

				// we continue nonetheless
			}

			// evaluate the offset properties
			// the offset in counter ticks from the last expiry point
			// (for calculations)
			this.Offset = Convert.ToUInt64(this.expiryPoint.OsScheduleTblExpPointOffset);

			// the offset in generic assembly elements
			// Deprecated / obsolete
			this.IndexEvent = numberOfAllScheduleTableEvents;
			// Each index is the running total before this point, which gives it a start offset
			// into the global arrays. Example: earlier points held 3 tasks, so this one starts at
			// 3.
			this.IndexTask = numberOfAllScheduleTableTasks;

			// update our absolute index values
			numberOfAllScheduleTableTasks += Convert.ToUInt32(this.TasksToActivate.Count());
			// The running totals depend on the order of initialization, so points must be
			// initialized in their generated order.
			numberOfAllScheduleTableEvents += Convert.ToUInt32(this.EventsToSet.Count());

			// lock the result
			this.initialized = true;
		}

		/// <summary>
		/// Clears the static counters shared by all expiry points; it must be called before
		/// building a new view.
		/// </summary>
		internal static void Reset()
		{
			// reset interlocked counters
			numberOfAllScheduleTableEvents = 0;
			numberOfAllScheduleTableTasks = 0;
			// Resetting itemCount also restarts ItemId numbering at 0 for the next build.
			itemCount = 0;
		}

		/// <summary>
		/// A method for determining the list of schedule table events for
		/// the expiry point.
		/// </summary>
		/// <returns>
		/// Returns the tasks associated with the valid event settings.
		/// </returns>
		IEnumerable<ITask> DetermineEventAndTaskSettings(out IList<IEvent> eventList)
		{
			// our lists
			IList<ITask> list = new List<ITask>();
			// The out list is always assigned, even when no settings exist.
			eventList = new List<IEvent>();

			// for each event and task
			foreach (IOsScheduleTableEventSetting item in this.expiryPoint.OsScheduleTableEventSetting)
			{
				// solve the event reference
				IEvent evt = this.moduleViewBuilder.GetEvent(item.OsScheduleTableSetEventRef, item);

				// if the referenced target is not valid
				if (evt == null)
				{
					// report this issue
					this.moduleViewBuilder.ReportIssue(
						new OsExpiryPointEventNotValid(item.OsScheduleTableSetEventRef, this.Name).Submit()
					);

					// skip this setting
					continue;
				}

				// solve the task reference
				ITask task = this.moduleViewBuilder.GetTask(item.OsScheduleTableSetEventTaskRef, item);

				// if the referenced target is not valid
				if (task == null)
				{
					// report this issue
					this.moduleViewBuilder.ReportIssue(
						new OsExpiryPointEventTaskNotValid(item.OsScheduleTableSetEventTaskRef, this.Name).Submit()
					);

					// skip this setting
					continue;
				}

				// add the event as well
				eventList.Add(evt);

				// there might be the same task for more events, so continue
				// and add the task anyway
				list.Add(task);
			}

			// success
			return list;
		}

		/// <summary>
		/// A method for determining the list of schedule table task activations
		/// for the expiry point.
		/// </summary>
		/// <returns>
		/// Returns the tasks of the valid task activations.
		/// </returns>
		IEnumerable<ITask> DetermineTaskActivations()
		{
			// our list
			IList<ITask> list = new List<ITask>();

			// for each activation
			foreach (IOsScheduleTableTaskActivation activation in this.expiryPoint.OsScheduleTableTaskActivation)
			{
				// solve the reference
				ITask task = this.moduleViewBuilder.GetTask(activation.OsScheduleTableActivateTaskRef, activation);

				// if the referenced target is valid
				if (task != null)
				{
					// add it here
					list.Add(task);
				}
			}
			// success
			return list;
		}
		#endregion

	}
}
