using System;
using System.Windows.Data;
using pririvo.Licensing;


namespace pririvo.GUI.Converter
{
    /// <summary>
    /// Reduces a combined licence status to the single value the view shows.
    /// </summary>
    public class LicenseStatusConverter : IValueConverter
    {
        public Object Convert(
            Object value, Type targetType, Object parameter, System.Globalization.CultureInfo culture)
        {
            // Null input or a value that cannot be cast to LicenseStatus shows as UNINITIALIZED
            // instead of failing the binding.
            if (value == null)
            {
                return LicenseStatus.UNINITIALIZED;
            }
            LicenseStatus status;

            try
            {
                status = (LicenseStatus)value;
            }
            catch (Exception e)
            {
                return LicenseStatus.UNINITIALIZED;
            }

            // The order of these tests sets precedence. EXPIRED wins over every SMP flag, then
            // SMP140, SMP130 and SMP120 follow. A status without any of these flags shows as
            // ValidUpgradeRequired.
            if ((status & LicenseStatus.EXPIRED) == LicenseStatus.EXPIRED)
            {
                return LicenseStatus.EXPIRED;
            }
            else if ((status & LicenseStatus.SMP140) == LicenseStatus.SMP140)
            {
                return LicenseStatus.SMP140;
            }
            else if ((status & LicenseStatus.SMP130) == LicenseStatus.SMP130)
            {
                return LicenseStatus.SMP130;
            }
            else if ((status & LicenseStatus.SMP120) == LicenseStatus.SMP120)
            {
                return LicenseStatus.SMP120;
            }
            else
            {
                return LicenseStatus.ValidUpgradeRequired;
            }
        }

        public Object ConvertBack(
            Object value, Type targetType, Object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
