using System;
using System.Collections.Generic;
using System.Linq;

using torneTec.Selvoro.Common.Plugins.OsCodeGenerator.Definition;
using torneTec.Selvoro.Common.Plugins.OsCodeGenerator.Messages;

namespace torneTec.Selvoro.Common.Plugins.OsCodeGenerator.ModuleView
{
    /// <summary>
    /// Read-only view over one OS configuration; everything is computed once in the constructor,
    /// and the constructor also adds the scheduler resource and the idle task to the configuration
    /// it is given, unless it holds them already.
    /// </summary>
    internal class OperatingSystemModuleView : IOperatingSystemView
    {
        #region Fields ***************************************************

        /// <summary>
        /// Builder to get the <see cref="IViewItemBase"/>s this view consists of.
        /// </summary>
        private readonly ModuleViewBuilder moduleViewBuilder;

        /// <summary>
        /// Basic sample rate triggering tasks per <see cref="IApplicationMode"/>, resulting from an ALARM or SCHEDULETABLE.
        /// </summary>
        private readonly IDictionary<IApplicationMode, ITask> basicRateTasks;
        #endregion *******************************************************

        #region Properties ***********************************************

        /// <summary>
        /// All <see cref="Task"/>s this view consist of.
        /// </summary>
        public IEnumerable<ITask> Tasks
        {
            get;
            private set;
        }

        /// <summary>
        /// All <see cref="ICounter"/>s this view consists of.
        /// </summary>
        public IEnumerable<ICounter> Counters
        {
            get;
            private set;
        }

        /// <summary>
        /// All <see cref="IAlarm"/>s this view consists of.
        /// </summary>
        public IEnumerable<IAlarm> Alarms
        {
            get;
            private set;
        }

        /// <summary>
        /// All <see cref="IScheduleTable"/>s this view consists of.
        /// </summary>
        public IEnumerable<IScheduleTable> ScheduleTables
        {
            get;
            private set;
        }

        /// <summary>
        /// All <see cref="IExpiryPoint"/>s this view consists of.
        /// </summary>
        public IEnumerable<IExpiryPoint> ExpiryPoints
        {
            get;
            private set;
        }

        /// <summary>
        /// All <see cref="IResource"/>s this view consists of.
        /// </summary>
        public IEnumerable<IResource> Resources
        {
            get;
            private set;
        }

        /// <summary>
        /// All <see cref="IEvent"/>s this view consists of.
        /// </summary>
        public IEnumerable<IEvent> Events
        {
            get;
            private set;
        }

        /// <summary>
        /// All <see cref="IApplicationMode"/>s this view consists of.
        /// </summary>
        public IEnumerable<IApplicationMode> ApplicationModes
        {
            get;
            private set;
        }

        /// <summary>
        /// The <see cref="IOperatingSystemConfiguration"/> this view consists of.
        /// </summary>
        public IOperatingSystemConfiguration Configuration
        {
            get;
            private set;
        }

        /// <summary>
        /// Returns the system timer <see cref="ICounter"/>.
        /// </summary>
        public ICounter SystemTimer
        {
            get
            {
                // Null when the configuration names no system timer, so this property can return
                // null.
                var osSystemTimerCounter = moduleViewBuilder.GetSystemTimer();
                return osSystemTimerCounter == null ? null : moduleViewBuilder.GetCounter(osSystemTimerCounter);
            }
        }

        /// <summary>
        /// Returns the default <see cref="IApplicationMode"/> if any is defined; otherwise NoApplicationMode is returned.
        /// </summary>
        public IApplicationMode DefaultApplicationMode
        {
            get
            {
                // With no modes this returns NoApplicationMode; with modes but none flagged
                // default it returns null, and with more than one flagged default SingleOrDefault
                // throws.
                return ApplicationModes.Any()
                            ? ApplicationModes.SingleOrDefault(appMode => appMode.IsDefaultApplicationMode)
                            : ApplicationMode.NoApplicationMode;
            }
        }

