using System;
using System.Windows.Data;
using System.Windows;
using System.Windows.Controls;
using System.Globalization;

namespace pririvo.GUI.Converter
{
    [ValueConversion(typeof(Visibility), typeof(Visibility))]
    public class InvertVisibilityConverter : IValueConverter
    {
        #region IValueConverter Members

        /// <summary>
        /// Converts a Visibility object into its opponent.
        /// Visible -> Hidden, else -> Visible
        /// </summary>
        /// <param name="value">Visibility object.</param>
        /// <param name="targetType">null.</param>
        /// <param name="parameter">null.</param>
        /// <param name="culture">null</param>
        /// <returns>Opponent of the given visibility enum value.</returns>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
            {
                return DependencyProperty.UnsetValue;
            }
            // Parsing ToString() accepts a Visibility or its name. Enum.Parse also takes numeric
            // strings, so "1" becomes Hidden and yields Visible.
            try
            {
                // Cast Visibility and convert it to its opponent value
                Visibility visible = (Visibility)Enum.Parse(typeof(Visibility), value.ToString());
                return InvertVisibility(visible);
            }
            catch (Exception)
            {
                // A value that cannot be parsed yields null rather than UnsetValue, and the target
                // receives null.
                return null;
            }
        }

        /// <summary>
        /// Converts a Visibility object into its opponent.
        /// Visible -> Hidden, else -> Visible
        /// </summary>
        /// <param name="value">Visibility object.</param>
        /// <param name="targetType">null.</param>
        /// <param name="parameter">null.</param>
        /// <param name="culture">null</param>
        /// <returns>Opponent of the given visibility enum value.</returns>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
            {
                return DependencyProperty.UnsetValue;
            }
            try
            {
                // Cast Visibility and convert it to its opponent value
                Visibility visible = (Visibility)Enum.Parse(typeof(Visibility), value.ToString());
                // Uses the same mapping as Convert, so it is not an exact inverse. Collapsed
                // converts to Visible, and Visible converts back to Hidden, not Collapsed.
                return InvertVisibility(visible);
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Invert visibility.
        /// </summary>
        /// <param name="visible">original visibility</param>
        /// <returns>inverted visibility</returns>
        private Visibility InvertVisibility(Visibility visible)
        {
            // The mapping is not symmetric. Collapsed and Hidden both become Visible.
            switch (visible)
            {
                // If not visible, set it to visible
                case Visibility.Collapsed:
                case Visibility.Hidden:
                    {
                        return Visibility.Visible;
                    }
                // If visible, set it to not visible
                case Visibility.Visible:
                    {
                        // Hidden keeps the element's layout space. Collapsed would release it.
                        return Visibility.Hidden;
                    }
                default:
                    {
                        // Reached only by numeric values outside the defined members, such as "5".
                        return Visibility.Hidden;
                    }
            }
        }
        #endregion
    } // class InvertVisibilityConverter

} // namespace pririvo.GUI.Converter
