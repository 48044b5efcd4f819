using System;
using System.Collections.Generic;
using Forms = System.Windows.Forms;
using pririvo.CoreFunctions;

namespace pririvo.GUI
{
    /// <summary>
    /// Folder selection over the Windows Forms FolderBrowserDialog. It picks one folder, so
    /// SelectedPath holds at most one entry even with MultiSelection set.
    /// </summary>
    public class FolderBrowser
    {
        public string Title { get; set; }
        public string InitialFolder { get; set; }
        public IntPtr WindowHandle { get; set; }
        public FileSystemFunctions.FolderSelectionNamespaces Namespace { get; set; }
        public bool MultiSelection { get; set; }
        public List<string> SelectedPath { get; private set; }

        public FolderBrowser()
        {
            SelectedPath = new List<string>();
        }

        public Forms.DialogResult ShowDialog()
        {
            using (Forms.FolderBrowserDialog oDialog = new Forms.FolderBrowserDialog())
            {
                oDialog.Description = Title;
                // The ACS folder lies on a local drive; profiles and shares may lie on the
                // network, which is reached from the desktop.
                oDialog.RootFolder = (Namespace == FileSystemFunctions.FolderSelectionNamespaces.ACSFolder)
                    ? Environment.SpecialFolder.MyComputer : Environment.SpecialFolder.Desktop;
                oDialog.SelectedPath = InitialFolder;
                Forms.DialogResult eResult = oDialog.ShowDialog(new OwnerWindow(WindowHandle));
                SelectedPath.Clear();
                if (eResult == Forms.DialogResult.OK)
                {
                    SelectedPath.Add(oDialog.SelectedPath);
                }
                return eResult;
            }
        }

        private class OwnerWindow : Forms.IWin32Window
        {
            public OwnerWindow(IntPtr hWnd)
            {
                Handle = hWnd;
            }

            public IntPtr Handle { get; private set; }
        }
    }
}