        /// <summary>
        /// Returns true if any schedule table is explicitly synchronizing.
        /// </summary>
        public bool HasExplicitlySynchronizingScheduleTables
        {
            get
            {
                // IsExplicitlySynchronizing is a nullable flag; only strategies whose flag is set
                // and true count.
                return ScheduleTables.Any(scheduleTable =>
                                             scheduleTable.SynchronizationStrategies.Where(
                                                 strategy => strategy.IsExplicitlySynchronizing != null)
                                                 .Any(
                                                     strategy =>
                                                     strategy.IsExplicitlySynchronizing != null &&
                                                     strategy.IsExplicitlySynchronizing.Value));
            }
        }

        /// <summary>
        /// Returns true if any ocurred error has failed during the generation of this view.
        /// </summary>
        public bool HasErrors
        {
            get;
            private set;
        }

        #endregion *******************************************************

        #region (De)Constructors *****************************************

        /// <summary>
        /// Initializes a new instance of the <see cref="OperatingSystemModuleView"/> class.
        /// </summary>
        /// <param name="operatingSystemConfiguration">The <see cref="IOs"/> which is used to initialize this view.</param>
        public OperatingSystemModuleView(IOs operatingSystemConfiguration)
        {
            // Clears ExpiryPoint's shared state so item ids from an earlier view do not carry into
            // this one.
            ExpiryPoint.Reset();
            HasErrors = false;
            moduleViewBuilder = new ModuleViewBuilder(operatingSystemConfiguration);
            basicRateTasks = new Dictionary<IApplicationMode, ITask>();

            // NOTE: order is important since parts require initialized other parts!
            UpdateConfiguration(operatingSystemConfiguration);
            Alarms = InitializeAlarms(operatingSystemConfiguration);
            Counters = InitializeCounters(operatingSystemConfiguration);
            ScheduleTables = InitializeScheduleTables(operatingSystemConfiguration);
            // Needs ScheduleTables, so it must follow InitializeScheduleTables.
            ExpiryPoints = GetOrderListOfExpiryPoints();
            Events = InitializeEvents(operatingSystemConfiguration);
            Resources = InitializeResources(operatingSystemConfiguration);
            ApplicationModes = InitializeApplicationModes(operatingSystemConfiguration);
            // Tasks are built after modes because DetermineBasicRateTasks and the per-task updates
            // read both.
            Tasks = InitializeTasks(operatingSystemConfiguration);
            Configuration = GetConfiguration(operatingSystemConfiguration);
            // Needs Alarms, ScheduleTables, ApplicationModes and Tasks to be in place already.
            DetermineBasicRateTasks();
            foreach (var task in Tasks.OfType<Task>())
            {
                // The tasks query this view, including GetBasicSampleRateTask, so this loop must
                // come after DetermineBasicRateTasks.
                task.UpdateSampleTimePerApplicationMode(this);
                task.UpdateMeasurementRasterId(this);
            }

            // Read last so that errors reported by every step above are included.
            HasErrors = moduleViewBuilder.HasErrors();
        }

        #endregion *******************************************************

        #region Methods **************************************************

        /// <summary>
        /// Returns the fastest periodic task for the mode, falls back to IDLE_LOOP when none was
        /// found, and returns null for a null mode.
        /// </summary>
        public ITask GetBasicSampleRateTask(IApplicationMode applicationMode)
        {
            if (applicationMode == null)
            {
                return null;
            }

            if (basicRateTasks.ContainsKey(applicationMode))
            {
                return basicRateTasks[applicationMode];
            }

            return Tasks.FirstOrDefault(tsk => string.Equals(tsk.Name, "IDLE_LOOP", StringComparison.InvariantCulture));
        }

        /// <summary>
        /// Returns the amount of event settings of <see cref="IScheduleTable"/>s.
        /// </summary>
        /// <returns>The amount of event settings.</returns>
        public int GetNumberOfScheduleTableEventSettings()
        {
            // Sums EventsToSet over every expiry point of every schedule table; 0 when there are
            // no tables.
            return ScheduleTables.Sum(
                scheduleTable => scheduleTable.ExpiryPoints.Sum(
                    item => item.Value.EventsToSet.Count()));
        }

