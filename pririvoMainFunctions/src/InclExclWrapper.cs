using System;
using System.Collections.Generic;
using pririvo.CustomExceptions;
using pririvo.CoreFunctions;
using pririvo.Resources;

namespace pririvo.MainFunctions
{
    /// <summary>
    /// Wrapper/container class for the inclusion or exclusion type.
    /// </summary>
    public class InclExclWrapper : ICloneable
    {
        #region Properties

        /// <summary>
        /// The list of sub items.
        /// </summary>
        public List<InclExclEntry> m_loSubItems { get; private set; }

        /// <summary>
        /// True if the items in the container shall be included in the compare. Otherwise false.
        /// </summary>
        public bool m_bInclude;

        /// <summary>
        /// Reference to the parent object in which this instance is contained.
        /// </summary>
        public object m_oParentRef { get; set; }

        /// <summary>
        /// True if this container is the first one of an exclusion subtree.
        /// </summary>
        public bool m_bRootOfExclude { get; set; }

        #endregion

        #region Creation and Initialisation

        /// <summary>
        /// The class constructor.
        /// </summary>
        public InclExclWrapper()
        {
            this.m_loSubItems = new List<InclExclEntry>();
            return;
        }

        /// <summary>
        /// The class constructor.
        /// </summary>
        /// <param name="bInclude">True if the items in the collection shall be included or false if they shall be excluded in compares.</param>
        public InclExclWrapper(bool bInclude)
            : this()
        {
            this.m_bInclude = bInclude;
            return;
        }

        #endregion

        #region Public Functions

        /// <summary>
        /// Adds an entry to this wrapper.
        /// </summary>
        /// <param name="oEntry">Inclusion/exclusion entry.</param>
        /// <exception cref="ArgumentNullException">Thrown when an argument passed to the function is null.</exception>
        /// <exception cref="ObjectAlreadyExistsException">Thrown when the function is called with an object which already exists within the inclusion/exclusion collection.</exception>
        public void AddInclExclEntry(InclExclEntry oEntry)
        {
            if (oEntry == null)
            {
                throw new ArgumentNullException("oEntry");
            }

            // The parent reference is set before the duplicate check, so a rejected entry still
            // points to this wrapper afterwards.
            oEntry.m_oParentRef = this;

            bool bExists = false;
            bExists = this.m_loSubItems.Exists((InclExclEntry oEntryInCol)
                =>
                {
                    // Duplicates are detected by hash code only, so two distinct entries whose
                    // hashes collide are treated as the same entry and the second one is rejected.
                    if (oEntryInCol.GetHashCode() == oEntry.GetHashCode())
                    {
                        return true;
                    }
                    return false;
                }
            );
            if (bExists == true)
            {
                throw new ObjectAlreadyExistsException(HelperFunctions.FormatHelper(Errors.ObjAlreadyExists, oEntry.m_sDisplayFullPath));
            }

            this.m_loSubItems.Add(oEntry);
            return;
        }

        /// <summary>
        /// Returns a comma separated list of all excluded files and directories which shall be ignored in compares of volumes or directories.
        /// </summary>
        /// <param name="oParentInExContainerWrapper">Identifies the starting point of the hierarchy.</param>
        /// <param name="sSeperator">Items seperator.</param>
        /// <param name="sExcludedList">List of exluded files and directories.</param>
        /// <exception cref="ArgumentNullException">Thrown when an argument passed to this function is null.</exception>
        public void GetExcludedObjectsAsString(InclExclWrapper oParentInExContainerWrapper, String sSeperator, ref String sExcludedList)
        {
            if (sSeperator == null)
            {
                throw new ArgumentNullException("sSeperator");
            }
            if (sExcludedList == null)
            {
                throw new ArgumentNullException("sExcludedList");
            }

            // A null start means the walk begins at this wrapper. Recursive calls pass the child
            // wrapper explicitly so the walk descends the tree.
            if (oParentInExContainerWrapper == null)
            {
                oParentInExContainerWrapper = this;
            }

            if (oParentInExContainerWrapper.m_loSubItems == null)  // Empty tree?
            {
                return;
            }

            String sExcludedFullpath = String.Empty; // Some of these are intentionally initialised inside the loop
            foreach (InclExclEntry oInExEntry in oParentInExContainerWrapper.m_loSubItems)
            {
                if (oInExEntry.m_bInclude == false)
                {
                    sExcludedFullpath = "";
                    sExcludedFullpath = oInExEntry.GetFullPath(oInExEntry, true);
                    // The separator goes only between items, so with an empty list and exclusions
                    // A and B the result is "A" + separator + "B". If the caller passes a
                    // non-empty string, a separator is also placed in front of the first new item.
                    if (sExcludedList.Length > 0)
                    {
                        sExcludedList = sExcludedList + sSeperator;
                    }
                    sExcludedList = sExcludedList + sExcludedFullpath;
                }

                // Children are visited even when their container is included, so excluded items
                // nested below an included folder are still listed.
                if ((oInExEntry.m_bContainer == true) && (oInExEntry.m_oInclExclEntries != null))
                {
                    this.GetExcludedObjectsAsString(oInExEntry.m_oInclExclEntries, sSeperator, ref sExcludedList);
                }
            }
            return;
        }

