using System;
using System.Collections.Generic;
using System.DirectoryServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using pririvo.CoreFunctions;
using pririvo.GUI.Helper;
using pririvo.GUI.Resources;

namespace pririvo.GUI.CustomControls
{
    /// <summary>
    /// Pickers for an organizational unit or a group of the current domain: a small dialog lists
    /// what the domain's directory holds. Each returns null when nothing was chosen.
    /// </summary>
    public class ADWrapper
    {
        /// <summary>
        /// Returns the LDAP path of the chosen OU (LDAP://OU=...,DC=...).
        /// </summary>
        public string ADOUBrowser(IntPtr hWnd)
        {
            return ShowPicker(hWnd, "(objectClass=organizationalUnit)", "distinguishedName", false);
        }

        /// <summary>
        /// Returns the chosen group as DOMAIN\name, the form of the default group.
        /// </summary>
        public string ADGroupBrwoser(IntPtr hWnd)
        {
            return ShowPicker(hWnd, "(objectClass=group)", "sAMAccountName", true);
        }

        private static string ShowPicker(IntPtr hWnd, string sFilter, string sNameProperty, bool bGroup)
        {
            // Display name and returned value of each entry.
            List<KeyValuePair<string, string>> loEntries = new List<KeyValuePair<string, string>>();
            try
            {
                // A DirectoryEntry without a path binds to the domain of the current user.
                using (DirectorySearcher oSearcher = new DirectorySearcher(new DirectoryEntry(), sFilter, new string[] { sNameProperty }))
                {
                    oSearcher.PageSize = 1000;
                    oSearcher.Sort = new SortOption(sNameProperty, SortDirection.Ascending);
                    using (SearchResultCollection oResults = oSearcher.FindAll())
                    {
                        foreach (SearchResult oResult in oResults)
                        {
                            string sName = oResult.Properties[sNameProperty][0].ToString();
                            loEntries.Add(new KeyValuePair<string, string>(sName, bGroup ? Environment.UserDomainName + "\\" + sName : oResult.Path));
                        }
                    }
                }
            }
            catch (Exception e)
            {
                GUIHelperFunctions.MessageBoxWrapper(HelperFunctions.FormatHelper(GUIResource.ADAccessError, e.Message), "Profile Migrator", MessageBoxButton.OK, MessageBoxImage.Error);
                return null;
            }

            Window oDialog = new Window();
            oDialog.Title = bGroup ? GUIResource.LicensesButtonSelectADGroup : GUIResource.DialogOUPickerHeader;
            oDialog.Width = 450;
            oDialog.Height = 500;
            oDialog.ShowInTaskbar = false;
            oDialog.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            new WindowInteropHelper(oDialog).Owner = hWnd;

            ListBox oList = new ListBox();
            oList.ItemsSource = loEntries;
            oList.DisplayMemberPath = "Key";
            oList.MouseDoubleClick += delegate { oDialog.DialogResult = oList.SelectedItem != null; };
            Button oOK = new Button();
            oOK.Content = GUIResource.DialogButtonOK;
            oOK.IsDefault = true;
            oOK.MinWidth = 80;
            oOK.Click += delegate { oDialog.DialogResult = oList.SelectedItem != null; };
            Button oCancel = new Button();
            oCancel.Content = GUIResource.DialogButtonCancel;
            oCancel.IsCancel = true;
            oCancel.MinWidth = 80;
            oCancel.Margin = new Thickness(4, 0, 0, 0);

            StackPanel oButtons = new StackPanel();
            oButtons.Orientation = Orientation.Horizontal;
            oButtons.HorizontalAlignment = HorizontalAlignment.Right;
            oButtons.Margin = new Thickness(0, 8, 0, 0);
            oButtons.Children.Add(oOK);
            oButtons.Children.Add(oCancel);
            TextBlock oText = new TextBlock();
            oText.Text = bGroup ? GUIResource.AppSettingsEnterADSecurityGroup : GUIResource.DialogOUPickerText;
            oText.TextWrapping = TextWrapping.Wrap;
            oText.Margin = new Thickness(0, 0, 0, 8);
            DockPanel oPanel = new DockPanel();
            oPanel.Margin = new Thickness(8);
            DockPanel.SetDock(oText, Dock.Top);
            DockPanel.SetDock(oButtons, Dock.Bottom);
            oPanel.Children.Add(oText);
            oPanel.Children.Add(oButtons);
            oPanel.Children.Add(oList);
            oDialog.Content = oPanel;

            if (oDialog.ShowDialog() != true)
            {
                return null;
            }
            return ((KeyValuePair<string, string>)oList.SelectedItem).Value;
        }
    }
}