        /// <summary>
        /// Returns the amount of task activations of <see cref="IScheduleTable"/>s.
        /// </summary>
        /// <returns>The amount of task activations.</returns>
        public int GetNumberOfScheduleTableTaskActivations()
        {
            return ScheduleTables.Sum(
                scheduleTable => scheduleTable.ExpiryPoints.Sum(
                    item => item.Value.TasksToActivate.Count()));
        }

        /// <summary>
        /// Determines the <see cref="Task"/>s that functions as the base rate - depending on the selected <see cref="IApplicationMode"/>(s).
        /// </summary>
        private void DetermineBasicRateTasks()
        {
            // Each mode first gets a null entry, so a mode never triggered by an alarm or table
            // stays without a base-rate task and falls back to IDLE_LOOP.
            basicRateTasks.Clear();
            var triggerings = new Dictionary<IApplicationMode, Tuple<double, ITask>>();
            foreach (var applicationMode in ApplicationModes)
            {
                triggerings.Add(applicationMode, null);
            }

            // Alarms are evaluated before schedule tables, and the schedule-table step only fills
            // modes that no alarm has triggered.
            DetermineBaseRateTasksFromAlarms(triggerings);
            DetermineBaseRateTasksFromScheduleTables(triggerings);

            foreach (var appModeTaskTriggering in triggerings)
            {
                var taskTriggering = appModeTaskTriggering.Value;
                if (taskTriggering != null)
                {
                    // The double in the tuple is the period in counter time; only the task is
                    // kept.
                    basicRateTasks.Add(appModeTaskTriggering.Key, taskTriggering.Item2);
                }
            }
        }

