using pririvo.MainFunctions;

namespace pririvo.GUI.Model
{
    /// <summary>
    /// A node of the ACS library tree: a library root, a vendor, or a product holding its
    /// ACSDefinition.
    /// </summary>
    public class ACSTreeNode : BindableObject
    {
        private SortableObservableCollection<ACSTreeNode> _children = new SortableObservableCollection<ACSTreeNode>();
        private bool _isExpanded;

        public ACSTreeNode(ACSTreeNode parent)
        {
            Parent = parent;
        }

        public ACSTreeNode Parent { get; private set; }
        public string DisplayName { get; set; }
        public string ParentName { get; set; }
        public string Name { get; set; }
        public bool ItemCheckable { get; set; }

        /// <summary>
        /// Set for nodes of the pririvo library, whose definitions are not edited in place.
        /// </summary>
        public bool IsProtected { get; set; }
        public bool IsRoot { get; set; }

        /// <summary>
        /// The definition of a product node; null for roots and vendors.
        /// </summary>
        public ACSDefinition ACSDef { get; set; }

        public bool IsExpanded
        {
            get { return _isExpanded; }
            set
            {
                if (value != _isExpanded)
                {
                    _isExpanded = value;
                    NotifyPropertyChanged("IsExpanded");
                }
            }
        }

        public SortableObservableCollection<ACSTreeNode> Children
        {
            get { return _children; }
            set
            {
                _children = value ?? new SortableObservableCollection<ACSTreeNode>();
                NotifyPropertyChanged("Children");
            }
        }
    }
}
