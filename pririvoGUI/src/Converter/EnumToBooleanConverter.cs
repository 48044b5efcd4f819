/*
 * Converts between an enum value and a bool for WPF bindings, with the converter parameter naming
 * one enum member: Convert yields true only when the bound value equals that member, and
 * ConvertBack returns that member whatever value it is given.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows;

namespace pririvo.GUI.Converter
{
    [ValueConversion(typeof(Enums.UpdateSetting), typeof(bool))]
    class EnumToBooleanConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            string parameterString = parameter as string;
            if (parameterString == null)
                return DependencyProperty.UnsetValue;

            // A value with no named member, such as an out-of-range cast integer, gives UnsetValue
            // instead of false.
            if (Enum.IsDefined(value.GetType(), value) == false)
                return DependencyProperty.UnsetValue;

            // Parse throws ArgumentException if the parameter names no member of the value's enum
            // type.
            object parameterValue = Enum.Parse(value.GetType(), parameterString);

            return parameterValue.Equals(value);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            string parameterString = parameter as string;
            if (parameterString == null)
                return DependencyProperty.UnsetValue;

            return Enum.Parse(targetType, parameterString);
        }
    }
}
