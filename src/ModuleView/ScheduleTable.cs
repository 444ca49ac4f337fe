/*
 * Builds the code-generation view of one configured schedule table. Initialize resolves the
 * table's counter through the shared ModuleViewBuilder and adds itself to that counter's list of
 * connected schedule tables. It then wraps the expiry points, synchronisation entries and
 * autostarts in view objects and initializes each of them. Configuration problems are passed to
 * the builder's ReportIssue instead of stopping the build. The properties are only filled once
 * Initialize has run.
 */
namespace torneTec.Selvoro.Common.Plugins.OsCodeGenerator.ModuleView
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using Definition;
	using Messages;

	internal class ScheduleTable : ViewItemBase, IScheduleTable
	{
		private readonly IOsScheduleTable scheduleTable;
		private readonly ModuleViewBuilder moduleViewBuilder;

		public ScheduleTable(IOsScheduleTable scheduleTable, ModuleViewBuilder moduleViewBuilder)
			: base(scheduleTable)
		{
			this.scheduleTable = scheduleTable;
			this.moduleViewBuilder = moduleViewBuilder;
		}

		public IEnumerable<KeyValuePair<UInt64, IExpiryPoint>> ExpiryPoints { get; private set; }

		public UInt32 NumberOfExpiryPoints { get; private set; }

		public Int32 ExpiryPointIndex { get; private set; }

		public IEnumerable<IScheduleTableSynchronisation> SynchronizationStrategies { get; private set; }

		public ICounter ReferencedCounter { get; private set; }

		public UInt32 Duration { get; private set; }

		public Boolean IsRepeating { get; private set; }

		public IEnumerable<IScheduleTableAutostart> Autostarts { get; private set; }

		public override void Initialize()
		{
			this.NumberOfExpiryPoints = Convert.ToUInt32(this.scheduleTable.OsScheduleTableExpiryPoint.Count);

			// A ScheduleTable refers to a counter.
			if (!String.IsNullOrWhiteSpace(this.scheduleTable.OsScheduleTableCounterRef))
			{
				// GetCounter can return null. In that case no cross reference is added,
				// ReferencedCounter stays null and the duration check below is skipped.
				var referencedCounter = this.moduleViewBuilder.GetCounter(this.scheduleTable.OsScheduleTableCounterRef, this.scheduleTable);
				if (null != referencedCounter)
				{
					this.moduleViewBuilder.AppendCrossReferenceItem(referencedCounter.ConnectedScheduleTables, this);
				}

				this.ReferencedCounter = referencedCounter;
			}
			else
			{
				// An empty or whitespace counter reference is only reported. The remaining
				// properties are still computed, so later code must tolerate a null
				// ReferencedCounter.
				this.moduleViewBuilder.ReportIssue(new OsScheduleTablesMustHaveAValidCounterReferenceMessage(this.scheduleTable.GetName()).Submit());
			}

			this.Duration = Convert.ToUInt32(this.scheduleTable.OsScheduleTableDuration);
			this.SynchronizationStrategies = this.GetSynchronizationStrategies();
			this.IsRepeating = this.scheduleTable.OsScheduleTableRepeating;
			this.Autostarts = this.DetermineScheduleTableAutostart();

			if (null != this.ReferencedCounter)
			{
				// Valid durations lie in 1..MaximumValue+1, one full wrap of the counter. With
				// MaximumValue 65535, a duration of 65536 passes, while 0 and 65537 are reported.
				if (0U == this.Duration || this.Duration > (this.ReferencedCounter.MaximumValue + 1))
				{
					this.moduleViewBuilder.ReportIssue(new OsSchedTblWrongDuration(this.Name, this.ReferencedCounter.Name).Submit());
				}
			}

			// The result is a SortedList keyed by offset, so First() below yields the expiry point
			// with the smallest offset.
			this.ExpiryPoints = this.DetermineScheduleTableExpiryPoints();

			// This will safe us index out of range exceptions. Semantic validation will take care
			// about the issue if the collection is empty!
			if (this.ExpiryPoints.Any())
			{
				// Without expiry points, ExpiryPointIndex keeps its default of 0.
				this.ExpiryPointIndex = Convert.ToInt32(this.ExpiryPoints.First().Value.ItemId);
			}

			// The first item id is 0U!
			if (this.moduleViewBuilder.Configuration.OsScheduleTable.Contains(this.scheduleTable))
			{
				// ItemId is the table's zero-based position in the configuration list. If the
				// table is not in that list, ItemId keeps whatever the base class set.
				this.ItemId = Convert.ToUInt32(this.moduleViewBuilder.Configuration.OsScheduleTable.IndexOf(this.scheduleTable));
			}
		}

		/// <summary>
		/// Each expiry point is initialized before its Offset is read, because the key comes from
		/// the initialized view. A repeated offset is reported and the later point is dropped, so
		/// offsets 10, 0, 10 give keys 0 and 10, holding the first point with offset 10.
		/// </summary>
		private IEnumerable<KeyValuePair<UInt64, IExpiryPoint>> DetermineScheduleTableExpiryPoints()
		{
			var expiryPoints = new SortedList<UInt64, IExpiryPoint>();
			foreach (var expiryPoint in this.scheduleTable.OsScheduleTableExpiryPoint)
			{
				var scheduleTableExpiryPoint = new ExpiryPoint(expiryPoint, this.moduleViewBuilder);
				scheduleTableExpiryPoint.Initialize();

				if (expiryPoints.ContainsKey(scheduleTableExpiryPoint.Offset))
				{
					this.moduleViewBuilder.ReportIssue(new OsScheduleTableExpiryPointOffsetNotUniqueMessage(expiryPoint.OsScheduleTblExpPointOffset).Submit());
				}
				else
				{
					expiryPoints.Add(scheduleTableExpiryPoint.Offset, scheduleTableExpiryPoint);
				}
			}

			return expiryPoints;
		}

		/// <summary>
		/// Autostart views are created in configuration order, and each is initialized immediately
		/// with the shared builder.
		/// </summary>
		private IEnumerable<IScheduleTableAutostart> DetermineScheduleTableAutostart()
		{
			var autostarts = new List<IScheduleTableAutostart>();
			foreach (var autostart in this.scheduleTable.OsScheduleTableAutostart)
			{
				var autostartView = new ScheduleTableAutostart(autostart, this.moduleViewBuilder);
				autostartView.Initialize();
				autostarts.Add(autostartView);
			}

			return autostarts;
		}

		/// <summary>
		/// The synchronisation views are built without the builder, since they read only their own
		/// configuration entry.
		/// </summary>
		private IEnumerable<IScheduleTableSynchronisation> GetSynchronizationStrategies()
		{
			var synchronizationStrategies = new List<IScheduleTableSynchronisation>();
			foreach (var synchronization in this.scheduleTable.OsScheduleTableSync)
			{
				var syncView = new ScheduleTableSynchronization(synchronization);
				syncView.Initialize();
				synchronizationStrategies.Add(syncView);
			}

			return synchronizationStrategies;
		}
	}
}
