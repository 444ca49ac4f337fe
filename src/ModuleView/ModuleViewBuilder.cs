/*
 * Builds one view item per container of an OS configuration and caches it by container, so
 * repeated requests for the same alarm, application mode, counter, event, resource, schedule table
 * or task return the same instance. Each item is stored in the cache before its Initialize runs,
 * so a call back into the builder for that container during initialization gets the cached
 * instance. The string-reference overloads resolve a reference through the lookup table and then
 * go through the same cache. The builder also searches once for the system timer counter and keeps
 * an error flag that failed references and error-level messages set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using torneTec.CmnEcuConfigBaseServices;
using torneTec.Selvoro.Common.Libraries.BuilderTypes.Messages;
using torneTec.Selvoro.Common.Libraries.CodeGenerationBase.ModuleConfiguration;
using torneTec.Selvoro.Common.Plugins.OsCodeGenerator.Definition;
using torneTec.Selvoro.Common.Plugins.OsCodeGenerator.Messages;

namespace torneTec.Selvoro.Common.Plugins.OsCodeGenerator.ModuleView {
    internal class ModuleViewBuilder {
        internal IOs Configuration { get { return configuration; } }
        /// <summary>
        /// Built over the same configuration as the builder and used only by SolveReference to turn
        /// reference strings into containers.
        /// </summary>
        private readonly SingleModuleReferenceLookupTable<IOs> referenceLookupTable;
        /// <summary>
        /// One dictionary serves all seven item kinds; the cast in each getter relies on a
        /// container only ever being cached through its own kind's getter.
        /// </summary>
        private readonly IDictionary<IModuleContainer, IViewItemBase> buildItemsReferenceTable;

        private readonly IOs configuration;

        /// <summary>
        /// hasErrors starts false and nothing in the class resets it, so one builder reports errors
        /// across its whole lifetime.
        /// </summary>
        public ModuleViewBuilder(IOs operatingSystemConfiguration) {
            this.hasErrors = false;
            this.configuration = operatingSystemConfiguration;
            this.referenceLookupTable = new SingleModuleReferenceLookupTable<IOs>(operatingSystemConfiguration);
            this.buildItemsReferenceTable = new Dictionary<IModuleContainer, IViewItemBase>();
        }
        public IAlarm GetAlarm(IOsAlarm alarm) {
            if (this.buildItemsReferenceTable.ContainsKey(alarm)) {
                return (IAlarm) this.buildItemsReferenceTable[alarm];
            }
            var newInstance = new Alarm(alarm, this);
            // Adding before Initialize matters: if initialization looked this alarm up again and
            // it were not yet cached, a second instance would be created and this Add would throw
            // on the duplicate key.
            this.buildItemsReferenceTable.Add(alarm, newInstance);
            newInstance.Initialize();
            return newInstance;
        }

        /// <summary>
        /// Same cache-then-create-then-initialize pattern as GetAlarm, applied to application
        /// modes.
        /// </summary>
        public IApplicationMode GetApplicationMode(IOsAppMode appMode) {
            if (this.buildItemsReferenceTable.ContainsKey(appMode)) {
                return (IApplicationMode) this.buildItemsReferenceTable[appMode];
            }
            var newInstance = new ApplicationMode(appMode, this);
            this.buildItemsReferenceTable.Add(appMode, newInstance);
            newInstance.Initialize();
            return newInstance;
        }

        public ICounter GetCounter(IOsCounter counter) {
            if (this.buildItemsReferenceTable.ContainsKey(counter)) {
                return (ICounter) this.buildItemsReferenceTable[counter];
            }
            var newInstance = new Counter(counter, this);
            this.buildItemsReferenceTable.Add(counter, newInstance);
            newInstance.Initialize();
            return newInstance;
        }

        public IEvent GetEvent(IOsEvent eventContainer) {
            if (this.buildItemsReferenceTable.ContainsKey(eventContainer)) {
                return (IEvent) this.buildItemsReferenceTable[eventContainer];
            }
            var newInstance = new Event(eventContainer, this);
            this.buildItemsReferenceTable.Add(eventContainer, newInstance);
            newInstance.Initialize();
            return newInstance;
        }

        public IResource GetResource(IOsResource resource) {
            if (this.buildItemsReferenceTable.ContainsKey(resource)) {
                return (IResource) this.buildItemsReferenceTable[resource];
            }
            var newInstance = new Resource(resource, this);
            this.buildItemsReferenceTable.Add(resource, newInstance);
            newInstance.Initialize();
            return newInstance;
        }

        public IScheduleTable GetScheduleTable(IOsScheduleTable scheduleTable) {
            if (this.buildItemsReferenceTable.ContainsKey(scheduleTable)) {
                return (IScheduleTable) this.buildItemsReferenceTable[scheduleTable];
            }
            var newInstance = new ScheduleTable(scheduleTable, this);
            this.buildItemsReferenceTable.Add(scheduleTable, newInstance);
            newInstance.Initialize();
            return newInstance;
        }

        public ITask GetTask(IOsTask task) {
            if (this.buildItemsReferenceTable.ContainsKey(task)) {
                return (ITask) this.buildItemsReferenceTable[task];
            }
            var newInstance = new Task(task, this);
            this.buildItemsReferenceTable.Add(task, newInstance);
            newInstance.Initialize();
            return newInstance;
        }

        /// <summary>
        /// True once any reference failed to resolve or any reported message had Error,
        /// ApplicationError or Fatal severity.
        /// </summary>
        public bool HasErrors() {
            return this.hasErrors;
        }

        /// <summary>
        /// Returns true if the item was already present or was added, and false only when it is
        /// missing and the sequence is not an ICollection, because there is then no way to add it.
        /// </summary>
        internal bool AppendCrossReferenceItem<TItem>(IEnumerable<TItem> items, TItem newItem) {
            if (items.Contains(newItem)) {
                return true;
            }
            var list = items as ICollection<TItem>;
            if (list == null) {
                return false;
            }
            list.Add(newItem);
            return true;
        }

        /// <summary>
        /// Returns null when the reference does not resolve; SolveReference has already set the
        /// error flag in that case.
        /// </summary>
        internal IAlarm GetAlarm(string alarmReference, IModuleContainer referencingContainer) {
            var referencedAlarm = SolveReference<IOsAlarm>(alarmReference, referencingContainer);
            return referencedAlarm == null ? null : GetAlarm(referencedAlarm);
        }

        internal IApplicationMode GetApplicationMode(string appModeReference, IModuleContainer referencingContainer) {
            var referencedAppMode = SolveReference<IOsAppMode>(appModeReference, referencingContainer);
            return referencedAppMode == null ? null : GetApplicationMode(referencedAppMode);
        }

        internal ICounter GetCounter(string counterReference, IModuleContainer referencingContainer) {
            var referencedCounter = SolveReference<IOsCounter>(counterReference, referencingContainer);
            return referencedCounter == null ? null : GetCounter(referencedCounter);
        }

        internal IEvent GetEvent(string eventReference, IModuleContainer referencingContainer) {
            var referenceEvent = SolveReference<IOsEvent>(eventReference, referencingContainer);
            return referenceEvent == null ? null : GetEvent(referenceEvent);
        }

        internal IResource GetResource(string resourceReference, IModuleContainer referencingContainer) {
            var referenceResource = SolveReference<IOsResource>(resourceReference, referencingContainer);
            return referenceResource == null ? null : GetResource(referenceResource);
        }

        internal IScheduleTable GetScheduleTable(string scheduleTableReference, IModuleContainer referencingContainer) {
            var referencedScheduleTable = SolveReference<IOsScheduleTable>(scheduleTableReference, referencingContainer);
            return referencedScheduleTable == null ? null : GetScheduleTable(referencedScheduleTable);
        }

        internal ITask GetTask(string taskReference, IModuleContainer referencingContainer) {
            var referencedTask = SolveReference<IOsTask>(taskReference, referencingContainer);
            return referencedTask == null ? null : GetTask(referencedTask);
        }

        /// <summary>
        /// Marks that the search has run, so a null systemTimer after a failed search is kept and
        /// the search and its messages are not repeated.
        /// </summary>
        private bool systemTimerSearchRun;
        private IOsCounter systemTimer;

        /// <summary>
        /// A counter named exactly "SystemTimer" (case-sensitive) wins unless it is SOFTWARE, in
        /// which case an issue is reported and null is returned with no fallback; without such a
        /// counter the first HARDWARE counter in configuration order is used. For example, counters
        /// [A: HARDWARE, SystemTimer: SOFTWARE] give null, while [A: SOFTWARE, B: HARDWARE] give B.
        /// </summary>
        internal IOsCounter GetSystemTimer() {
            if (this.systemTimer == null && !this.systemTimerSearchRun) {
                this.systemTimerSearchRun = true;
                new DetermingSystemTimer().SubmitWithContext(false);
                // With no counters at all, the issue is reported and null is returned.
                if (!this.configuration.OsCounter.Any()) {
                    this.ReportIssue(new OsNoCounterSpecified().Submit());
                    return this.systemTimer;
                }
                this.systemTimer = null;
                // Collected before the name check but used only by the fallback.
                var hardwareCounters = this.configuration.OsCounter.Where(ctr => ctr.OsCounterType == EnumOsCounterType.HARDWARE).ToArray();
                this.systemTimer = this.configuration.OsCounter.FirstOrDefault(ctr => string.Equals(ctr.GetName(), "SystemTimer", StringComparison.InvariantCulture));
                if (this.systemTimer != null) {
                    // Any counter type other than SOFTWARE is accepted under the SystemTimer name.
                    if (this.systemTimer.OsCounterType == EnumOsCounterType.SOFTWARE) {
                        this.ReportIssue(new OsCounterNoSystemTimer(this.systemTimer.GetName()).Submit());
                        this.systemTimer = null;
                        return this.systemTimer;
                    }
                    // This message is submitted but not passed to ReportIssue, so it never affects
                    // the error flag.
                    new OsSystemTimerFound(this.systemTimer.GetName()).Submit();
                    return this.systemTimer;
                }
                this.systemTimer = hardwareCounters.FirstOrDefault();
                // No named timer and no hardware counter: the missing-hardware issue is reported
                // and null is cached.
                if (this.systemTimer == null) {
                    this.ReportIssue(new OsCounterNoHW().Submit());
                    return null;
                }
            }
            return this.systemTimer;
        }

        private bool hasErrors;

        /// <summary>
        /// A null message or one below Error severity leaves the flag as it was; the leading OR
        /// keeps a true flag true.
        /// </summary>
        internal void ReportIssue(ISubmittedMessage message) {
            this.hasErrors = this.hasErrors || message != null && (message.Severity == torneTec.Selvoro.Common.Libraries.SelvoroTypes.Severity.Error
                                                                   || message.Severity == torneTec.Selvoro.Common.Libraries.SelvoroTypes.Severity.ApplicationError
                                                                   || message.Severity == torneTec.Selvoro.Common.Libraries.SelvoroTypes.Severity.Fatal);
        }

        /// <summary>
        /// The circular-reference flag from the lookup is received but not examined; only a null
        /// result counts as a failure and sets the error flag.
        /// </summary>
        internal TModuleContainer SolveReference<TModuleContainer>(string containerReference, IModuleContainer referencingContainer) where TModuleContainer : class, IModuleContainer {
            bool? circularReferenceDetected;
            var referencedContainer = this.referenceLookupTable.GetContainerByReference<TModuleContainer>(containerReference, referencingContainer, out circularReferenceDetected, null);
            if (referencedContainer == null) {
                this.hasErrors = true;
            }
            return referencedContainer;
        }
    }
}
