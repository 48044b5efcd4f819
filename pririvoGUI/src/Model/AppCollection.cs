using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Xml;
using pririvo.MainFunctions;

namespace pririvo.GUI.Model
{
    /// <summary>
    /// The apps of a downloaded ACS list that are offered for download.
    /// </summary>
    public class AppCollection
    {
        /// <summary>
        /// oXmlDoc is the list as FilterDownloadedACSList left it; oUpdateDic holds, keyed by the
        /// GUID in lower case, true for an update of an ACS in the store and false for a new one.
        /// Apps missing from the dictionary are not offered.
        /// </summary>
        public AppCollection(XmlDocument oXmlDoc, Dictionary<string, bool> oUpdateDic)
        {
            AppData = new ObservableCollection<AppData>();
            foreach (XmlNode oAppNode in XmlFunctions.GetChildNodes(XmlFunctions.GetChildNode(oXmlDoc, "AppCollection", false), "App", true))
            {
                string sGUID = XmlFunctions.GetAttributeValue(oAppNode, "GUID", false, false);
                bool bUpdated;
                if (!oUpdateDic.TryGetValue(sGUID.ToLower(), out bUpdated))
                {
                    continue;
                }
                AppData.Add(new AppData(sGUID,
                    XmlFunctions.GetChildNodeText(oAppNode, "Revision", true, true),
                    XmlFunctions.GetChildNodeText(oAppNode, "TimeStamp", false, false),
                    bUpdated));
            }
        }

        public ObservableCollection<AppData> AppData { get; private set; }
    }

    /// <summary>
    /// One app of the list; updates of ACS in the store start selected.
    /// </summary>
    public class AppData : BindableObject
    {
        private bool _isSelected;

        public AppData(string sGUID, string sRevision, string sTimeStamp, bool bUpdated)
        {
            GUID = sGUID;
            Revision = sRevision;
            TimeStamp = sTimeStamp;
            Updated = bUpdated;
            _isSelected = bUpdated;
        }

        public string GUID { get; private set; }
        public string Revision { get; private set; }
        public string TimeStamp { get; private set; }
        public bool Updated { get; private set; }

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
    }
}
