namespace pririvo.Resources {
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "2.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class Warnings {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Warnings() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("pririvo.Resources.Warnings", typeof(Warnings).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        public static string ACSResetVerDefIndices {
            get {
                return ResourceManager.GetString("ACSResetVerDefIndices", resourceCulture);
            }
        }
        
        public static string CommandLineParameterIgnoreDuplicate {
            get {
                return ResourceManager.GetString("CommandLineParameterIgnoreDuplicate", resourceCulture);
            }
        }
        
        public static string DeterminingWinPathFailed {
            get {
                return ResourceManager.GetString("DeterminingWinPathFailed", resourceCulture);
            }
        }
        
        public static string DuplicateACSFileFound {
            get {
                return ResourceManager.GetString("DuplicateACSFileFound", resourceCulture);
            }
        }
        
        public static string EvaluationRemovingProfile {
            get {
                return ResourceManager.GetString("EvaluationRemovingProfile", resourceCulture);
            }
        }
        
        public static string EvaluationToManyProfiles {
            get {
                return ResourceManager.GetString("EvaluationToManyProfiles", resourceCulture);
            }
        }
        
        public static string HelpNoLocalFile {
            get {
                return ResourceManager.GetString("HelpNoLocalFile", resourceCulture);
            }
        }
        
        public static string HelpNoNetwork {
            get {
                return ResourceManager.GetString("HelpNoNetwork", resourceCulture);
            }
        }
        
        public static string HelpNoRessource {
            get {
                return ResourceManager.GetString("HelpNoRessource", resourceCulture);
            }
        }
        
        public static string MandatatoryProfileNotAllowed {
            get {
                return ResourceManager.GetString("MandatatoryProfileNotAllowed", resourceCulture);
            }
        }
        
        public static string MigrationScriptADAttributeNotFound {
            get {
                return ResourceManager.GetString("MigrationScriptADAttributeNotFound", resourceCulture);
            }
        }
        
        public static string MigrationScriptInvalidUseOfWKFVariables {
            get {
                return ResourceManager.GetString("MigrationScriptInvalidUseOfWKFVariables", resourceCulture);
            }
        }
        
        public static string MigrationScriptParsingError {
            get {
                return ResourceManager.GetString("MigrationScriptParsingError", resourceCulture);
            }
        }
        
        public static string MigSrcProfileMissing {
            get {
                return ResourceManager.GetString("MigSrcProfileMissing", resourceCulture);
            }
        }
        
        public static string MigTrgtProfileExists {
            get {
                return ResourceManager.GetString("MigTrgtProfileExists", resourceCulture);
            }
        }
        
        public static string NetACSDownloadInvalid {
            get {
                return ResourceManager.GetString("NetACSDownloadInvalid", resourceCulture);
            }
        }
        
        public static string NetCheckSerialsAccountExpired {
            get {
                return ResourceManager.GetString("NetCheckSerialsAccountExpired", resourceCulture);
            }
        }
        
        public static string NetCheckSerialsBanned {
            get {
                return ResourceManager.GetString("NetCheckSerialsBanned", resourceCulture);
            }
        }
        
        public static string NetCheckSerialsDeactivated {
            get {
                return ResourceManager.GetString("NetCheckSerialsDeactivated", resourceCulture);
            }
        }
        
        public static string NetCheckSerialsEvalValid {
            get {
                return ResourceManager.GetString("NetCheckSerialsEvalValid", resourceCulture);
            }
        }
        
        public static string NetCheckSerialsEvalValidUser {
            get {
                return ResourceManager.GetString("NetCheckSerialsEvalValidUser", resourceCulture);
            }
        }
        
        public static string NetCheckSerialsExpired {
            get {
                return ResourceManager.GetString("NetCheckSerialsExpired", resourceCulture);
            }
        }
        
        public static string NetCheckSerialsNoLicense {
            get {
                return ResourceManager.GetString("NetCheckSerialsNoLicense", resourceCulture);
            }
        }
        
        public static string NetCheckSerialsNoSerial {
            get {
                return ResourceManager.GetString("NetCheckSerialsNoSerial", resourceCulture);
            }
        }
        
        public static string NetCheckSerialsUnknown {
            get {
                return ResourceManager.GetString("NetCheckSerialsUnknown", resourceCulture);
            }
        }
        
        public static string NetCheckSerialsValid {
            get {
                return ResourceManager.GetString("NetCheckSerialsValid", resourceCulture);
            }
        }
        
        public static string NoACSMigrationConfigs {
            get {
                return ResourceManager.GetString("NoACSMigrationConfigs", resourceCulture);
            }
        }
        
        public static string NoMigrationItems {
            get {
                return ResourceManager.GetString("NoMigrationItems", resourceCulture);
            }
        }
        
        public static string NotSupportedLanguage {
            get {
                return ResourceManager.GetString("NotSupportedLanguage", resourceCulture);
            }
        }
        
        public static string RenamedACSFile {
            get {
                return ResourceManager.GetString("RenamedACSFile", resourceCulture);
            }
        }
        
        public static string SetDefaultVirtualizationPath {
            get {
                return ResourceManager.GetString("SetDefaultVirtualizationPath", resourceCulture);
            }
        }
        
        public static string SetVariabilizationImpossible {
            get {
                return ResourceManager.GetString("SetVariabilizationImpossible", resourceCulture);
            }
        }
        
        public static string SourceItemAlreadyExists {
            get {
                return ResourceManager.GetString("SourceItemAlreadyExists", resourceCulture);
            }
        }
        
        public static string UpdateProfilePathFailed {
            get {
                return ResourceManager.GetString("UpdateProfilePathFailed", resourceCulture);
            }
        }
        
        public static string UpdateRDSProfilePathFailed {
            get {
                return ResourceManager.GetString("UpdateRDSProfilePathFailed", resourceCulture);
            }
        }
        
        public static string UserProfileContainsObsoleteSID {
            get {
                return ResourceManager.GetString("UserProfileContainsObsoleteSID", resourceCulture);
            }
        }
    }
}
