namespace pririvo.Licensing {
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "2.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class LicensingResources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal LicensingResources() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("pririvo.Licensing.LicensingResources", typeof(LicensingResources).Assembly);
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
        
        public static string ASPText {
            get {
                return ResourceManager.GetString("ASPText", resourceCulture);
            }
        }
        
        public static string EvaluationText {
            get {
                return ResourceManager.GetString("EvaluationText", resourceCulture);
            }
        }
        
        public static string ExpiredEvaluationText {
            get {
                return ResourceManager.GetString("ExpiredEvaluationText", resourceCulture);
            }
        }
        
        public static string LicensedText {
            get {
                return ResourceManager.GetString("LicensedText", resourceCulture);
            }
        }
        
        public static string LicenseKeyAlreadyEntered {
            get {
                return ResourceManager.GetString("LicenseKeyAlreadyEntered", resourceCulture);
            }
        }
        
        public static string LicenseKeyTypeMismatch {
            get {
                return ResourceManager.GetString("LicenseKeyTypeMismatch", resourceCulture);
            }
        }
        
        public static string OEMText {
            get {
                return ResourceManager.GetString("OEMText", resourceCulture);
            }
        }
        
        public static string SystemIntegratorText {
            get {
                return ResourceManager.GetString("SystemIntegratorText", resourceCulture);
            }
        }
        
        public static string UnknownLicenseTypeText {
            get {
                return ResourceManager.GetString("UnknownLicenseTypeText", resourceCulture);
            }
        }
        
        public static string UnlimitedNumOfUsers {
            get {
                return ResourceManager.GetString("UnlimitedNumOfUsers", resourceCulture);
            }
        }
        
        public static string Yes {
            get {
                return ResourceManager.GetString("Yes", resourceCulture);
            }
        }
    }
}
