using torneTec.CmnEcuConfigBaseServices;

namespace torneTec.Selvoro.Common.Plugins.OsCodeGenerator.ModuleView
{
    /// <summary>
    /// Base class for all view items.
    /// </summary>
    internal abstract class ViewItemBase :
        IViewItemBase
    {
        /// <summary>
        /// Gets the name of the view item.
        /// </summary>
        /// <value>
        /// The name of the view item.
        /// </value>
        public string Name { get; protected set; }

        /// <summary>
        /// Gets the identifier of the view item.
        /// </summary>
        /// <value>
        /// The identifier of the view item.
        /// </value>
        public uint ItemId { get; protected set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="ViewItemBase"/> class.
        /// </summary>
        /// <param name="container">The container containing basic information for the new instance.</param>
        protected ViewItemBase(IModuleContainer container)
        {
            // A null container leaves Name null; ItemId stays zero unless a derived class assigns
            // it.
            if (null != container)
            {
                // Name is read once here, so later renames in the container are not reflected in
                // the view item.
                this.Name = container.GetName();
            }
        }

        /// <summary>
        /// Initializes this instance.
        /// </summary>
        public abstract void Initialize();
    }
}
