using System.Windows;

namespace pririvo.GUI
{
    /// <summary>
    /// Asks for the path of source profile folders typed by hand.
    /// </summary>
    public partial class ProfilesManualAdd : Window
    {
        public ProfilesManualAdd(Window owner)
        {
            Owner = owner;
            InitializeComponent();
            TextBoxPath.Focus();
        }

        public string Path
        {
            get { return TextBoxPath.Text; }
        }

        private void BtnOK_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }
    }
}
