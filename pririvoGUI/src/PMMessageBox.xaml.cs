/*
 * Shows a modal message box with a caption, a body text and one to three buttons, and records the
 * user's choice in Result for the caller to read after it closes. The caller constructs the
 * window, calls Init to choose the button set and the default button, then shows it. Init, the
 * click handlers, the key handler and the closing handler all share _msgButtons and _flags, and
 * each handler maps its trigger to a MessageBoxResult before closing. Ctrl+C copies a plain-text
 * rendering of the dialog to the clipboard.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.ComponentModel;

using pririvo.GUI.Enums;
using pririvo.GUI.Helper;
using pririvo.GUI.Resources;

namespace pririvo.GUI
{
    /// <summary>
    /// Interaction logic for PMMessageBox.xaml
    /// </summary>
    public partial class PMMessageBox : Window, INotifyPropertyChanged
    {
        #region "Property handling"

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises PropertyChanged so that XAML bindings whose DataContext is this window refresh;
        /// the null check skips raising when nothing has subscribed.
        /// </summary>
        public void NotifyPropertyChanged(
          string info)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(
                  this,
                  new PropertyChangedEventArgs(info));
            }
        }

        string _mainText; // Field

        public string MainText
        {
            get
            {
                return _mainText;
            }
            set
            {
                // Notifies only on a real change, so assigning the same text twice raises no
                // event.
                if (value != _mainText)
                {
                    _mainText = value;
                    NotifyPropertyChanged("MainText");
                }
            }
        }

        string _buttonFirstText; // Field

        /// <summary>
        /// Setting this raises a change notification only when the text differs; Init does not use
        /// it and writes button labels straight to the buttons' Content.
        /// </summary>
        public string ButtonFirst
        {
            get
            {
                return _buttonFirstText;
            }
            set
            {
                if (value != _buttonFirstText)
                {
                    _buttonFirstText = value;
                    NotifyPropertyChanged("ButtonFirst");
                }
            }
        }

        string _buttonSecondText; // Field

        public string ButtonSecond
        {
            get
            {
                return _buttonSecondText;
            }
            set
            {
                if (value != _buttonSecondText)
                {
                    _buttonSecondText = value;
                    NotifyPropertyChanged("ButtonSecond");
                }
            }
        }

        string _buttonThirdText; // Field

        public string ButtonThird
        {
            get
            {
                return _buttonThirdText;
            }
            set
            {
                if (value != _buttonThirdText)
                {
                    _buttonThirdText = value;
                    NotifyPropertyChanged("ButtonThird");
                }
            }
        }


        #endregion

        /// <summary>
        /// Button set chosen in Init and read by every handler; until Init runs it holds
        /// default(MessageBoxButton), which is OK.
        /// </summary>
        MessageBoxButton _msgButtons;
        /// <summary>
        /// Bit flags that pick the default button and the Escape behaviour, tested with masks such
        /// as (_flags &amp; X) == X.
        /// </summary>
        MessageBoxFlags _flags;

        /// <summary>
        /// Stays None until a button, key or the closing handler sets it; the caller reads it after
        /// the window has closed.
        /// </summary>
        public MessageBoxResult Result;

        public PMMessageBox(Window owner)
        {
            // Owner is assigned before InitializeComponent, and a null owner simply leaves the
            // window unowned.
            if (owner != null) this.Owner = owner;

            InitializeComponent();

            // Binds the XAML to this window's own properties, such as MainText.
            this.DataContext = this;

            // None marks "no choice made yet", which Window_Closing relies on to supply a fallback
            // answer.
            Result = MessageBoxResult.None;
        }

        /// <summary>
        /// Must run after the constructor, because it touches the buttons created by
        /// InitializeComponent, and before the window is shown. A value outside the four cases
        /// leaves the buttons as the XAML declares them.
        /// </summary>
        public void Init(string caption, string mainText, MessageBoxButton msgButtons, MessageBoxFlags flags)
        {
            _msgButtons = msgButtons;
            this.Title = caption;
            this.MainText = mainText;
            _flags = flags;

            switch (_msgButtons)
            {
                // btnThird is never collapsed here, so a single OK button lands in the third slot.
                case MessageBoxButton.OK:
                    btnFirst.Visibility = Visibility.Collapsed;
                    btnSecond.Visibility = Visibility.Collapsed;
                    btnThird.Content = GUIResource.DialogButtonOK;
                    btnThird.IsDefault = true;
                    btnThird.Focus();
                    break;
                case MessageBoxButton.OKCancel:
                    btnFirst.Visibility = Visibility.Collapsed;
                    btnSecond.Visibility = Visibility.Visible;
                    btnSecond.Content = GUIResource.DialogButtonOK;
                    btnThird.Content = GUIResource.DialogButtonCancel;
                    // In two-button sets, btnSecond is the first visible button, so the
                    // DefaultButtonSecond flag moves the default onto btnThird.
                    if ((_flags & MessageBoxFlags.DefaultButtonSecond) == MessageBoxFlags.DefaultButtonSecond)
                    {
                        btnThird.IsDefault = true;
                        btnThird.Focus();
                    }
                    else
                    {
                        btnSecond.IsDefault = true;
                        btnSecond.Focus();
                    }
                    break;

                case MessageBoxButton.YesNo:
                    btnFirst.Visibility = Visibility.Collapsed;
                    btnSecond.Visibility = Visibility.Visible;
                    btnSecond.Content = GUIResource.DialogButtonYes;
                    btnThird.Content = GUIResource.DialogButtonNo;
                    if ((_flags & MessageBoxFlags.DefaultButtonSecond) == MessageBoxFlags.DefaultButtonSecond)
                    {
                        btnThird.IsDefault = true;
                        btnThird.Focus();
                    }
                    else
                    {
                        btnSecond.IsDefault = true;
                        btnSecond.Focus();
                    }
                    break;

                case MessageBoxButton.YesNoCancel:
                    btnFirst.Visibility = Visibility.Visible;
                    btnSecond.Visibility = Visibility.Visible;
                    btnFirst.Content = GUIResource.DialogButtonYes;
                    btnSecond.Content = GUIResource.DialogButtonNo;
                    btnThird.Content = GUIResource.DialogButtonCancel;
                    // DefaultButtonThird is tested first, so with both flags set btnThird becomes
                    // the default; with neither set, btnFirst (Yes) is the default.
                    if ((_flags & MessageBoxFlags.DefaultButtonThird) == MessageBoxFlags.DefaultButtonThird)
                    {
                        btnThird.IsDefault = true;
                        btnThird.Focus();
                    }
                    else if ((_flags & MessageBoxFlags.DefaultButtonSecond) == MessageBoxFlags.DefaultButtonSecond)
                    {
                        btnSecond.IsDefault = true;
                        btnSecond.Focus();
                    }
                    else
                    {
                        btnFirst.IsDefault = true;
                        btnFirst.Focus();
                    }
                    break;
            }
        }

        /// <summary>
        /// Runs on every close, including the Close calls in the handlers below. There Result is
        /// already set and is left unchanged.
        /// </summary>
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Note - when user uses the ALT-F4 key combination, System.Windows.Window.DialogResult is ignored.
            if (Result == MessageBoxResult.None)
            {
                // Closing without a choice counts as the dismissive answer: OK for OK, Cancel for
                // OKCancel and YesNoCancel, and No for YesNo. Any other button set throws.
                switch (_msgButtons)
                {
                    case MessageBoxButton.OK:
                        Result = MessageBoxResult.OK;
                        break;
                    case MessageBoxButton.OKCancel:
                        Result = MessageBoxResult.Cancel;
                        break;
                    case MessageBoxButton.YesNo:
                        Result = MessageBoxResult.No;
                        break;
                    case MessageBoxButton.YesNoCancel:
                        Result = MessageBoxResult.Cancel;
                        break;
                    default:
                        throw new NotImplementedException("_msgButtons");
                }
            }
        }

        /// <summary>
        /// Records the dismissive answer for the current button set, using the same mapping as
        /// Window_Closing, then closes.
        /// </summary>
        private void ButtonCancel_Click(object sender, RoutedEventArgs e)
        {
            switch (_msgButtons)
            {
                case MessageBoxButton.OK:
                    Result = MessageBoxResult.OK;
                    break;
                case MessageBoxButton.OKCancel:
                    Result = MessageBoxResult.Cancel;
                    break;
                case MessageBoxButton.YesNo:
                    Result = MessageBoxResult.No;
                    break;
                case MessageBoxButton.YesNoCancel:
                    Result = MessageBoxResult.Cancel;
                    break;
                default:
                    throw new NotImplementedException("_msgButtons");
            }
            this.Close();
        }

        /// <summary>
        /// Records the answer of the middle choice: OK for OKCancel, Yes for YesNo and No for
        /// YesNoCancel. An OK-only dialog throws here.
        /// </summary>
        private void ButtonOK_Click(object sender, RoutedEventArgs e)
        {
            switch (_msgButtons)
            {
                case MessageBoxButton.OKCancel:
                    Result = MessageBoxResult.OK;
                    break;
                case MessageBoxButton.YesNo:
                    Result = MessageBoxResult.Yes;
                    break;
                case MessageBoxButton.YesNoCancel:
                    Result = MessageBoxResult.No;
                    break;
                default:
                    throw new NotImplementedException("_msgButtons");
            }
            this.Close();
        }


        /// <summary>
        /// Only a YesNoCancel dialog accepts this handler; any other button set throws before Close
        /// is reached.
        /// </summary>
        private void ButtonYes_Click(object sender, RoutedEventArgs e)
        {
            switch (_msgButtons)
            {
                case MessageBoxButton.YesNoCancel:
                    Result = MessageBoxResult.Yes;
                    break;
                default:
                    throw new NotImplementedException("_msgButtons");
            }
            this.Close();
        }


        /// <summary>
        /// Uses KeyUp, so the action fires when the key is released.
        /// </summary>
        private void Window_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                // For YesNo, Escape acts only when EscSameAsNoKey is set and then answers No;
                // without the flag, Escape leaves a YesNo dialog open.
                if (( ((_flags & MessageBoxFlags.EscSameAsNoKey) == MessageBoxFlags.EscSameAsNoKey) && _msgButtons == MessageBoxButton.YesNo) ||
                    _msgButtons == MessageBoxButton.YesNoCancel)
                {
                    Result = MessageBoxResult.No;
                    this.Close();
                }
                // In an OK-only dialog, Escape answers OK.
                if (_msgButtons == MessageBoxButton.OK)
                {
                    Result = MessageBoxResult.OK;
                    this.Close();
                }
                // In an OKCancel dialog, Escape answers Cancel.
                if (_msgButtons == MessageBoxButton.OKCancel)
                {
                    Result = MessageBoxResult.Cancel;
                    this.Close();
                }
                if (_msgButtons == MessageBoxButton.YesNoCancel)
                {
                    Result = MessageBoxResult.Cancel;
                    this.Close();
                }
            }

            // Fires only when Control is the sole modifier, so Ctrl+Shift+C does nothing.
            if (e.Key == Key.C && e.KeyboardDevice.Modifiers == ModifierKeys.Control)
            {
                ExportDialogIntoClipboard();
            }
        }

        /// <summary>
        /// Builds a text block of title, body and button labels, separated by dashed lines with
        /// CRLF endings. For YesNo, the last content line reads "Yes   No" with three spaces
        /// between the labels.
        /// </summary>
        private void ExportDialogIntoClipboard()
        {
            string sOut = "---------------------------\r\n";

            sOut += this.Title + "\r\n";
            sOut += "---------------------------\r\n";
            sOut += this.MainText + "\r\n";
            sOut += "---------------------------\r\n";

            switch (_msgButtons)
            {
                case MessageBoxButton.OK:
                    // The underscore in each label is stripped because in WPF content it only
                    // marks the access key.
                    sOut += GUIResource.DialogButtonOK.Replace("_", "") + "\r\n";
                    break;
                case MessageBoxButton.OKCancel:
                    sOut += GUIResource.DialogButtonOK.Replace("_", "") + "   " + GUIResource.DialogButtonCancel.Replace("_", "") + "\r\n";
                    break;
                case MessageBoxButton.YesNo:
                    sOut += GUIResource.DialogButtonYes.Replace("_", "") + "   " + GUIResource.DialogButtonNo.Replace("_", "") + "\r\n";
                    break;
                case MessageBoxButton.YesNoCancel:
                    sOut += GUIResource.DialogButtonYes.Replace("_", "") + "   " + GUIResource.DialogButtonNo.Replace("_", "") + "   " + GUIResource.DialogButtonCancel.Replace("_", "") + "\r\n";
                    break;
            }
            sOut += "---------------------------";

            try
            {
                // The clipboard can be held by another process, which makes SetData throw. The
                // copy is retried once after 10 ms, and a second failure is swallowed, so Ctrl+C
                // never crashes the dialog.
                Clipboard.SetData(DataFormats.Text, sOut);
            }
            catch
            {
                System.Threading.Thread.Sleep(10);
                try
                {
                    Clipboard.SetData(DataFormats.Text, sOut);
                }
                catch { }
            }


        }


        /// <summary>
        /// Runs once the native window handle exists, at which point the window is passed to the
        /// helper.
        /// </summary>
        private void Window_SourceInitialized(object sender, EventArgs e)
        {
            GUIHelperFunctions.HideMinimizeAndMaximizeButtons(this);
        }
    }
}
