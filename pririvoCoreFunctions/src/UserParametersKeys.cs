/*
 * Names a fixed set of user parameter keys, numbered 0 to 16, covering Terminal Services paths,
 * session time limits, configuration flags and callback settings.
 */
namespace pririvo.CoreFunctions
{
    public enum UserParametersKeys
    {
        /// <summary>
        /// Zero is the default for an uninitialized enum field, so an unset key reads as Unknown.
        /// </summary>
        Unknown                                 = 0,
        /// <summary>
        /// Every member has an explicit value, so reordering members leaves their numbers
        /// unchanged.
        /// </summary>
        TerminalServicesHomeDirectory           = 1,
        TerminalServicesHomeDrive               = 2,
        TerminalServicesProfilePath             = 3,
        MaxConnectionTime                       = 4,
        MaxDisconnectionTime                    = 5,
        MaxIdleTime                             = 6,
        TerminalServicesInitialProgram          = 7,
        TerminalServicesWorkDirectory           = 8,
        ConfigPresent                           = 9,
        ConfigFlags                             = 10,
        CallbackSettings                        = 11,
        ShadowingSettings                       = 12,
        KeyboardLayout                          = 13,
        MinAllowedEncryptionLevel               = 14,
        NetWareLogonServer                      = 15,
        CallbackPhoneNumber                     = 16
    }
}