        /// <summary>
        /// Checks the inclusion/exclusion lists if the path and name 
        /// identify an object which is to be excluded or not.
        /// </summary>
        /// <param name="sPath">Absolute path without leading/trailing anything but items delimiters.</param>
        /// <param name="sName">Directory or file name.</param>
        /// <param name="eObjType">Type of object.</param>
        /// <param name="oInclExclStart">Entry point in the inclusion/exclusion wrapper.</param>
        /// <returns>The result of the first entry which knows the object, otherwise ObjectNotFoundInCollection</returns>
        /// <exception cref="ArgumentNullException">Thrown when null is passed to this function in an argument which must not have value null.</exception>
        /// <exception cref="ArgumentException">Thrown when a parameter is passed to this function with an invalid value.</exception>
        public InExResult IsContainerOrObjectExcluded(string sPath, string sName, FileRegTypes eObjType, InclExclWrapper oInclExclStart)
        {
            if (sPath == null)
            {
                throw new ArgumentNullException("sPath");
            }
            if (sName == null)
            {
                throw new ArgumentNullException("sName");
            }
            if (eObjType == FileRegTypes.None)
            {
                throw new ArgumentException(HelperFunctions.FormatHelper(Errors.InvalidContent, eObjType));
            }

            if (oInclExclStart == null)
            {
                oInclExclStart = this;
            }

            InExResult oRet = InExResult.ObjectNotFoundInCollection;
            // Entries are checked in list order and the first entry that knows the object wins, so
            // the order in which entries were added decides which of two overlapping rules
            // applies.
            foreach (InclExclEntry oInclExclEntry in oInclExclStart.m_loSubItems)
            {
                oRet = oInclExclEntry.IsExcluded(sPath, sName, eObjType, oInclExclEntry);

                if (oRet != InExResult.ObjectNotFoundInCollection)
                {
                    return (oRet);
                }
            }
            
            return (oRet);
        }

        /// <summary>
        /// Checks the inclusion/exclusion lists if the path and name 
        /// identify an object which is to be excluded or not.
        /// </summary>
        /// <param name="sPath">Absolute path without leading backslashes or trailing anything but items delimiters.</param>
        /// <param name="sName">Directory or file name.</param>
        /// <param name="eObjType">Type of object.</param>
        /// <returns>Included if the object is not found in the collection, ExcludedWithIncludedSubItems if the object has an explicitly included child, otherwise the found result</returns>
        /// <exception cref="ArgumentNullException">Thrown when null is passed to this function in an argument which must not have value null.</exception>
        /// <exception cref="ArgumentException">Thrown when a parameter is passed to this function with an invalid value.</exception>
        public InExResult IsExcludedWrapper(string sPath, string sName, FileRegTypes eObjType)
        {
            if (sPath == null)
            {
                throw new ArgumentNullException("sPath");
            }
            if (sName == null)
            {
                throw new ArgumentNullException("sName");
            }
            if (eObjType == FileRegTypes.None)
            {
                throw new ArgumentException(HelperFunctions.FormatHelper(Errors.InvalidContent, eObjType));
            }

            InExResult oRes = this.IsContainerOrObjectExcluded(sPath, sName, eObjType, null);
            // An object that no rule mentions counts as included, so an empty rule list includes
            // everything.
            if (oRes == InExResult.ObjectNotFoundInCollection)
            {
                return InExResult.Included;
            }
            // The result is tested as bit flags, so any combined value that contains the
            // ExcludedWithIncludedSubItems bits collapses to exactly that value and the other
            // flags are dropped.
            if ((oRes & InExResult.ExcludedWithIncludedSubItems) == InExResult.ExcludedWithIncludedSubItems)
            {
                return InExResult.ExcludedWithIncludedSubItems;
            }

            return (oRes);
        }

        #endregion

        #region Operators

        /// <summary>
        /// Gets a hash code. Overwrites the original one.
        /// </summary>
        /// <returns>The hash code as 32 bit integer.</returns>
        public override int GetHashCode()
        {
            if (this.m_oParentRef != null)
            {
                // With a parent, the hash combines the parent's hash with the list instance's
                // hash, so it changes when the parent reference is reassigned. A wrapper used as a
                // key in a hashed collection must not be re-parented while it is stored there.
                return this.m_oParentRef.GetHashCode() + this.m_loSubItems.GetHashCode();
            }
            else
            {
                return base.GetHashCode();
            }
        }

        #endregion

        #region ICloneable Members

        /// <summary>
        /// Creates a deep copy of this object. Does not preserve any object references!
        /// </summary>
        /// <returns>A clone of this object</returns>
        public object Clone()
        {
            InclExclWrapper oWrapperClone = new InclExclWrapper();

            oWrapperClone.m_bRootOfExclude = this.m_bRootOfExclude;
            oWrapperClone.m_bInclude = this.m_bInclude;
            // The parent reference is shared with the source, not cloned, so the clone reports the
            // same parent even though that parent does not list the clone.
            oWrapperClone.m_oParentRef = this.m_oParentRef;
            foreach (InclExclEntry oEntry in this.m_loSubItems)
            {
                InclExclEntry oClonedEntry = (InclExclEntry)oEntry.Clone();
                // Each cloned entry is re-pointed at the new wrapper, so the cloned subtree never
                // refers back to the source wrapper.
                oClonedEntry.m_oParentRef = oWrapperClone;
                oWrapperClone.m_loSubItems.Add(oClonedEntry);
            }

            return oWrapperClone;
        }

        #endregion
    }
}
