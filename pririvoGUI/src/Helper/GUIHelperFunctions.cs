/*
 * Static helpers for the WPF GUI: modal PMMessageBox wrappers that return the pressed button, a
 * recursive refresh of binding targets across a visual tree, and a Win32 window-style change. Each
 * message-box wrapper first checks IsUnitTestsRunning, and when no WPF application is running it
 * returns OK without creating a window.
 */
using pririvo.GUI.Controller;
using pririvo.GUI.Enums;
using System;
using System.Collections;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Interop;
using System.Windows.Media;

namespace pririvo.GUI.Helper
{
    /// <summary>
    /// Helper functions for different needs
    /// </summary>
    internal class GUIHelperFunctions
    {
        #region User32.dll functions
        /// <summary>
        /// Win32 imports used by HideMinimizeAndMaximizeButtons to read and rewrite a window's
        /// style value as a 32-bit int.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "SetWindowLong")]
        internal static extern int SetWindowLong(IntPtr hwnd, int index, int value);

        [DllImport("user32.dll", EntryPoint = "GetWindowLong")]
        internal static extern int GetWindowLong(IntPtr hwnd, int index);

        #endregion

        #region newMessageBox wrapper

        /// <summary>
        /// Shows an OK-only box owned by the main application window and returns Result, read after
        /// ShowDialog has blocked until the box closed.
        /// </summary>
        public static MessageBoxResult MessageBoxWrapper(String messageBoxText, String caption)
        {
            // Code running without a UI gets OK and no window is created.
            if (GUIHelperFunctions.IsUnitTestsRunning())
            {
                return MessageBoxResult.OK;
            }
            PMMessageBox newMessageBox = new PMMessageBox(GuiController.CurrentController.AppWindow);
            newMessageBox.Init(caption, messageBoxText, MessageBoxButton.OK, MessageBoxFlags.DefaultButtonFirst);
            newMessageBox.ShowDialog();
            return newMessageBox.Result;
        }

        public static MessageBoxResult MessageBoxWrapper(String messageBoxText, String caption, MessageBoxButton button)
        {
            if (GUIHelperFunctions.IsUnitTestsRunning())
            {
                return MessageBoxResult.OK;
            }
            PMMessageBox newMessageBox = new PMMessageBox(GuiController.CurrentController.AppWindow);
            newMessageBox.Init(caption, messageBoxText, button, MessageBoxFlags.DefaultButtonFirst);
            newMessageBox.ShowDialog();
            return newMessageBox.Result;
        }

        public static MessageBoxResult MessageBoxWrapper(String messageBoxText, String caption, MessageBoxButton button, MessageBoxImage icon)
        {
            if (GUIHelperFunctions.IsUnitTestsRunning())
            {
                return MessageBoxResult.OK;
            }
            PMMessageBox newMessageBox = new PMMessageBox(GuiController.CurrentController.AppWindow);
            newMessageBox.Init(caption, messageBoxText, button, MessageBoxFlags.DefaultButtonFirst);
            newMessageBox.ShowDialog();
            return newMessageBox.Result;
        }

        /// <summary>
        /// Same flow, but the caller supplies the owner window instead of GuiController's
        /// AppWindow.
        /// </summary>
        public static MessageBoxResult MessageBoxWrapper(Window oWindow, String messageBoxText, String caption, MessageBoxButton button, MessageBoxImage icon)
        {
            if (GUIHelperFunctions.IsUnitTestsRunning())
            {
                return MessageBoxResult.OK;
            }

            PMMessageBox newMessageBox = new PMMessageBox(oWindow);
            newMessageBox.Init(caption, messageBoxText, button, MessageBoxFlags.DefaultButtonFirst);
            newMessageBox.ShowDialog();
            return newMessageBox.Result;
        }

        #endregion

        #region UpdateBindingTargets

        /// <summary>
        /// Refreshes every bound value in the control and all of its visual descendants.
        /// </summary>
        public static void UpdateAllTargets(Control w)
        {
            GUIHelperFunctions.UpdateBindingTargets(w);
        }

        /// <summary>
        /// Pulls fresh values from the binding sources into the targets, recursing
        /// through the whole visual tree below obj.
        /// </summary>
        public static void UpdateBindingTargets(DependencyObject obj)
        {
            // Get the data bound DependencyProperties using EnumerateDependencyProperties
            global::System.Collections.IEnumerable dps = EnumerateDependencyProperties(obj);
            // IsDataBound can be true when GetBindingExpression returns null, for example for a
            // MultiBinding, hence the null check below.
            foreach (DependencyProperty dp in dps)
            {
                // Get the current binding expression for the DependencyProperty
                BindingExpression bindingExpression = BindingOperations.GetBindingExpression(obj, dp);
                // If the DependencyProperty has a current BindingExpression, update the target
                if (bindingExpression != null)
                {
                    bindingExpression.UpdateTarget();
                }
            }

            // Get the Visual children of object obj and update their binding targets also
            int childrenCount = VisualTreeHelper.GetChildrenCount(obj);
            // Depth-first: each child and all of its descendants are refreshed before the next
            // child. A leaf has zero children, which ends the recursion.
            for (Int32 i = 0; i < childrenCount; i++)
            {
                DependencyObject childObject = VisualTreeHelper.GetChild(obj, i);
                GUIHelperFunctions.UpdateBindingTargets(childObject);
            }
        }

        #endregion

        #region EnumerateDependencyProperties

        /// <summary>
        /// Lazily yields each data-bound property that has a local value on element. Nothing is
        /// read until the caller enumerates, and values that come from styles or inheritance are
        /// not local, so they are skipped.
        /// </summary>
        public static System.Collections.IEnumerable EnumerateDependencyProperties(DependencyObject element)
        {
            // Get the enumerator for the dependency object
            LocalValueEnumerator localValueEnumerator = element.GetLocalValueEnumerator();
            // Loop through the collection
            while (localValueEnumerator.MoveNext())
            {
                LocalValueEntry entry = localValueEnumerator.Current;
                // If the dependency object property is data bound then yield return the property
                if (BindingOperations.IsDataBound(element, entry.Property))
                {
                    yield return entry.Property;
                }
            }
        }
        #endregion

        /// <summary>
        /// WindowInteropHelper.Handle is IntPtr.Zero until the window's handle exists, so the
        /// window must already have a handle.
        /// </summary>
        public static void HideMinimizeAndMaximizeButtons(Window window)
        {
            IntPtr hwnd = new WindowInteropHelper(window).Handle;
            long value = GUIHelperFunctions.GetWindowLong(hwnd, -16);
            // The style is widened to long, the bits 0x00020000 and 0x00010000 are cleared, and
            // the result is cast back to int, so the other bits stay unchanged.
            GUIHelperFunctions.SetWindowLong(hwnd, -16, (int)(value & ~0x00020000L & ~0x00010000L));
        }

        /// <summary>
        /// A normal WPF process has both an Application and a dispatcher, so this returns false
        /// there.
        /// </summary>
        public static Boolean IsUnitTestsRunning()
        {
            if (Application.Current == null)
            {
                return true;
            }
            if (Application.Current.Dispatcher == null)
            {
                return true;
            }
            return false;
        }
    }
}
