/*
 * Collects the sources a migration scans: a list of source items that refuses duplicate paths,
 * plus LDAP filter paths and AD variables. Items are private and handed out read-only, so adds and
 * removals go through AddSourceItem and RemoveSourceItem. The update methods pass the shared
 * ADVariables list to each item's UpdateProfiles.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using pririvo.Resources;
using pririvo.Logging;
using System;

namespace pririvo.MainFunctions
{
    public class SourceProfileProperties
    {
        #region Functions
        public SourceProfileProperties()
        {
            this.SourceItems = new List<SourceItemWrapper>();
            this.Filter = new List<string>();
            this.ADVariables = new List<ADVariableWrapper>();
        }

        public void AddSourceItem(SourceItemWrapper oItem)
        {
            if (oItem == null)
                throw new ArgumentNullException("oItem");

            // Paths are compared after ToLower, so "OU=A" and "ou=a" count as one: the first is
            // kept, and the later one is logged as a warning and dropped.
            if (SourceItems.Find(o => o.Path.ToLower() == oItem.Path.ToLower()) == null)
            {
                SourceItems.Add(oItem);
            }
            else
            {
                 Logger.Log(LogSeverities.Warning, LogCategories.Scan, () => Warnings.SourceItemAlreadyExists, oItem.Path);
            }
        }

        public ReadOnlyCollection<SourceItemWrapper> GetSourceItems()
        {
            // The wrapper shows later changes to the list but cannot be used to change it.
            return SourceItems.AsReadOnly();
        }

        public void RemoveSourceItem(SourceItemWrapper oItem)
        {
            if (oItem == null)
                throw new ArgumentNullException("oItem");

            SourceItems.Remove(oItem);
        }

        public void Clear()
        {
            // Only source items are cleared; Filter and ADVariables keep their entries.
            SourceItems.Clear();
        }

        /// <summary>
        /// Each item uses its own stored UseRDSPath value; a cached count is kept (no forced walk).
        /// </summary>
        public void UpdateSourceItems(bool bUpdateUser)
        {
            foreach (SourceItemWrapper oItem in this.SourceItems)
            {
                oItem.UpdateProfiles(
                    bUpdateUser: bUpdateUser,
                    bUseRDSPath: oItem.UseRDSPath,
                    bForce: false,
                    loVars: this.ADVariables);
            }
        }

        /// <summary>
        /// Unlike UpdateSourceItems, the caller chooses bUseRDSPath instead of using the item's
        /// stored value.
        /// </summary>
        public void UpdateSourceItem(SourceItemWrapper oItem, bool bUpdateUser, bool bUseRDSPath)
        {
            if (oItem == null)
                throw new ArgumentNullException("oItem");

            oItem.UpdateProfiles(
                bUpdateUser: bUpdateUser,
                bUseRDSPath: bUseRDSPath,
                bForce: false,
                loVars: this.ADVariables);
        }
        #endregion

        #region Properties
        private List<SourceItemWrapper> SourceItems
        {
            get;
            set;
        }

        public List<string> Filter
        {
            get;
            set;
        }

        public List<ADVariableWrapper> ADVariables
        {
            get;
            set;
        }
        #endregion
    }
}
