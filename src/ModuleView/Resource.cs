/*
 * Wraps one configured OS resource; Initialize derives its ceiling priority, its kind, the
 * highest-priority task that uses it and its ItemId. The priority and task values come from
 * scanning every task's resource references in the builder's configuration and resolving each one
 * through the builder. ItemId is the resource's position in the configuration's resource list,
 * plus one, at the moment Initialize runs, so additions or removals made earlier change it. The
 * scheduler resource is the exception and always gets 0.
 */
using System;

using torneTec.Selvoro.Common.Plugins.OsCodeGenerator.Definition;

namespace torneTec.Selvoro.Common.Plugins.OsCodeGenerator.ModuleView
{
    internal class Resource : ViewItemBase, IResource
    {
        #region Constants ************************************************

        /// <summary>
        /// A resource with exactly this name gets ItemId 0 in Initialize instead of its list
        /// position plus one.
        /// </summary>
        internal const string SchedulerResourceName = "RES_SCHEDULER";

        #endregion *******************************************************

        #region Fields ***************************************************

        private readonly IOsResource resource;
        private readonly ModuleViewBuilder moduleViewBuilder;

        #endregion *******************************************************

        #region Properties ***********************************************

        /// <summary>
        /// This is the highest priority among the tasks that reference this resource, or 0 if none
        /// do. For example, referencing tasks with priorities 3 and 7 give 7.
        /// </summary>
        public uint CalculatedResourcePriority
        {
            get;
            private set;
        }

        public IResource LinkedResource
        {
            get;
            private set;
        }

        /// <summary>
        /// This is true for INTERNAL and false for STANDARD. It is null for LINKED and for any
        /// property value the switch does not match; GetResourceType reports a null as LINKED.
        /// </summary>
        public bool? IsInternalResource
        {
            get;
            private set;
        }

        /// <summary>
        /// This stays null when no task references this resource.
        /// </summary>
        public ITask HighestTaskAcquiring
        {
            get;
            private set;
        }

        #endregion *******************************************************

        #region (De)Constructors *****************************************

        public Resource(IOsResource resource, ModuleViewBuilder moduleViewBuilder) : base(resource)
        {
            this.resource = resource;
            this.moduleViewBuilder = moduleViewBuilder;
        }

        #endregion *******************************************************

        #region Methods **************************************************

        public override void Initialize()
        {
            CalculateResourcePriority();

            DetermineResourceKind();
            DetermineHighestTaskAcquiring();

            // DISCUSS: This is not a real "ID". but only a file-global index
            ItemId = Convert.ToUInt32(moduleViewBuilder.Configuration.OsResource.IndexOf(resource)) + 1;

            // DISCUSS: STD_RESOURCE; but RES_SCHEDULER has index 0 -> does not follow ItemId "pattern". But should be 0!
            if (string.Equals(Name, SchedulerResourceName, StringComparison.InvariantCulture))
            {
                ItemId = 0;
            }
        }

        /// <summary>
        /// Returns the resource type as one of the names of the <see cref="EnumOsResourceProperty"/> values.
        /// </summary>
        /// <returns>The resource type.</returns>
        public string GetResourceType()
        {
            if (IsInternalResource != null)
            {
                if (IsInternalResource.Value)
                {
                    return Enum.GetName(typeof(EnumOsResourceProperty), EnumOsResourceProperty.INTERNAL);
                }

                return Enum.GetName(typeof(EnumOsResourceProperty), EnumOsResourceProperty.STANDARD);
            }

            return Enum.GetName(typeof(EnumOsResourceProperty), EnumOsResourceProperty.LINKED);
        }

        /// <summary>
        /// The value starts at 0 and is only ever raised, so negative task priorities are never
        /// converted. Only a priority above the current maximum replaces it.
        /// </summary>
        private void CalculateResourcePriority()
        {
            CalculatedResourcePriority = 0;
            foreach (var osTask in moduleViewBuilder.Configuration.OsTask)
            {
                foreach (string osTaskResourceReference in osTask.OsTaskResourceRef)
                {
                    // Each reference string is resolved relative to the task that holds it.
                    // References that resolve to nothing give null and are skipped.
                    var currentResource = moduleViewBuilder.SolveReference<IOsResource>(osTaskResourceReference, osTask);
                    if (currentResource != null && resource == currentResource)
                    {
                        if (osTask.OsTaskPriority > CalculatedResourcePriority)
                        {
                            CalculatedResourcePriority = Convert.ToUInt32(osTask.OsTaskPriority);
                        }
                    }
                }
            }
        }

        private void DetermineResourceKind()
        {
            switch (resource.OsResourceProperty)
            {
                case EnumOsResourceProperty.INTERNAL:
                    IsInternalResource = true;
                    break;
                case EnumOsResourceProperty.STANDARD:
                    IsInternalResource = false;
                    break;
                case EnumOsResourceProperty.LINKED:
                    IsInternalResource = null; // set null on linked resources!
                    // LinkedResource is set only in this case, so it stays null for internal and
                    // standard resources.
                    LinkedResource = moduleViewBuilder.GetResource(resource.OsResourceLinkedResourceRef, resource);
                    break;
            }
        }

        private void DetermineHighestTaskAcquiring()
        {
            IOsTask highestCandidate = null;
            foreach (var osTask in moduleViewBuilder.Configuration.OsTask)
            {
                foreach (string osTaskResourceReference in osTask.OsTaskResourceRef)
                {
                    var currentResource = moduleViewBuilder.SolveReference<IOsResource>(osTaskResourceReference, osTask);
                    if (resource == currentResource)
                    {
                        // The comparison is strict, so when two tasks share the highest priority,
                        // the one found first in configuration order is kept.
                        if (highestCandidate != null)
                        {
                            if (osTask.OsTaskPriority > highestCandidate.OsTaskPriority)
                            {
                                highestCandidate = osTask;
                            }
                        }
                        else
                        {
                            highestCandidate = osTask;
                        }
                    }
                }
            }

            if (highestCandidate != null)
            {
                // The raw configuration task is mapped to its view task through the builder.
                HighestTaskAcquiring = moduleViewBuilder.GetTask(highestCandidate);
            }
        }

        #endregion *******************************************************
    }
}
