using pririvo.CoreFunctions;

namespace pririvo.GUI.Model
{
    /// <summary>
    /// A node of the editor's profile tree: a file, directory, registry key or value of the loaded
    /// profile, or one of the roots. Its data (names, flags, checked state) is kept in a
    /// TreeNodeData.
    /// </summary>
    public class EditorTreeNode : BindableObject
    {
        private readonly EditorTreeNode _parent;
        private readonly TreeNodeData _treeNodeData = new TreeNodeData();
        private SortableObservableCollection<EditorTreeNode> _children = new SortableObservableCollection<EditorTreeNode>();
        private bool _isExpanded;
        private bool _isSelected;
        private bool _isVisible = true;
        private bool _isFiltered;

        public EditorTreeNode(EditorTreeNode parent)
        {
            _parent = parent;
            CanNotifyParentsAndChildren = true;
        }

        public TreeNodeData TreeNodeData
        {
            get { return _treeNodeData; }
        }

        public string DisplayName
        {
            get { return _treeNodeData.DisplayName; }
            set { _treeNodeData.DisplayName = value; }
        }

        public string ParentName
        {
            get { return _treeNodeData.ParentName; }
            set { _treeNodeData.ParentName = value; }
        }

        public string Name
        {
            get { return _treeNodeData.Name; }
            set { _treeNodeData.Name = value; }
        }

        public bool ItemCheckable
        {
            get { return _treeNodeData.ItemCheckable; }
            set { _treeNodeData.ItemCheckable = value; }
        }

        public FileRegTypes Flags
        {
            get { return _treeNodeData.Flags; }
            set { _treeNodeData.Flags = value; }
        }

        /// <summary>
        /// A change is announced to the node and, while CanNotifyParentsAndChildren is set, to
        /// its ancestors, whose HasDiffrentChildCheckedState may change with it.
        /// </summary>
        public bool IsChecked
        {
            get { return _treeNodeData.IsChecked; }
            set
            {
                if (value == _treeNodeData.IsChecked)
                {
                    return;
                }
                _treeNodeData.IsChecked = value;
                NotifyPropertyChanged("IsChecked");
                if (CanNotifyParentsAndChildren)
                {
                    for (EditorTreeNode oNode = _parent; oNode != null; oNode = oNode._parent)
                    {
                        oNode.NotifyPropertyChanged("HasDiffrentChildCheckedState");
                    }
                }
            }
        }

        public bool CanNotifyParentsAndChildren { get; set; }

        /// <summary>
        /// True when a node below this one is checked differently from it.
        /// </summary>
        public bool HasDiffrentChildCheckedState
        {
            get
            {
                foreach (EditorTreeNode oChild in _children)
                {
                    if (oChild.IsChecked != IsChecked || oChild.HasDiffrentChildCheckedState)
                    {
                        return true;
                    }
                }
                return false;
            }
        }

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

        public bool IsSelected
        {
            get { return _isSelected; }
            set
            {
                if (value != _isSelected)
                {
                    _isSelected = value;
                    NotifyPropertyChanged("IsSelected");
                }
            }
        }

        public bool IsVisible
        {
            get { return _isVisible; }
            set
            {
                if (value != _isVisible)
                {
                    _isVisible = value;
                    NotifyPropertyChanged("IsVisible");
                }
            }
        }

        /// <summary>
        /// Set while a filter hides the node.
        /// </summary>
        public bool IsFiltered
        {
            get { return _isFiltered; }
            set
            {
                if (value != _isFiltered)
                {
                    _isFiltered = value;
                    NotifyPropertyChanged("IsFiltered");
                }
            }
        }

        /// <summary>
        /// Set for nodes made from an ACS definition rather than read from the profile.
        /// </summary>
        public bool ManuallyAdded { get; set; }

        /// <summary>
        /// Never null: a null assignment leaves an empty list.
        /// </summary>
        public SortableObservableCollection<EditorTreeNode> Children
        {
            get { return _children; }
            set
            {
                _children = value ?? new SortableObservableCollection<EditorTreeNode>();
                NotifyPropertyChanged("Children");
            }
        }
    }
}
