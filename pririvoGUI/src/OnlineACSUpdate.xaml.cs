using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using pririvo.GUI.Model;
using pririvo.GUI.Resources;

namespace pririvo.GUI
{
    /// <summary>
    /// The list of ACS offered for download, each with a check box for the selection.
    /// </summary>
    public partial class OnlineACSUpdate : UserControl
    {
        private bool _signInHeader;

        public OnlineACSUpdate()
        {
            InitializeComponent();
            AppDataCollection = new ObservableCollection<AppData>();
        }

        public ObservableCollection<AppData> AppDataCollection { get; private set; }

        /// <summary>
        /// True asks the user to sign in before downloading.
        /// </summary>
        public bool SignInHeader
        {
            get { return _signInHeader; }
            set
            {
                _signInHeader = value;
                HeaderText.Text = value ? GUIResource.UpdateACSHeaderInfoSignInText : GUIResource.UpdateACSHeaderInfoText;
            }
        }

        /// <summary>
        /// Shows the given apps; without any a note says there are no updates.
        /// </summary>
        public void Init(ObservableCollection<AppData> oColl)
        {
            AppDataCollection = oColl ?? new ObservableCollection<AppData>();
            AppListView.ItemsSource = AppDataCollection;
            NoUpdatesText.Text = GUIResource.ACSUpdateDialogNoUpdates;
            NoUpdatesText.Visibility = (AppDataCollection.Count == 0) ? Visibility.Visible : Visibility.Collapsed;
        }
    }
}
