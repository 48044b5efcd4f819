using System;

namespace pririvo.Licensing
{
    /// <summary>
    /// Status of a license key. The six states are single bits so that a bit test for one never
    /// matches another; REGISTERED may be OR-ed onto any of them.
    /// </summary>
    [Flags]
    public enum LicenseStatus
    {
        UNINITIALIZED = 0,
        VALID = 1,
        DEACTIVATED = 2,
        BANNED = 4,
        EXPIRED = 8,
        UNKNOWN = 16,
        REGISTERED = 32,
        // Upgrade states shown by the GUI's LicenseStatusConverter.
        SMP120 = 64,
        SMP130 = 128,
        SMP140 = 256,
        ValidUpgradeRequired = 512
    }
}
