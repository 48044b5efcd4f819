/*
 * Multi-binding converter that takes a boolean and a FrameworkElement, writes the boolean into
 * that element's IsEnabled and passes the boolean on as the bound value.
 */
using System;
using System.Windows;
using System.Windows.Data;

namespace pririvo.GUI.Converter
{
    public class VisibleToEnabledConverter : IMultiValueConverter
    {
        public Object Convert(Object[] values, Type targetType, Object parameter, System.Globalization.CultureInfo culture)
        {
            if (values == null)
            {
                return DependencyProperty.UnsetValue;
            }
            // Any other count, a null entry, an unparsable first value or a second value that is
            // not a FrameworkElement yields UnsetValue and leaves IsEnabled untouched.
            if (values.Length != 2)
            {
                return DependencyProperty.UnsetValue;
            }
            foreach (Object value in values)
            {
                if (value == null)
                {
                    return DependencyProperty.UnsetValue;
                }
            }
            bool bNewVal;
            // Parsing the text form accepts both a bool and strings such as "True" or "false".
            if (!bool.TryParse(values[0].ToString(), out bNewVal))
            {
                return DependencyProperty.UnsetValue;
            }

            var oElement = values[1] as FrameworkElement;
            if (oElement == null)
            {
                return DependencyProperty.UnsetValue;
            }

            oElement.IsEnabled = bNewVal;
            return bNewVal;

        }

        public Object[] ConvertBack(Object value, Type[] targetTypes, Object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
