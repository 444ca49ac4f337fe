/*
 * Wraps one autostart entry of an alarm for the code-generation view. Initialize, called by the
 * owning Alarm right after construction, converts the configured alarm and cycle times to unsigned
 * values, records whether the start is absolute, and resolves the referenced application modes
 * through the shared builder. Issues are reported under the owning alarm's name.
 */
using System;
using System.Collections.Generic;
using torneTec.CmnEcuConfigBaseServices;
using torneTec.Selvoro.Common.Plugins.OsCodeGenerator.Definition;
using torneTec.Selvoro.Common.Plugins.OsCodeGenerator.Messages;

namespace torneTec.Selvoro.Common.Plugins.OsCodeGenerator.ModuleView
{
    internal class AlarmAutostart :
        ViewItemBase,
        IAlarmAutostart
    {
        private readonly IOsAlarmAutostart autostart;
        private readonly ModuleViewBuilder moduleViewBuilder;
        /// <summary>
        /// Owning alarm, kept so that reported issues carry its name.
        /// </summary>
        private readonly IOsAlarm alarm;

        public bool AbsoluteAutoStart { get; private set; }

        public UInt32 AutostartCycleTime { get; private set; }

        /// <summary>
        /// Compared by Alarm.Validate against the driving counter's maximum value.
        /// </summary>
        public UInt32 AutostartAlarmTime { get; private set; }

        public IEnumerable<IApplicationMode> ReferencedApplicationModes { get; private set; }


        public AlarmAutostart(IOsAlarmAutostart autostart, IOsAlarm alarm, ModuleViewBuilder moduleViewBuilder)
            : base(autostart)
        {
            this.autostart = autostart;
            this.alarm = alarm;
            this.moduleViewBuilder = moduleViewBuilder;
        }

        public override void Initialize()
        {
            // Any autostart type other than ABSOLUTE gives false.
            this.AbsoluteAutoStart = EnumOsAlarmAutostartType.ABSOLUTE == this.autostart.OsAlarmAutostartType;
            // A negative alarm time is reported and leaves the alarm time at zero.
            if (this.autostart.OsAlarmAlarmTime >= 0)
            {
                this.AutostartAlarmTime = Convert.ToUInt32(this.autostart.OsAlarmAlarmTime);
            }
            else
            {
                this.moduleViewBuilder.ReportIssue(new OsAlarmAlarmTimeSmallerZero(this.alarm.GetName()).Submit());
            }
            // A negative cycle time is reported the same way and leaves the cycle time at zero.
            if (this.autostart.OsAlarmCycleTime >= 0)
            {
                this.AutostartCycleTime = Convert.ToUInt32(this.autostart.OsAlarmCycleTime);
            }
            else
            {
                this.moduleViewBuilder.ReportIssue(new OsAlarmCycleTimeSmallerZero(this.alarm.GetName()).Submit());
            }
            this.ReferencedApplicationModes = this.GetReferencedApplicationModes();
        }

        /// <summary>
        /// Unresolved references are reported and dropped, so the result can be shorter than the
        /// reference list; duplicate references are each kept once resolved, and an empty reference
        /// list gives an empty list.
        /// </summary>
        private IEnumerable<IApplicationMode> GetReferencedApplicationModes()
        {
            IList<IApplicationMode> appModes = new List<IApplicationMode>();
            foreach (string appModeRef in this.autostart.OsAlarmAppModeRef)
            {
                IApplicationMode match = this.moduleViewBuilder.GetApplicationMode(appModeRef, this.autostart);
                if (match == null)
                {
                    this.moduleViewBuilder.ReportIssue(new OsAppModeNotValid(this.alarm.GetName()).Submit());
                }
                else
                {
                    appModes.Add(match);
                }
            }

            return appModes;
        }
    }
}
