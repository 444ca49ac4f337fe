using System;
using System.Collections.Generic;
using torneTec.Selvoro.Common.Plugins.OsCodeGenerator.Definition;
using torneTec.Selvoro.Common.Plugins.OsCodeGenerator.Messages;

namespace torneTec.Selvoro.Common.Plugins.OsCodeGenerator.ModuleView
{
	/// <summary>
	/// Represents a counter, that is, an architecture-dependent
	/// hardware or software system implementing a timing mechanism.
	/// This timing mechanism is typically based on events that are
	/// regularly triggered by an oscillator, a signal received over
	/// the network, or by some other periodic event.
	/// </summary>
	class Counter : ViewItemBase, ICounter
	{
		#region Fields

		/// <summary>
		/// The counter.
		/// </summary>
		readonly IOsCounter counter;

		/// <summary>
		/// The module view builder.
		/// </summary>
		readonly ModuleViewBuilder moduleViewBuilder;

		#endregion

		#region ICounter members

		/// <summary>
		/// Gets a collection of schedule tables referring to the current
		/// counter as the driving counter.
		/// </summary>
		public IEnumerable<IScheduleTable> ConnectedScheduleTables { get; private set; }

		/// <summary>
		/// Gets the upper limit of the counter in counter ticks.<para/>
		/// Specifies the maximum number of ticks in the described
		/// unit before the counter resets.<para/>
		/// The maximum value of the hardware counter is not limited by
		/// the OSEK OS, except only by the invariant that the sum of the
		/// maximum hardware counter and the initial value of the hardware
		/// counter (last counter value before reset) must not overflow.
		/// </summary>
		public UInt32 MaximumValue { get; private set; }

		/// <summary>
		/// Gets the index of the schedule table in the module view.<para/>
		/// This value is deprecated and will be dropped in fture
		/// implementations. It is provided only for the coexistence
		/// with the templates currently in use.
		/// </summary>
		public UInt32 ScheduleTableIndex { get; private set; }

		/// <summary>
		/// Gets a value indicating whether the counter is used as
		/// the system timer or not.
		/// </summary>
		public Boolean IsSystemTimer { get; private set; }

		/// <summary>
		/// Gets a value indicating whether the counter is a software counter.
		/// </summary>
		public Boolean IsSoftwareCounter { get; private set; }

		/// <summary>
		/// Gets a value indicating whether the counter is a hardware counter
		/// which is ignored by the OS code generator because it ticks too fast.
		/// </summary>
		public Boolean IsIgnoredHardwareCounter { get; private set; }

		/// <summary>
		/// Gets the time resolution of the counter in seconds.
		/// </summary>
		public Double TimeResolution { get; private set; }

		/// <summary>
		/// Gets the minimum allowed cycle range for cyclic alarms which
		/// use the counter as the driving counter.
		/// </summary>
		public UInt32 MinimumCycle { get; private set; }

		/// <summary>
		/// Gets the number of ticks of the underlying hardware or software
		/// counter that constitute 1 tick of this counter.
		/// </summary>
		public UInt32 TicksPerBaseTime { get; private set; }

		/// <summary>
		/// Gets a list of alarms driven by this counter.
		/// </summary>
		public IEnumerable<IAlarm> TriggeredAlarms { get; private set; }

		#endregion

		#region Constructor

		/// <summary>
		/// Initializes a new instance of the <see cref="Counter"/> class.
		/// </summary>
		/// <param name="counter">
		/// The counter to be wrapped by the <see cref="Counter"/> instance.
		/// </param>
		/// <param name="moduleViewBuilder">
		/// The module view builder.
		/// </param>
		public Counter(IOsCounter counter, ModuleViewBuilder moduleViewBuilder)
			: base(counter)
		{
			// The builder is kept so that Initialize can resolve alarms, schedule tables and the
			// system timer.
			this.counter = counter;
			this.moduleViewBuilder = moduleViewBuilder;
			// Starts as an empty list so the property is never null before Initialize runs.
			this.ConnectedScheduleTables = new List<IScheduleTable>();
			this.ScheduleTableIndex = 0;
		}

		#endregion

		#region Operations

		/// <summary>
		/// This method initializes the current object and the connected
		/// objects of the module view.
		/// </summary>
		public override void Initialize()
		{
			// evaluate the "IsSoftwareCounter" property
			this.IsSoftwareCounter = (EnumOsCounterType.SOFTWARE == this.counter.OsCounterType);

			// determine whether we have a system timer
			this.IsSystemTimer = this.CheckSystemTimer();

			// initialize the time resolution with its default value
			// it might change when determining the resolution
			// soley based on the counter's properties. See below.
			this.TimeResolution = Double.NaN;

			// get the counter's maximum value for the getter
			this.MaximumValue = Convert.ToUInt32(this.counter.OsCounterMaxAllowedValue);

			// get the counter's minimum cycle
			this.MinimumCycle = Convert.ToUInt32(this.counter.OsCounterMinCycle);

			// the counter's ticks per base time for the getter
			this.TicksPerBaseTime = Convert.ToUInt32(this.counter.OsCounterTicksPerBase);

			// also initialize the "ignored" property to false.
			// it might change during determining the resolution.
			this.IsIgnoredHardwareCounter = false;

			// determine the time resolution
			this.DetermineTimeResolution();

			// determine all alarm which are driven by this counter
			this.TriggeredAlarms = this.DetermineTriggeredAlarms();

			// determine all schedule tables refering to this counter
			this.ConnectedScheduleTables = this.DetermineConnectedScheduleTables();

			// we'll take a look at the index number of this counter
			// in the OsCounter collection of the OS model
			// Deprecated / obsolete
			this.ItemId = Convert.ToUInt32(this.moduleViewBuilder.Configuration.OsCounter.IndexOf(this.counter));
		}

