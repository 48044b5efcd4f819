/*
 * Maps a bound value to display text for one-way bindings. A null value returns UnsetValue, so the
 * binding falls back to its FallbackValue or the property default.
 */
using System;
using System.Windows;
using System.Windows.Data;

namespace pririvo.GUI.Converter
{
    public class DefaultValueConverter : IValueConverter
    {
        #region IValueConverter Members

        public Object Convert(Object value, Type targetType, Object parameter, System.Globalization.CultureInfo culture)
        {
            if (value == null)
            {
                return DependencyProperty.UnsetValue;
            }
            String text = value.ToString();
            // An empty string (or a value whose ToString is empty) shows the literal "(default)".
            if (text == String.Empty)
            {
                return "(default)";
            }
            return text;
        }

        public Object ConvertBack(Object value, Type targetType, Object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        #endregion
    }
}
