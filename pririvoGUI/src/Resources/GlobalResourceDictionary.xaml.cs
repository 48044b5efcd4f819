/*
 * Code-behind that loads the dictionary's XAML through InitializeComponent on construction.
 */
using System.Windows;
using System.Windows.Controls;

namespace pririvo.GUI.Resources
{
    public partial class GlobalResourceDictionary : ResourceDictionary
    {
        public GlobalResourceDictionary()
        {
            InitializeComponent();
        }
    }
}