		/// <summary>
		/// A method for ignoring a hardware counter.
		/// </summary>
		public void Ignore()
		{
			// Ignore only sets the flag; the resolution, alarms and schedule tables stay as
			// computed, and a later Initialize sets the flag back to false.
			this.IsIgnoredHardwareCounter = true;
		}

		/// <summary>
		/// A method for determining the time resolution of a hardware
		/// counter.<para/>
		/// NOTE: Does nothing for non-hardware counters.
		/// </summary>
		void DetermineTimeResolution()
		{
			// no need to compute the resolution for software counters
			if (this.IsSoftwareCounter)
			{
				// Software counters keep TimeResolution at NaN, so consumers must not treat NaN as
				// an error on its own.
				return;
			}

			// this is a hardware counter
			bool error = false;

			// check whether we got a  bad frequency value ...
			if (!this.counter.OsSecondsPerTick.HasValue ||
				this.counter.OsSecondsPerTick <= 0d)
			{
				// report this issue
				this.moduleViewBuilder.ReportIssue(
					new OsCounterWrongSecondsPerTick(counter.GetName()).Submit()
				);
				// Both checks always run so that one pass reports every problem with the counter.
				error = true;
			}

			// check whether we got a bad TPB value ...
			if (this.counter.OsCounterTicksPerBase <= 0)
			{
				// report this issue
				this.moduleViewBuilder.ReportIssue(
					new OsCounterWrongTicksPerBase(counter.GetName()).Submit()
				);
				// A tick count per base of zero or less is rejected before it is used as a
				// multiplier.
				error = true;
			}

			// can we compute the resolution?
			if (!error)
			{
				// Resolution is seconds per tick times ticks per base. Example: 0.0001 s per tick
				// with 10 ticks per base gives 0.001 s.
				this.TimeResolution = this.counter.OsSecondsPerTick.Value * this.counter.OsCounterTicksPerBase;
			}
		}

		/// <summary>
		/// Determines the list of alarms which are driven by the current
		/// counter and adds each of them to the internal list of the
		/// counter object. Also sets the counter index for each alarm to the current
		/// counter index and reports issues which have occured while doing so.
		/// </summary>
		IEnumerable<IAlarm> DetermineTriggeredAlarms()
		{
			// our list
			List<IAlarm> alarms = new List<IAlarm>();

			// for each os alarm
			foreach (IOsAlarm osAlarm in this.moduleViewBuilder.Configuration.OsAlarm)
			{
				// read the counter reference:
				string counterRef = osAlarm.OsAlarmCounterRef;

				// check whether we got one
				if (String.IsNullOrWhiteSpace(counterRef))
				{
					// report this issue
					this.moduleViewBuilder.ReportIssue(
						new OsAlarmCounterNotVaild(osAlarm.GetName()).Submit()
					);
				}
				else
				{
					// solve the reference
					IOsCounter counter = this.moduleViewBuilder.SolveReference<IOsCounter>(
						counterRef, osAlarm);

					// check whether this is our counter
					if (counter == this.counter)
					{
						// create an alarm
						IAlarm alarm = this.moduleViewBuilder.GetAlarm(osAlarm);

						// add it to the list
						alarms.Add(alarm);
					}
				}
			}

			// success
			return alarms;
		}

		/// <summary>
		/// Determines the list of schedule tables which are connected to the current
		/// counter as their driving counter and adds each of them to the internal list of the
		/// counter object. Reports issues if any occured.
		/// </summary>
		IEnumerable<IScheduleTable> DetermineConnectedScheduleTables()
		{
			// our list
			List<IScheduleTable> schedTbl = new List<IScheduleTable>();

			// for each os schedTbl
			foreach (IOsScheduleTable osSchedTbl in this.moduleViewBuilder.Configuration.OsScheduleTable)
			{
				// read the counter reference:
				string counterRef = osSchedTbl.OsScheduleTableCounterRef;

				// check whether we got one
				if (String.IsNullOrWhiteSpace(counterRef))
				{
					// report this issue
					this.moduleViewBuilder.ReportIssue(
						new OsSchedTblNotValidCounter(osSchedTbl.GetName()).Submit()
					);
				}
				else
				{
					// solve the reference
					IOsCounter counter = this.moduleViewBuilder.SolveReference<IOsCounter>(
						counterRef, osSchedTbl);

					// check whether this is our counter
					if (counter == this.counter)
					{
						// create the schedule table
						IScheduleTable schedTblObj = this.moduleViewBuilder.GetScheduleTable(osSchedTbl);

						// add it to the list
						schedTbl.Add(schedTblObj);
					}
				}
			}

			// success
			return schedTbl;
		}

		#endregion

		/// <summary>
		/// A method which checks whether the counter is the system timer of the OS.
		/// </summary>
		bool CheckSystemTimer()
		{
			// Reference equality is used, so a different object with the same content is not the
			// system timer.
			return (this.counter == this.moduleViewBuilder.GetSystemTimer());
		}
	}
}
