using System;
using System.Collections.Generic;
using torneTec.Selvoro.Common.Plugins.OsCodeGenerator.Definition;
using torneTec.Selvoro.Common.Plugins.OsCodeGenerator.Messages;

namespace torneTec.Selvoro.Common.Plugins.OsCodeGenerator.ModuleView
{
    /// <summary>
    /// Defines the autostart of a <see cref="ScheduleTable"/>.
    /// </summary>
    internal class ScheduleTableAutostart :
        ViewItemBase,
        IScheduleTableAutostart
    {
        private readonly IOsScheduleTableAutostart autostart;
        private readonly ModuleViewBuilder moduleViewBuilder;

        /// <summary>
        /// Gets a value indicating whether [start synchron].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [start synchron]; otherwise, <c>false</c>.
        /// </value>
        public bool StartSynchronous { get; private set; }

        /// <summary>
        /// Gets a value indicating whether [start relative].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [start relative]; otherwise, <c>false</c>.
        /// </value>
        public bool StartTimeRelative { get; private set; }

        /// <summary>
        /// Gets the automatic start offset.
        /// </summary>
        /// <value>
        /// The automatic start offset.
        /// </value>
        public UInt64 AutoStartOffset { get; private set; }

        /// <summary>
        /// Gets the referenced application modes.
        /// </summary>
        /// <value>
        /// The referenced application modes.
        /// </value>
        public IEnumerable<IApplicationMode> ReferencedApplicationModes { get; private set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="ScheduleTableAutostart"/> class.
        /// </summary>
        /// <param name="autostart">The autostart information.</param>
        /// <param name="moduleViewBuilder">The parent builder.</param>
        public ScheduleTableAutostart(IOsScheduleTableAutostart autostart, ModuleViewBuilder moduleViewBuilder)
            : base(autostart)
        {
            this.autostart = autostart;
            this.moduleViewBuilder = moduleViewBuilder;
        }

        /// <summary>
        /// Initializes this instance.
        /// </summary>
        public override void Initialize()
        {
            List<IApplicationMode> appModes = new List<IApplicationMode>();

            // Each reference that resolves to no application mode is reported and skipped, so the
            // resulting list can be shorter than the configured references or empty.
            foreach (string appModeRef in this.autostart.OsScheduleTableAppModeRef)
            {
                IApplicationMode match = this.moduleViewBuilder.GetApplicationMode(appModeRef, this.autostart);
                if (match == null)
                {
                    this.moduleViewBuilder.ReportIssue(new OsAppModeNotValid(this.autostart.GetName()).Submit());
                }
                else
                {
                    appModes.Add(match);
                }
            }

            this.ReferencedApplicationModes = appModes;

            // Both flags come from one enum value, so at most one of them can be true; any other
            // autostart type leaves both false and is treated as absolute below.
            this.StartSynchronous = EnumOsScheduleTableAutostartType.SYNCHRON == this.autostart.OsScheduleTableAutostartType;
            this.StartTimeRelative = EnumOsScheduleTableAutostartType.RELATIVE == this.autostart.OsScheduleTableAutostartType;

            if (!this.StartSynchronous)
            {
                // Relative starts take the relative offset, every other non-synchronous start
                // takes the absolute value; Convert.ToUInt64 throws on a negative value rather
                // than wrapping.
                this.AutoStartOffset = this.StartTimeRelative ?
                    Convert.ToUInt64(this.autostart.OsScheduleTableRelOffset) :
                    Convert.ToUInt64(this.autostart.OsScheduleTableAbsValue);
            }
            else
            {
                // A synchronous start carries no offset, so the value is fixed at zero regardless
                // of the configured offsets.
                this.AutoStartOffset = 0;
            }
        }
    }
}