        private void DetermineBaseRateTasksFromScheduleTables(Dictionary<IApplicationMode, Tuple<double, ITask>> triggerings)
        {
            foreach (var scheduleTable in ScheduleTables)
            {
                // Only repeating tables on a counter with a known resolution have a period to
                // compare.
                if (scheduleTable.IsRepeating && scheduleTable.ReferencedCounter != null && !double.IsNaN(scheduleTable.ReferencedCounter.TimeResolution))
                {
                    // Table period in time is resolution times duration in ticks, e.g. 0.001 × 10
                    // = 0.01.
                    double minimalTime = scheduleTable.ReferencedCounter.TimeResolution * scheduleTable.Duration;
                    foreach (var expiryPoint in scheduleTable.ExpiryPoints)
                    {
                        if (expiryPoint.Value != null && expiryPoint.Value.TasksToActivate.Any())
                        {
                            foreach (var task in expiryPoint.Value.TasksToActivate)
                            {
                                // A task activated from more than one expiry point of the same
                                // table is skipped.
                                bool activationCanBeIgnored = (from expiryPoints in scheduleTable.ExpiryPoints where expiryPoints.Value != expiryPoint.Value where expiryPoints.Value.TasksToActivate.Contains(task) select expiryPoints).Any();

                                if (activationCanBeIgnored)
                                {
                                    continue;
                                }

                                foreach (var currentAutoStart in scheduleTable.Autostarts)
                                {
                                    foreach (var applicationMode in currentAutoStart.ReferencedApplicationModes)
                                    {
                                        if (!triggerings.ContainsKey(applicationMode) || triggerings[applicationMode] == null)
                                        {
                                            triggerings[applicationMode] = new Tuple<double, ITask>(minimalTime, task);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        private void DetermineBaseRateTasksFromAlarms(IDictionary<IApplicationMode, Tuple<double, ITask>> triggerings)
        {
            // IDLE_LOOP is excluded because it is the fallback and not a periodic task.
            var basicRateTask =
                Tasks.FirstOrDefault(tsk => string.Equals(tsk.Name, "IDLE_LOOP", StringComparison.InvariantCulture));

            foreach (var alarm in Alarms)
            {
                if (alarm.Autostarts.Any() && alarm.ActionKind == AlarmActionType.TriggerTask &&
                    alarm.TaskToTrigger != null && (alarm.TaskToTrigger != basicRateTask))
                {
                    foreach (var currentAutoStart in alarm.Autostarts)
                    {
                        // A cycle time of 0 means a one-shot alarm, so it has no period.
                        if (currentAutoStart.AutostartCycleTime > 0 && alarm.ReferencedCounter != null && !double.IsNaN(alarm.ReferencedCounter.TimeResolution))
                        {
                            // Period = resolution × cycle ticks, e.g. 0.001 × 5 = 0.005; the
                            // smallest period wins per mode.
                            double minimalTime = alarm.ReferencedCounter.TimeResolution;
                            minimalTime *= currentAutoStart.AutostartCycleTime;
                            foreach (var applicationMode in currentAutoStart.ReferencedApplicationModes)
                            {
                                if (triggerings.ContainsKey(applicationMode))
                                {
                                    var currentTriggering = triggerings[applicationMode];
                                    // Strictly less: when two alarms tie, the one seen first keeps
                                    // the mode.
                                    if (currentTriggering == null || minimalTime < currentTriggering.Item1)
                                    {
                                        triggerings[applicationMode] = new Tuple<double, ITask>(minimalTime, alarm.TaskToTrigger);
                                    }
                                }
                                else
                                {
                                    triggerings.Add(applicationMode, new Tuple<double, ITask>(minimalTime, alarm.TaskToTrigger));
                                }
                            }
                        }
                    }
                }
            }
        }

        private IEnumerable<IExpiryPoint> GetOrderListOfExpiryPoints()
        {
            IList<IExpiryPoint> pointList = new List<IExpiryPoint>();
            foreach (var scheduleTable in ScheduleTables)
            {
                foreach (var point in scheduleTable.ExpiryPoints)
                {
                    pointList.Add(point.Value);
                }
            }

            // Expiry points from all tables are merged into one list ordered by ItemId, not by
            // table or offset.
            return pointList.OrderBy(expiryPoint => expiryPoint.ItemId);
        }

        private IOperatingSystemConfiguration GetConfiguration(IOs operatingSystemConfiguration)
        {
            return new OperatingSystemConfiguration(operatingSystemConfiguration);
        }

        private IEnumerable<IAlarm> InitializeAlarms(IOs operatingSystemConfiguration)
        {
            IList<IAlarm> alarmList = new List<IAlarm>();
            foreach (var osAlarm in operatingSystemConfiguration.OsAlarm)
            {
                IAlarm alarm = moduleViewBuilder.GetAlarm(osAlarm);
                alarmList.Add(alarm);
            }

            // Distinct drops the same builder item returned for duplicate entries; ToArray fixes
            // the result so it is not re-enumerated.
            return alarmList.Distinct().ToArray();
        }

        private IEnumerable<ICounter> InitializeCounters(IOs operatingSystemConfiguration)
        {
            IList<ICounter> counterList = new List<ICounter>();
            foreach (var osCounter in operatingSystemConfiguration.OsCounter)
            {
                ICounter counter = moduleViewBuilder.GetCounter(osCounter);
                counterList.Add(counter);
            }

            return counterList.Distinct().ToArray();
        }

        private IEnumerable<IScheduleTable> InitializeScheduleTables(IOs operatingSystemConfiguration)
        {
            IList<IScheduleTable> scheduleTableList = new List<IScheduleTable>();
            foreach (var osScheduleTable in operatingSystemConfiguration.OsScheduleTable)
            {
                IScheduleTable scheduleTable = moduleViewBuilder.GetScheduleTable(osScheduleTable);
                scheduleTableList.Add(scheduleTable);
            }

            return scheduleTableList.Distinct().ToArray();
        }

        private IEnumerable<IResource> InitializeResources(IOs operatingSystemConfiguration)
        {
            IList<IResource> resourceList = new List<IResource>();
            foreach (var osResource in operatingSystemConfiguration.OsResource)
            {
                IResource resource = moduleViewBuilder.GetResource(osResource);

                resourceList.Add(resource);
            }

            // special treatment for the special RES_SCHEDULER resource
            var resourceScheduler = resourceList.SingleOrDefault(res => string.Equals(res.Name, Resource.SchedulerResourceName, StringComparison.InvariantCultureIgnoreCase));
            if (resourceScheduler != null)
            {
                // Moving RES_SCHEDULER to the end keeps it after all other resources in the
                // generated order.
                resourceList.Remove(resourceScheduler);
                resourceList.Add(resourceScheduler);
            }

            return resourceList.Distinct().ToArray();
        }

        private IEnumerable<IEvent> InitializeEvents(IOs operatingSystemConfiguration)
        {
            IList<IEvent> eventList = new List<IEvent>();
            foreach (var osEvent in operatingSystemConfiguration.OsEvent)
            {
                IEvent theEvent = moduleViewBuilder.GetEvent(osEvent);
                eventList.Add(theEvent);
            }

            return eventList.Distinct().ToArray();
        }

        private IEnumerable<IApplicationMode> InitializeApplicationModes(IOs operatingSystemConfiguration)
        {
            IList<IApplicationMode> applicationModeList = new List<IApplicationMode>();
            foreach (var osApplicationMode in operatingSystemConfiguration.OsAppMode)
            {
                IApplicationMode applicationMode = moduleViewBuilder.GetApplicationMode(osApplicationMode);
                applicationModeList.Add(applicationMode);
            }

            // DISCUSS: Moved from ApplicationModeManagementPart for reasons of same treatment
            // as in the python code generator. Also due to the fact that it seemed more intuitive to 
            // manipulate the view here.
            if (!applicationModeList.Any(appMode => appMode.IsDefaultApplicationMode))
            {
                new NoDefaultApplicationModeDefined().Submit();
                if (applicationModeList.Any())
                {
                    var first = applicationModeList.First();
                    ApplicationMode.SetAsDefaultApplicationMode(first);
                    new DefaultApplicationModeSelected(first.Name).Submit();
                }
                else
                {
                    moduleViewBuilder.ReportIssue(new OsAppModeNoAppMode().Submit());
                }
            }

            // More than one mode only produces a message, not an error.
            if (applicationModeList.Count > 1)
            {
                new MultipleApplicationModesDefined().Submit();
            }

            return applicationModeList.Distinct().ToArray();
        }

        private IEnumerable<ITask> InitializeTasks(IOs operatingSystemConfiguration)
        {
            IList<ITask> taskList = new List<ITask>();
            foreach (var osTask in operatingSystemConfiguration.OsTask)
            {
                ITask task = moduleViewBuilder.GetTask(osTask);

                taskList.Add(task);
            }

            // UpdateConfiguration leaves a single IDLE_LOOP in the configuration.
            ITask idleLoopTask = taskList.SingleOrDefault(tsk => string.Equals(tsk.Name, "IDLE_LOOP", StringComparison.InvariantCulture));
            if (idleLoopTask != null)
            {
                taskList.Remove(idleLoopTask);
                // IDLE_LOOP is put at index 0 so it comes first in the task order.
                taskList.Insert(0, idleLoopTask);
                // DISCUSS: force re-initialization after re-shuffling
                foreach (var task in taskList.OfType<Task>())
                {
                    // Every task is initialized again because moving IDLE_LOOP changes the list
                    // order the tasks depend on.
                    task.Initialize();
                }
            }

            return taskList.Distinct().ToArray();
        }

        private void UpdateConfiguration(IOs operatingSystemConfiguration)
        {
            if (operatingSystemConfiguration.OsOS.OsUseResScheduler)
            {
                // Only added when the OS uses the scheduler resource and the configuration does not
                // hold it yet; the name must match Resource.SchedulerResourceName.
                var resource = operatingSystemConfiguration.OsResource.FirstOrDefault(res => string.Equals(res.GetName(), Resource.SchedulerResourceName, StringComparison.InvariantCultureIgnoreCase))
                               ?? operatingSystemConfiguration.OsResource.AddNew(Resource.SchedulerResourceName);
                resource.OsResourceProperty = EnumOsResourceProperty.STANDARD;
            }

            // IDLE_LOOP is added unless the configuration holds it already; activation 1, the lowest
            // 16-bit priority and full preemption put it below every other task.
            var task = operatingSystemConfiguration.OsTask.FirstOrDefault(tsk => string.Equals(tsk.GetName(), "IDLE_LOOP", StringComparison.InvariantCulture))
                       ?? operatingSystemConfiguration.OsTask.AddNew("IDLE_LOOP");
            task.OsTaskActivation = 1;
            task.OsTaskPriority = short.MinValue;
            task.OsTaskSchedule = EnumOsTaskSchedule.FULL;
        }

        #endregion *******************************************************
    }
}
