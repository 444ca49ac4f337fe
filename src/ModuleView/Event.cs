using System;
using System.Globalization;
using System.Linq;
using torneTec.Selvoro.Common.Plugins.OsCodeGenerator.Definition;
using torneTec.Selvoro.Common.Plugins.OsCodeGenerator.Messages;

namespace torneTec.Selvoro.Common.Plugins.OsCodeGenerator.ModuleView
{
	/// <summary>
	/// Represents an event which is a synchronization object. This object has no
	/// intrinsic synchronization semantics, but must be associated with extended tasks
	/// to be meaningful. An extended task, when it is waiting, waits for a specific event
	/// to occur. An event may be specified to be sent by Interrupt Service Routines
	/// (ISR) if required to do so. The cannot be sent by Basic Tasks. Events never
	/// queue, that is, if an event is sent two times in succession before the task has
	/// a chance to receive the event, the second sending is effectively ignored.
	/// </summary>
	class Event : ViewItemBase, IEvent
	{
		#region Fields

		/// <summary>
		/// The underlying OSEK Event.
		/// </summary>
		readonly IOsEvent eventItem;

		/// <summary>
		/// The module view builder.
		/// </summary>
		readonly ModuleViewBuilder moduleViewBuilder;

		#endregion

		#region IEvent members

		/// <summary>
		/// Gets the representation mask of the event which differs from all others.<para />
		/// NOTE: The event mask gets computed automatically when <see cref="IOsEvent.OsEventMask" />
		/// is not specified. To achieve this, the algorithm assumes that there are
		/// 32 event masks, each representing a bit in the 32-bit unsigned integer.<para />
		/// Example: mask 0x0001, then 0x0002, then 0x0004, and so on.
		/// </summary>
		public UInt64 EventMask { get; private set; }

		#endregion

		#region Constructor

		/// <summary>
		/// Initializes a new instance of the <see cref="Event"/> class.
		/// </summary>
		/// <param name="eventItem">
		/// The event item.
		/// </param>
		/// <param name="moduleViewBuilder">
		/// The module view builder.
		/// </param>
		public Event(IOsEvent eventItem, ModuleViewBuilder moduleViewBuilder)
			:
			base(eventItem)
		{
			// The builder is needed later to reach every task and its event references.
			this.eventItem = eventItem;
			this.moduleViewBuilder = moduleViewBuilder;
		}

		#endregion

		#region Initialization

		/// <summary>
		/// This method initializes the current object and the connected
		/// objects of the module view.
		/// </summary>
		public override void Initialize()
		{
			// check whether we got a mask defined in the model ...
			if ((this.eventItem.OsEventMask != null) && (this.eventItem.OsEventMask.Value > 0))
			{
				// ... and take this value as the mask
				this.EventMask = Convert.ToUInt64(this.eventItem.OsEventMask.Value);

				// done
				return;
			}

			// else: we got an automatic event mask to compute
			this.EventMask = this.AutoComputeEventMask();
		}

		/// <summary>
		/// A method for automatically computing the event masks for
		/// all events on the basis of which events are assigned to which
		/// tasks. Note that these tasks must be "extended tasks" not
		/// "basic tasks", otherwise they are not allowed to wait
		/// for an event to occur.
		/// Assumptions:
		/// Up to 32 events can be assigned to each task and masks must
		/// not repeat.
		/// </summary>
		ulong AutoComputeEventMask()
		{
			// before we begin, we'll count the bits in the masks
			// of all events which are also defined in tasks.
			// this sum builds the resulting (preset) event mask

			// build and initialize the sum
			ulong sum = 0;

			// for all tasks
			foreach (IOsTask task in this.moduleViewBuilder.Configuration.OsTask)
			{
				// build and initialize the task's mask
				ulong taskMask = 0;

				// ... and whether the event is used in the task
				bool wantedEvent = false;

				// for all event references in the task
				foreach (string eventRef in task.OsTaskEventRef)
				{
					// solve the reference
					IOsEvent eve = this.moduleViewBuilder.SolveReference<IOsEvent>(
						eventRef, task);

					// found our event
					if (this.eventItem == eve)
					{
						// we now need -always- expanded state
						wantedEvent = true;
					}
					// another event: account its mask, the defined one or the one computed for it
					else if (eve != null)
					{
						taskMask |= this.moduleViewBuilder.GetEvent(eve).EventMask;
					}
				}
				// account this mask for the total sum
				// only if "wantedEvent" is true
				if (wantedEvent)
				{
					// account the bits
					sum |= taskMask;
				}
			}

			// now we got all our masks assigned to 1
			// we need to account this and use these bit positions positions

			// only work with 32-bit masks
			sum &= 0xFFFFFFFF;

			// prepare the resulting mask
			ulong mask = 1;

			// build and initialize a "failure" flag
			bool overflow = false;

			// before we begin, let's compute a proper first mask
			// go on until we find an initial "0" bit
			while (((sum & 0x00000001) == 1) && !overflow)
			{
				// divide the sum by 2
				sum /= 2;

				// check for possible overflow
				if (mask < 0x80000000)
				{
					// take the next bit
					mask *= 2;
				}
				else
				{
					// we overflowed
					overflow = true;
				}
			}

			// now we got a definitely unused initial mask
			if (!overflow)
			{
				// report that auto computation was successful
				new OsEventMasksAutoGenerated(this.eventItem.GetName(),
					mask.ToString(CultureInfo.InvariantCulture)).Submit();

				// success
				return mask;
			}
			// else: it failed! :-(
			else
			{
				// A mask of 0 stands for failure; it still gets stored as EventMask, so callers
				// have to check for 0 themselves.
				this.moduleViewBuilder.ReportIssue(
					new OsEventAutoGenerationFailed(eventItem.GetName()).Submit()
				);

				// no assignment => zero mask: bad value!
				return 0;
			}
		}
		#endregion
	}
}
