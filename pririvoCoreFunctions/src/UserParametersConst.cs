using System;
using System.IO;
using System.Windows.Forms;
using System.Xml.Serialization;

namespace pririvo.CoreFunctions
{
    /// <summary>
    /// Der Schlüssel gibt jeweils die Namen der Prefixe im Benutzerparameterfeld
    /// in den Active Directory vor.
    /// Mit der korrekten Angabe dieser Prefixe kann man dann in dem binären Feld
    /// die gewünschten Inhalte ersetzen.
    /// here we set all the parameters from the terminalservices module
    /// The parameters that are common in Environment
    /// TSHomeDirectory
    /// CtxWFHomeDir 
    /// TSHomeDrive
    /// CtxWFHomeDirDrive 	
    /// TerminalServicesProfilePath 
    /// CtxWFProfilePath
    /// MaxConnectionTime 
    /// CtxMaxConnectionTime 
    /// MaxDisconnectionTime 
    /// CtxMaxDisconnectionTime 
    /// MaxIdleTime 
    /// CtxMaxIdleTime 
    /// SetInitialProgram 
    /// CtxInitialProgram
    /// SetInitialWorkDirectory 
    /// CtxWorkDirectory 
    /// </summary>
    public sealed class UserParametersConst
    {
        ///<summary>Path to the TS HomeDirectory</summary> 
        public const string TerminalServicesHomeDirectory = "CtxWFHomeDir";
        ///<summary>Path of the TS HomeDrive</summary> 
        public const string TerminalServicesHomeDrive = "CtxWFHomeDirDrive";
        /// <summary>
        /// Names below are the prefixes as stored in the binary userParameters field, not the
        /// friendly property names; UPGetValue matches keys by these exact strings, so renaming a
        /// value changes what is found.
        /// </summary>
        public const string TerminalServicesProfilePath = "CtxWFProfilePath";
        public const string MaxConnectionTime = "CtxMaxConnectionTime";
        public const string MaxDisconnectionTime = "CtxMaxDisconnectionTime";
        public const string MaxIdleTime = "CtxMaxIdleTime";
        public const string TerminalServicesInitialProgram = "CtxInitialProgram";
        public const string TerminalServicesWorkDirectory = "CtxWorkDirectory";
        /// <summary>
        /// The entries from here on have no matching UserParametersKeys case in UPGetValue, so they
        /// are currently only names for the prefixes in the field.
        /// </summary>
        public const string ConfigPresent = "CtxCfgPresent";
        public const string ConfigFlags = "CtxCfgFlags1";
        public const string CallbackSettings = "CtxCallback";
        public const string ShadowingSettings = "CtxShadow";
        public const string KeyboardLayout = "CtxKeyboardLayout";
        public const string MinAllowedEncryptionLevel = "CtxMinEncryptionLevel";
        public const string NetWareLogonServer = "CtxNWLogonServer";
        public const string CallbackPhoneNumber = "CtxCallbackNumber";

        /// <summary>
        /// Initialisiert eine Instanz der Unterklasse.
        /// </summary>
        private UserParametersConst()
        {
        }
    }
}
