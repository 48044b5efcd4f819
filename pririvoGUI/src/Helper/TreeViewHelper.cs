/*
 * Supports WPF views with two helpers. TreeViewHelper walks a TreeView's generated containers
 * depth-first to find the TreeViewItem that wraps a data item. HelpExtension defines five attached
 * help properties. A change to any of them hooks IsVisibleChanged and Unloaded on the element, and
 * when the element becomes visible its help content is sent to the MainWindow through UpdateHelp.
 * Unloading detaches those hooks and a one-shot Loaded handler restores them, so an element that
 * is attached again later still shows its help.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace pririvo.GUI.Helper
{
    class TreeViewHelper
    {

        /// <summary>
        /// Searches each child of itemCollection in order, first among that child's direct children
        /// and then recursively below it, and returns the first match or null.
        /// </summary>
        public static TreeViewItem ContainerFromItem(ItemContainerGenerator parentItemContainerGenerator, ItemCollection itemCollection, Object item)
        {
            foreach (Object childItem in itemCollection)
            {
                TreeViewItem parentContainer = (TreeViewItem)parentItemContainerGenerator.ContainerFromItem(childItem);
                // A child with no generated container ends the whole search with null rather than
                // moving on to the next sibling.
                if (parentContainer == null)
                {
                    return null;
                }
                // The top-level items themselves are never matched; item is only looked for one
                // level or more below itemCollection.
                TreeViewItem itemContainer = (TreeViewItem)parentContainer.ItemContainerGenerator.ContainerFromItem(item);
                if (itemContainer != null)
                {
                    return itemContainer;
                }
                // Recursion descends through each child's own generator and items, so the search
                // depth follows the tree depth.
                TreeViewItem foundItemContainer = ContainerFromItem(parentContainer.ItemContainerGenerator, parentContainer.Items, item);
                if (foundItemContainer != null)
                {
                    return foundItemContainer;
                }
            }
            return null;
        }


    }


    /// <summary>
    /// Attached help properties for any FrameworkElement; the accessors take a FrameworkElement,
    /// and the getters return the defaults below when given null.
    /// </summary>
    public static class HelpExtension
    {
        /// <summary>
        /// These defaults are used both in the property metadata and by the getters for a null
        /// element, so the two always agree.
        /// </summary>
        static private Boolean IsHtmlRawDataDefaultValue   = false;
        static private String  HelpTextDefaultValue        = String.Empty;
        static private String  HelpTextFileDefaultValue    = String.Empty;
        static private Boolean IsHtmlAdressAbsoluteDefaultValue = false;
        static private String  ExternalHtmlAdressDefaultValue   = String.Empty;

        #region Attached Properties

        /// <summary>
        /// Every property registers its own change callback, but all five callbacks do the same
        /// resubscription, so setting any one of them in XAML activates help for the element.
        /// </summary>
        static private DependencyProperty IsHtmlRawDataProperty = DependencyProperty.RegisterAttached("IsHtmlRawData",
                                                                                               typeof(Boolean),
                                                                                               typeof(HelpExtension),
                                                                                               new PropertyMetadata(IsHtmlRawDataDefaultValue, HandleTypeChanged));

        static private DependencyProperty HelpTextProperty = DependencyProperty.RegisterAttached("HelpText",
                                                                                               typeof(String),
                                                                                               typeof(HelpExtension),
                                                                                               new PropertyMetadata(HelpTextDefaultValue, HandleTextChanged));

        static private DependencyProperty HelpTextFileProperty = DependencyProperty.RegisterAttached("HelpTextFile",
                                                                                               typeof(String),
                                                                                               typeof(HelpExtension),
                                                                                               new PropertyMetadata(HelpTextFileDefaultValue, HandleTextFileChanged));

        static private DependencyProperty IsHtmlAdressAbsoluteProperty = DependencyProperty.RegisterAttached("IsHtmlAdressAbsolute",
                                                                                               typeof(Boolean),
                                                                                               typeof(HelpExtension),
                                                                                               new PropertyMetadata(IsHtmlAdressAbsoluteDefaultValue, HandleAdressAbsoluteChanged));

        /// <summary>
        /// The field name differs from the registered name ExternalHtmlAdress, which is the name
        /// XAML uses together with the GetExternalHtmlAdress and SetExternalHtmlAdress accessors.
        /// </summary>
        static private DependencyProperty ExternalHtmlAdressDefaultValueProperty = DependencyProperty.RegisterAttached("ExternalHtmlAdress",
                                                                                               typeof(String),
                                                                                               typeof(HelpExtension),
                                                                                               new PropertyMetadata(ExternalHtmlAdressDefaultValue, HandleExternalHTMLAdressChanged));
        #endregion

        #region Accessors

        /// <summary>
        /// Reads the flag from the element; a null element yields the default instead of throwing.
        /// </summary>
        static public Boolean GetIsHtmlRawData(FrameworkElement obj)
        {
            if (obj == null)
            {
                return IsHtmlRawDataDefaultValue;
            }
            return (Boolean)obj.GetValue(IsHtmlRawDataProperty);
        }

        /// <summary>
        /// Setters require a non-null element; the null fallback exists only in the getters.
        /// </summary>
        static public void SetIsHtmlRawData(FrameworkElement obj, Boolean value)
        {
            obj.SetValue(IsHtmlRawDataProperty, value);
        }

        static public String GetExternalHtmlAdress(FrameworkElement obj)
        {
            if (obj == null)
            {
                return ExternalHtmlAdressDefaultValue;
            }
            return (String)obj.GetValue(ExternalHtmlAdressDefaultValueProperty);
        }

        static public void SetExternalHtmlAdress(FrameworkElement obj, String value)
        {
            obj.SetValue(ExternalHtmlAdressDefaultValueProperty, value);
        }

        static public String GetHelpText(FrameworkElement obj)
        {
            if (obj == null)
            {
                return HelpTextDefaultValue;
            }
            return (String)obj.GetValue(HelpTextProperty);
        }

        static public void SetHelpText(FrameworkElement obj, String value)
        {
            obj.SetValue(HelpTextProperty, value);
        }

        static public String GetHelpTextFile(FrameworkElement obj)
        {
            if (obj == null)
            {
                return HelpTextFileDefaultValue;
            }
            return (String)obj.GetValue(HelpTextFileProperty);
        }

        static public void SetHelpTextFile(FrameworkElement obj, String value)
        {
            obj.SetValue(HelpTextFileProperty, value);
        }

        static public Boolean GetIsHtmlAdressAbsolute(FrameworkElement obj)
        {
            if (obj == null)
            {
                return IsHtmlAdressAbsoluteDefaultValue;
            }
            return (Boolean)obj.GetValue(IsHtmlAdressAbsoluteProperty);
        }

        static public void SetIsHtmlAdressAbsolute(FrameworkElement obj, Boolean value)
        {
            obj.SetValue(IsHtmlAdressAbsoluteProperty, value);
        }

        #endregion

        #region Event Handlers
        /// <summary>
        /// Removing before adding keeps exactly one IsVisibleChanged and one Unloaded handler
        /// however often the help properties change; removing a handler that is not attached does
        /// nothing.
        /// </summary>
        static private void HandleTypeChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs args)
        {
            var element = dependencyObject as FrameworkElement;
            if (element == null)
            {
                return;
            }
            UnsubscribeEvents(element);
            SubscribeEvents(element);
        }

        static private void HandleTextChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs args)
        {
            var element = dependencyObject as FrameworkElement;
            if (element == null)
            {
                return;
            }
            UnsubscribeEvents(element);
            SubscribeEvents(element);
        }

        static private void HandleTextFileChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs args)
        {
            var element = dependencyObject as FrameworkElement;
            if (element == null)
            {
                return;
            }
            UnsubscribeEvents(element);
            SubscribeEvents(element);
        }

        static private void HandleAdressAbsoluteChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs args)
        {
            var element = dependencyObject as FrameworkElement;
            if (element == null)
            {
                return;
            }
            UnsubscribeEvents(element);
            SubscribeEvents(element);
        }

        static private void HandleExternalHTMLAdressChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs args)
        {
            var element = dependencyObject as FrameworkElement;
            if (element == null)
            {
                return;
            }
            UnsubscribeEvents(element);
            SubscribeEvents(element);
        }

        /// <summary>
        /// Shared by every change callback and by the load and unload handlers; the handlers are
        /// static methods, so the same delegates are removed as were added.
        /// </summary>
        static private void UnsubscribeEvents(FrameworkElement element)
        {
            if (element == null)
            {
                return;
            }

            // Only these two events are handled here; Loaded is managed separately by the unload
            // and load handlers.
            element.IsVisibleChanged -= HandleVisible;
            element.Unloaded -= HandleUnloaded;
        }

        static private void SubscribeEvents(FrameworkElement element)
        {
            if (element == null)
            {
                return;
            }

            element.IsVisibleChanged += HandleVisible;
            element.Unloaded += HandleUnloaded;
        }


        /// <summary>
        /// Unloading removes the handlers. They are added again when the element is loaded again
        /// or when a help property changes.
        /// </summary>
        static private void HandleUnloaded(object sender, RoutedEventArgs e)
        {
            var element = sender as FrameworkElement;
            if (element == null)
            {
                return;
            }
            UnsubscribeEvents(element);
            // Removing before adding keeps at most one Loaded handler when Unloaded fires several
            // times before the next load.
            element.Loaded -= HandleLoaded;
            element.Loaded += HandleLoaded;
        }

        static private void HandleLoaded(object sender, RoutedEventArgs e)
        {
            var element = sender as FrameworkElement;
            if (element == null)
            {
                return;
            }
            // Loaded detaches itself so it runs once per unload, then restores the visibility and
            // unload handlers.
            element.Loaded -= HandleLoaded;
            UnsubscribeEvents(element);
            SubscribeEvents(element);
        }

        static private void HandleVisible(object sender, DependencyPropertyChangedEventArgs e)
        {
            var element = sender as FrameworkElement;
            if (element == null)
            {
                return;
            }

            // Help is only shown while an application with a main window exists; otherwise the
            // change is ignored.
            if (Application.Current == null)
            {
                return;
            }

            if (Application.Current.MainWindow == null)
            {
                return;
            }
            
            // A UserControl whose own Visibility is not Visible is skipped, whatever the new
            // IsVisible value is.
            if(sender is UserControl && ((UserControl)sender).Visibility != Visibility.Visible)
            {
                return;
            }
           
            // e.NewValue is the element's new IsVisible value; DisplayHelpMessage acts only when
            // it is true.
            DisplayHelpMessage(element, (bool)e.NewValue);

        }
        #endregion Event Handlers
       

        #region Member Functions
        /// <summary>
        /// Chooses which help source to send, by precedence: the external address, then the inline
        /// help text when no help file is set, then the help file.
        /// </summary>
        static private void DisplayHelpMessage(FrameworkElement element, bool bIsVisible)
        {
           if(!bIsVisible)
           {
               return;
           }

           // Help only goes to the application's MainWindow type; an element hosted in any other
           // window shows nothing.
           Window oWindow = Window.GetWindow(element);

           if (oWindow is GUI.MainWindow)
           {
               MainWindow oMainWindow = oWindow as MainWindow;
               if (oMainWindow == null)
               {
                   return;
               }

               if (GetExternalHtmlAdress(element) != String.Empty)
               {
                   // An external address is sent alone, with only the last flag set and the raw
                   // and absolute properties ignored.
                   oMainWindow.UpdateHelp(GetExternalHtmlAdress(element), false, false,false,true);
               }
               else if (GetHelpTextFile(element) == String.Empty)
               {
                   // With no file, the HelpText string is sent with the raw and absolute flags as
                   // set; the third argument stays false.
                   oMainWindow.UpdateHelp(GetHelpText(element), GetIsHtmlRawData(element), false, GetIsHtmlAdressAbsolute(element), false);
               }
               else
               {
                   // A file name is sent with the third argument true, which is the only thing
                   // that sets it apart from the inline text case.
                   oMainWindow.UpdateHelp(GetHelpTextFile(element), GetIsHtmlRawData(element), true, GetIsHtmlAdressAbsolute(element), false);
               }

           }
        }


        #endregion

    }
}
