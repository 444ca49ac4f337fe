/*
 * Turns one schedule table synchronisation entry into the values code generation reads. All of the
 * work happens in the constructor, so Initialize has nothing left to do.
 */
namespace torneTec.Selvoro.Common.Plugins.OsCodeGenerator.ModuleView
{
	using System;
	using Definition;

	internal class ScheduleTableSynchronization : ViewItemBase, IScheduleTableSynchronisation
	{
		private const String SynchronisationTypeSuffix = "_SYNCHRONISATION";

		public ScheduleTableSynchronization(IOsScheduleTableSync synchronization)
			: base(synchronization)
		{
			// IsExplicitlySynchronizing has three states: true for EXPLICIT, false for IMPLICIT,
			// and null for any other strategy.
			if (EnumOsScheduleTblSyncStrategy.EXPLICIT == synchronization.OsScheduleTblSyncStrategy)
			{
				this.IsExplicitlySynchronizing = true;

				// An explicit strategy without a configured precision leaves
				// ExplicitSynchronizingPrecision at its default of 0.
				if (null != synchronization.OsScheduleTblExplicitPrecision)
				{
					this.ExplicitSynchronizingPrecision = Convert.ToUInt64(synchronization.OsScheduleTblExplicitPrecision.Value);
				}
			}
			else
			{
				this.ExplicitSynchronizingPrecision = 0;
				this.IsExplicitlySynchronizing = EnumOsScheduleTblSyncStrategy.IMPLICIT == synchronization.OsScheduleTblSyncStrategy ? (Boolean?)false : null;
			}

			// Strategy EXPLICIT becomes "EXPLICIT_SYNCHRONISATION". For a value the enum does not
			// define, Enum.GetName returns null and only the suffix remains.
			this.SynchronizationType = Enum.GetName(typeof(EnumOsScheduleTblSyncStrategy), synchronization.OsScheduleTblSyncStrategy) + SynchronisationTypeSuffix;
		}

		public Boolean? IsExplicitlySynchronizing { get; private set; }

		public UInt64 ExplicitSynchronizingPrecision { get; private set; }

		public String SynchronizationType { get; private set; }

		public override void Initialize()
		{
			// Nothing to do here!
		}
	}
}
