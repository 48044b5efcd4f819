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
            // Null input or a value that cannot be cast to LicenseStatus shows as NoLicenseFound
            // instead of failing the binding.
            if (value == null)
            {
                return LicenseStatus.NoLicenseFound;
            }
            LicenseStatus status;

            try
            {
                status = (LicenseStatus)value;
            }
            catch (Exception e)
            {
                return LicenseStatus.NoLicenseFound;
            }

            // The order of these tests sets precedence. RollExpired wins over every SMP flag, then
            // SMP140, SMP130 and SMP120 follow. A status without any of these flags shows as
            // ValidUpgradeRequired.
            if ((status & LicenseStatus.RollExpired) == LicenseStatus.RollExpired)
            {
                return LicenseStatus.RollExpired;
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
