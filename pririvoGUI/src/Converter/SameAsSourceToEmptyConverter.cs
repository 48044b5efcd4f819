/*
 * Shows a target bitness value as text and turns the "same as source" resource string into an
 * empty string, so that choice displays blank. A null value gives UnsetValue, and converting back
 * is not supported.
 */
using System;
using System.Windows.Data;
using System.Globalization;
using pririvo.GUI.Resources;
using System.Windows;

namespace pririvo.GUI.Converter
{
    class SameAsSourceToEmptyConverter : IValueConverter
    {
        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
            {
                return DependencyProperty.UnsetValue;
            }

            string sBitness = value.ToString( );

            // This is exact, case-sensitive string equality against the resource text; any other
            // value passes through unchanged.
            if (sBitness == GUIResource.TargetBitnessSameAsSource)
            {
                return String.Empty;
            }
            return sBitness;
        } // Convert

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        #endregion
    } // class SameAsSourceToEmptyConverter

} // namespace pririvo.GUI.Converter
