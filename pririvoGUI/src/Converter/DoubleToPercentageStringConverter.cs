/*
 * Turns a fractional Double into a whole-number percentage string for one-way WPF bindings; null
 * shows as an empty string.
 */
using System;
using System.Windows.Data;

namespace pririvo.GUI.Converter
{
    [ValueConversion(typeof(Double), typeof(String))]
    class DoubleToPercentageStringConverter : IValueConverter
    {
        #region IValueConverter Members

        public Object Convert(Object value,
                              Type targetType,
                              Object parameter,
                              System.Globalization.CultureInfo culture)
        {
            if (value == null)
            {
                return String.Empty;
            }
            var fTmp = (Double)value;
            // Multiplying by 100 and casting to int truncates, so 0.257 gives 25 and 0.999 gives
            // 99, never rounding up.
            var iPercentage = (int)(fTmp * 100);

            return String.Format("{0}%", iPercentage);

        }

        public Object ConvertBack(Object value,
                                  Type targetType,
                                  Object parameter,
                                  System.Globalization.CultureInfo culture)
        {
            // Only Convert is supported, so bindings must be one-way.
            throw new NotImplementedException();
        }

        #endregion
    }
}
