using pririvo.CoreFunctions;
using System;

namespace pririvo.GUI.Model
{
    /// <summary>
    /// One entry in the migration tree, for either a file or a registry item as told by Flags.
    /// </summary>
    public class TreeNodeData
    {
        #region Members

        private String _displayName;
        private String _parentName;
        private Boolean _itemCheckable = false;
        private FileRegTypes _flags;
        private String _name;
        /// <summary>
        /// Set only through the Name setter, so it stays null until Name is first assigned.
        /// </summary>
        private String _nameLower;
        private Boolean _isChecked = false;

        #endregion

        #region Properties

        public Boolean ItemCheckable
        {
            get { return this._itemCheckable; }
            set
            {
                if (value != this._itemCheckable)
                {
                    this._itemCheckable = value;
                }
            }
        }
        /// <summary>
        /// display name shown in the treeview
        /// </summary>
        public String DisplayName
        {
            get
            {
                return this._displayName;
            }
            set
            {
                if (value != this._displayName)
                {
                    this._displayName = value;
                }
            }
        }
        /// <summary>
        /// Name of the parent for better sorting
        /// </summary>
        public String ParentName
        {
            get
            {
                return this._parentName;
            }
            set
            {
                if (value != this._parentName)
                {
                    this._parentName = value;
                }
            }
        }
        /// <summary>
        /// name of the entry
        /// </summary>
        public String Name
        {
            get
            {
                return this._name;
            }
            set
            {
                if (value != this._name)
                {
                    // A null Name throws here on ToLower, after _name has already been changed, so
                    // the two fields would disagree.
                    this._name = value;
                    //save the lowercase, allows faster search by avoiding string.tolower
                    this._nameLower = value.ToLower();
                }
            }
        }
        /// <summary>
        /// Name of the file or registry in lower case
        /// </summary>
        public String NameLower
        {
            get { return this._nameLower; }
            // Empty setter: NameLower can only change through Name.
            private set
            {
            }
        }
        /// <summary>
        /// type of node (file or registry)
        /// </summary>
        public FileRegTypes Flags
        {
            get
            {
                return this._flags;
            }
            set
            {
                if (value != this._flags)
                {
                    this._flags = value;
                }
            }
        }
        /// <summary>
        /// checkbox set or not for migration
        /// </summary>
        public Boolean IsChecked
        {
            get
            {
                return this._isChecked;
            }
            set
            {
                if (value != this._isChecked)
                {
                    this._isChecked = value;
                }
            }
        }

        #endregion
    }
}
