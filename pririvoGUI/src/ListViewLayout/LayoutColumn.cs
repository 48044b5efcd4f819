/*
 * Serves as the base for column layout types and gives them two static helpers. The helpers read a
 * dependency property from a GridViewColumn and count it only when it holds a plain value set
 * locally on that column, as a bool or as a nullable width.
 */
using System;
using System.Windows;
using System.Windows.Controls;

using pririvo.Logging;

namespace pririvo.GUI.ListViewLayout
{
    public abstract class LayoutColumn
    {
        #region Methods

        protected static bool HasPropertyValue(GridViewColumn column, DependencyProperty dp)
        {
            if (column == null)
            {
                throw new ArgumentNullException("column");
            }
            // ReadLocalValue returns DependencyProperty.UnsetValue when nothing is set locally and
            // an expression object when a binding is set; neither type equals dp.PropertyType, so
            // both give false.
            object value = column.ReadLocalValue(dp);

            // Check if the dependency property was actually set
            if (value != null && value.GetType() == dp.PropertyType)
            {
                return true;
            }
            return false;
        }


        protected static double? GetColumnWidth(GridViewColumn column, DependencyProperty dp)
        {
            if (column == null)
            {
                throw new ArgumentNullException("column");
            }
            object value = column.ReadLocalValue(dp);

            // Check if the dependency property was actually set
            if (value != null && value.GetType() == dp.PropertyType)
            {
                // The cast expects dp to be typed double; a property that is unset or bound
                // returns null instead.
                return (double)value;
            }
            return null;
        }
        #endregion
    }
}
