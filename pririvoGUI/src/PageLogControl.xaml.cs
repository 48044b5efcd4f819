using System.Collections.Specialized;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using pririvo.GUI.Controller;

namespace pririvo.GUI {
    /// <summary>
    /// Interaction logic for PageLogControl.xaml.
    /// </summary>
    public partial class PageLogControl : UserControl {
        /// <summary>
        /// Gets the controller.
        /// </summary>
        /// <value>The controller.</value>
        public GuiController Controller {
            get { return GuiController.CurrentController; }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PageLogControl"/> class.
        /// </summary>
        public PageLogControl() {
            InitializeComponent();
            // The controller's collection now holds a reference to this page through the handler
            // until Unloaded detaches it.
            Controller.ActiveInstances.CollectionChanged += new NotifyCollectionChangedEventHandler(ActiveInstances_CollectionChanged);
        }

        /// <summary>
        /// Handles the Unloaded event of the Page_LogControl control.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.Windows.RoutedEventArgs"/> instance containing the event data.</param>
        private void Page_LogControl_Unloaded(object sender, RoutedEventArgs e) {
            // A new delegate with the same target and method compares equal, so this removes the
            // handler added in the constructor.
            Controller.ActiveInstances.CollectionChanged -= new NotifyCollectionChangedEventHandler(ActiveInstances_CollectionChanged);
        }

        /// <summary>
        /// Handles the CollectionChanged event of the ActiveInstances control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Collections.Specialized.NotifyCollectionChangedEventArgs"/> instance containing the event data.</param>
        protected void ActiveInstances_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e) {
            // Rebinds the tree to the whole collection on any add, remove or reset; the change
            // details in e are not used.
            TreeViewItems.ItemsSource = Controller.ActiveInstances;
        }

        /// <summary>
        /// Handles the MouseDoubleClick event of the LogFileViewerSimple control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.Input.MouseButtonEventArgs"/> instance containing the event data.</param>
        protected void LogFileViewerSimple_MouseDoubleClick(object sender, System.Windows.Input.MouseButtonEventArgs e) {
            string selLogPath;

            selLogPath = LogFileViewerSimple.SelectedLogPath;

            // Only a real double click on a set path that still exists on disk opens the viewer;
            // otherwise the click does nothing.
            if (e.ClickCount == 2 && !string.IsNullOrEmpty(selLogPath) && File.Exists(selLogPath)) {
                Controller.OpenLogInExternalTextViewer(selLogPath);
            }
        }
    }
}
