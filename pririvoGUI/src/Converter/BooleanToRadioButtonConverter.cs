/*
 * Binds a bool to a pair of radio buttons. Each button's ConverterParameter holds "True" or
 * "False", and the button is checked when the bound value equals that parameter. ConvertBack uses
 * the same equality test.
 */
using System;
using System.Windows.Data;
using System.Globalization;

namespace pririvo.GUI.Converter
{
    class BooleanToRadioButtonConverter : IValueConverter
    {
        #region IValueConverter Members
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            bool boolParameter = bool.Parse(parameter.ToString());
            if (value == null)
            {
                return false;
            }
            else
            {
                // XOR is false only when both sides match, so the negation means equality: value
                // false with parameter "False" gives true.
                return !((bool)value ^ boolParameter);
            }
        }
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            bool boolParameter = bool.Parse(parameter.ToString());
            return !((bool)value ^ boolParameter);
        }
        #endregion
    } // class BooleanToRadioButtonConverter

} // namespace pririvo.GUI.Converter
