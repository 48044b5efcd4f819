using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;

namespace pririvo.GUI
{
    /// <summary>
    /// A read-only text box that shows the log file named by SelectedLogPath.
    /// </summary>
    public class LogFileViewer : TextBox
    {
        public static readonly DependencyProperty SelectedLogPathProperty = DependencyProperty.Register(
            "SelectedLogPath", typeof(string), typeof(LogFileViewer), new PropertyMetadata(null, OnSelectedLogPathChanged));

        public LogFileViewer()
        {
            IsReadOnly = true;
        }

        public string SelectedLogPath
        {
            get { return (string)GetValue(SelectedLogPathProperty); }
            set { SetValue(SelectedLogPathProperty, value); }
        }

        /// <summary>
        /// Reads the file while the logger may hold it open for writing; a missing file shows nothing.
        /// </summary>
        private static void OnSelectedLogPathChanged(DependencyObject oObject, DependencyPropertyChangedEventArgs e)
        {
            LogFileViewer oViewer = (LogFileViewer)oObject;
            string sPath = (string)e.NewValue;
            if (String.IsNullOrEmpty(sPath) || !File.Exists(sPath))
            {
                oViewer.Text = String.Empty;
                return;
            }
            using (FileStream oStream = new FileStream(sPath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            using (StreamReader oReader = new StreamReader(oStream))
            {
                oViewer.Text = oReader.ReadToEnd();
            }
        }
    }
}
