namespace pririvo.Resources {
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "2.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class Information {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Information() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("pririvo.Resources.Information", typeof(Information).Assembly);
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
        
        public static string ACSDefaultMigConfigAdded {
            get {
                return ResourceManager.GetString("ACSDefaultMigConfigAdded", resourceCulture);
            }
        }
        
        public static string ACSDefaultMigConfigStart {
            get {
                return ResourceManager.GetString("ACSDefaultMigConfigStart", resourceCulture);
            }
        }
        
        public static string ACSDefaultMigConfigStop {
            get {
                return ResourceManager.GetString("ACSDefaultMigConfigStop", resourceCulture);
            }
        }
        
        public static string ACSGenerateCondition {
            get {
                return ResourceManager.GetString("ACSGenerateCondition", resourceCulture);
            }
        }
        
        public static string ACSLoadStart {
            get {
                return ResourceManager.GetString("ACSLoadStart", resourceCulture);
            }
        }
        
        public static string ACSLoadSuccess {
            get {
                return ResourceManager.GetString("ACSLoadSuccess", resourceCulture);
            }
        }
        
        public static string ACSNoSrcVerFound {
            get {
                return ResourceManager.GetString("ACSNoSrcVerFound", resourceCulture);
            }
        }
        
        public static string ACSPathResolvingFailed {
            get {
                return ResourceManager.GetString("ACSPathResolvingFailed", resourceCulture);
            }
        }
        
        public static string ACSSaveStart {
            get {
                return ResourceManager.GetString("ACSSaveStart", resourceCulture);
            }
        }
        
        public static string ACSSaveStartEx {
            get {
                return ResourceManager.GetString("ACSSaveStartEx", resourceCulture);
            }
        }
        
        public static string ACSSaveSuccess {
            get {
                return ResourceManager.GetString("ACSSaveSuccess", resourceCulture);
            }
        }
        
        public static string ACSSaveSuccessEx {
            get {
                return ResourceManager.GetString("ACSSaveSuccessEx", resourceCulture);
            }
        }
        
        public static string ACSVerNameNotFound {
            get {
                return ResourceManager.GetString("ACSVerNameNotFound", resourceCulture);
            }
        }
        
        public static string CmdLineStart {
            get {
                return ResourceManager.GetString("CmdLineStart", resourceCulture);
            }
        }
        
        public static string CmdLineStop {
            get {
                return ResourceManager.GetString("CmdLineStop", resourceCulture);
            }
        }
        
        public static string CommandLineHelpHint {
            get {
                return ResourceManager.GetString("CommandLineHelpHint", resourceCulture);
            }
        }
        
        public static string ConsoleExamples {
            get {
                return ResourceManager.GetString("ConsoleExamples", resourceCulture);
            }
        }
        
        public static string ConsoleHelp {
            get {
                return ResourceManager.GetString("ConsoleHelp", resourceCulture);
            }
        }
        
        public static string CopyDirStart {
            get {
                return ResourceManager.GetString("CopyDirStart", resourceCulture);
            }
        }
        
        public static string CopyDirStop {
            get {
                return ResourceManager.GetString("CopyDirStop", resourceCulture);
            }
        }
        
        public static string CopyFileStart {
            get {
                return ResourceManager.GetString("CopyFileStart", resourceCulture);
            }
        }
        
        public static string CopyKeyContainsSWClasses {
            get {
                return ResourceManager.GetString("CopyKeyContainsSWClasses", resourceCulture);
            }
        }
        
        public static string CopyKeyStart {
            get {
                return ResourceManager.GetString("CopyKeyStart", resourceCulture);
            }
        }
        
        public static string CopyKeyStop {
            get {
                return ResourceManager.GetString("CopyKeyStop", resourceCulture);
            }
        }
        
        public static string CopyValueStart {
            get {
                return ResourceManager.GetString("CopyValueStart", resourceCulture);
            }
        }
        
        public static string CountFSProfilesFoundProfile {
            get {
                return ResourceManager.GetString("CountFSProfilesFoundProfile", resourceCulture);
            }
        }
        
        public static string DelayedMigration {
            get {
                return ResourceManager.GetString("DelayedMigration", resourceCulture);
            }
        }
        
        public static string LoadACSFromDirStart {
            get {
                return ResourceManager.GetString("LoadACSFromDirStart", resourceCulture);
            }
        }
        
        public static string LoadACSFromDirStop {
            get {
                return ResourceManager.GetString("LoadACSFromDirStop", resourceCulture);
            }
        }
        
        public static string MigEndHeader {
            get {
                return ResourceManager.GetString("MigEndHeader", resourceCulture);
            }
        }
        
        public static string MigItemAdded {
            get {
                return ResourceManager.GetString("MigItemAdded", resourceCulture);
            }
        }
        
        public static string MigItemCreationStart {
            get {
                return ResourceManager.GetString("MigItemCreationStart", resourceCulture);
            }
        }
        
        public static string MigItemCreationStop {
            get {
                return ResourceManager.GetString("MigItemCreationStop", resourceCulture);
            }
        }
        
        public static string MigParameterSummary {
            get {
                return ResourceManager.GetString("MigParameterSummary", resourceCulture);
            }
        }
        
        public static string MigParameterSummaryACSMigConfig {
            get {
                return ResourceManager.GetString("MigParameterSummaryACSMigConfig", resourceCulture);
            }
        }
        
        public static string MigParameterSummaryConflictHandling {
            get {
                return ResourceManager.GetString("MigParameterSummaryConflictHandling", resourceCulture);
            }
        }
        
        public static string MigParameterSummaryDefaultProfile {
            get {
                return ResourceManager.GetString("MigParameterSummaryDefaultProfile", resourceCulture);
            }
        }
        
        public static string MigParameterSummaryEnd {
            get {
                return ResourceManager.GetString("MigParameterSummaryEnd", resourceCulture);
            }
        }
        
        public static string MigParameterSummaryMigItem {
            get {
                return ResourceManager.GetString("MigParameterSummaryMigItem", resourceCulture);
            }
        }
        
        public static string MigParameterSummarySamePath {
            get {
                return ResourceManager.GetString("MigParameterSummarySamePath", resourceCulture);
            }
        }
        
        public static string MigParameterSummarySourceItem {
            get {
                return ResourceManager.GetString("MigParameterSummarySourceItem", resourceCulture);
            }
        }
        
        public static string MigParameterSummarySourceProfile {
            get {
                return ResourceManager.GetString("MigParameterSummarySourceProfile", resourceCulture);
            }
        }
        
        public static string MigParameterSummaryTargetArchitecture {
            get {
                return ResourceManager.GetString("MigParameterSummaryTargetArchitecture", resourceCulture);
            }
        }
        
        public static string MigParameterSummaryTargetCPM {
            get {
                return ResourceManager.GetString("MigParameterSummaryTargetCPM", resourceCulture);
            }
        }
        
        public static string MigParameterSummaryTargetPath {
            get {
                return ResourceManager.GetString("MigParameterSummaryTargetPath", resourceCulture);
            }
        }
        
        public static string MigParameterSummaryTargetProgramFiles {
            get {
                return ResourceManager.GetString("MigParameterSummaryTargetProgramFiles", resourceCulture);
            }
        }
        
        public static string MigParameterSummaryTargetUsers {
            get {
                return ResourceManager.GetString("MigParameterSummaryTargetUsers", resourceCulture);
            }
        }
        
        public static string MigParameterSummaryTargetWindows {
            get {
                return ResourceManager.GetString("MigParameterSummaryTargetWindows", resourceCulture);
            }
        }
        
        public static string MigParameterSummaryUpdateUser {
            get {
                return ResourceManager.GetString("MigParameterSummaryUpdateUser", resourceCulture);
            }
        }
        
        public static string MigrationCancelledByUser {
            get {
                return ResourceManager.GetString("MigrationCancelledByUser", resourceCulture);
            }
        }
        
        public static string MigrationCurrentACSStart {
            get {
                return ResourceManager.GetString("MigrationCurrentACSStart", resourceCulture);
            }
        }
        
        public static string MigrationCurrentACSStop {
            get {
                return ResourceManager.GetString("MigrationCurrentACSStop", resourceCulture);
            }
        }
        
        public static string MigrationCurrentACSVerStart {
            get {
                return ResourceManager.GetString("MigrationCurrentACSVerStart", resourceCulture);
            }
        }
        
        public static string MigrationCurrentACSVerStop {
            get {
                return ResourceManager.GetString("MigrationCurrentACSVerStop", resourceCulture);
            }
        }
        
        public static string MigrationCurrentObjectStart {
            get {
                return ResourceManager.GetString("MigrationCurrentObjectStart", resourceCulture);
            }
        }
        
        public static string MigrationCurrentObjectStop {
            get {
                return ResourceManager.GetString("MigrationCurrentObjectStop", resourceCulture);
            }
        }
        
        public static string MigrationScript {
            get {
                return ResourceManager.GetString("MigrationScript", resourceCulture);
            }
        }
        
        public static string MigrationSrcObjectNotFound {
            get {
                return ResourceManager.GetString("MigrationSrcObjectNotFound", resourceCulture);
            }
        }
        
        public static string MigrationStart {
            get {
                return ResourceManager.GetString("MigrationStart", resourceCulture);
            }
        }
        
        public static string MigrationStop {
            get {
                return ResourceManager.GetString("MigrationStop", resourceCulture);
            }
        }
        
        public static string MigSingleItemStart {
            get {
                return ResourceManager.GetString("MigSingleItemStart", resourceCulture);
            }
        }
        
        public static string MigSingleItemStop {
            get {
                return ResourceManager.GetString("MigSingleItemStop", resourceCulture);
            }
        }
        
        public static string MigStartHeader {
            get {
                return ResourceManager.GetString("MigStartHeader", resourceCulture);
            }
        }
        
        public static string MultiplicatorLisensingInfo {
            get {
                return ResourceManager.GetString("MultiplicatorLisensingInfo", resourceCulture);
            }
        }
        
        public static string NetAuth {
            get {
                return ResourceManager.GetString("NetAuth", resourceCulture);
            }
        }
        
        public static string NetAuthResponse {
            get {
                return ResourceManager.GetString("NetAuthResponse", resourceCulture);
            }
        }
        
        public static string NetAuthSuccess {
            get {
                return ResourceManager.GetString("NetAuthSuccess", resourceCulture);
            }
        }
        
        public static string NetCheckSerials {
            get {
                return ResourceManager.GetString("NetCheckSerials", resourceCulture);
            }
        }
        
        public static string NetCheckSerialsResponse {
            get {
                return ResourceManager.GetString("NetCheckSerialsResponse", resourceCulture);
            }
        }
        
        public static string NetGetACSFiles {
            get {
                return ResourceManager.GetString("NetGetACSFiles", resourceCulture);
            }
        }
        
        public static string NetGetACSList {
            get {
                return ResourceManager.GetString("NetGetACSList", resourceCulture);
            }
        }
        
        public static string NetGotACSFile {
            get {
                return ResourceManager.GetString("NetGotACSFile", resourceCulture);
            }
        }
        
        public static string NetGotACSList {
            get {
                return ResourceManager.GetString("NetGotACSList", resourceCulture);
            }
        }
        
        public static string NetRegisterUser {
            get {
                return ResourceManager.GetString("NetRegisterUser", resourceCulture);
            }
        }
        
        public static string NetRegisterUserResponse {
            get {
                return ResourceManager.GetString("NetRegisterUserResponse", resourceCulture);
            }
        }
        
        public static string NetUserStatus {
            get {
                return ResourceManager.GetString("NetUserStatus", resourceCulture);
            }
        }
        
        public static string NetUserStatusResponse {
            get {
                return ResourceManager.GetString("NetUserStatusResponse", resourceCulture);
            }
        }
        
        public static string OUProfileExtractionStart {
            get {
                return ResourceManager.GetString("OUProfileExtractionStart", resourceCulture);
            }
        }
        
        public static string OUProfileExtractionStop {
            get {
                return ResourceManager.GetString("OUProfileExtractionStop", resourceCulture);
            }
        }
        
        public static string OUProfilePathFound {
            get {
                return ResourceManager.GetString("OUProfilePathFound", resourceCulture);
            }
        }
        
        public static string OURDSProfilePathFound {
            get {
                return ResourceManager.GetString("OURDSProfilePathFound", resourceCulture);
            }
        }
        
        public static string OURDSProfilePathNetBios {
            get {
                return ResourceManager.GetString("OURDSProfilePathNetBios", resourceCulture);
            }
        }
        
        public static string OURDSProfilePathNetBiosNotFound {
            get {
                return ResourceManager.GetString("OURDSProfilePathNetBiosNotFound", resourceCulture);
            }
        }
        
        public static string OURDSProfilePathNotFound {
            get {
                return ResourceManager.GetString("OURDSProfilePathNotFound", resourceCulture);
            }
        }
        
        public static string ProfileAlreadyMigrated {
            get {
                return ResourceManager.GetString("ProfileAlreadyMigrated", resourceCulture);
            }
        }
        
        public static string ProjectFileLoadStart {
            get {
                return ResourceManager.GetString("ProjectFileLoadStart", resourceCulture);
            }
        }
        
        public static string ProjectFileLoadSuccess {
            get {
                return ResourceManager.GetString("ProjectFileLoadSuccess", resourceCulture);
            }
        }
        
        public static string ProjectFileSaveStart {
            get {
                return ResourceManager.GetString("ProjectFileSaveStart", resourceCulture);
            }
        }
        
        public static string ProjectFileSaveSuccess {
            get {
                return ResourceManager.GetString("ProjectFileSaveSuccess", resourceCulture);
            }
        }
        
        public static string StartUp {
            get {
                return ResourceManager.GetString("StartUp", resourceCulture);
            }
        }
        
        public static string SummaryEntry {
            get {
                return ResourceManager.GetString("SummaryEntry", resourceCulture);
            }
        }
        
        public static string SummaryFailedCount {
            get {
                return ResourceManager.GetString("SummaryFailedCount", resourceCulture);
            }
        }
        
        public static string SummaryFailedHeader {
            get {
                return ResourceManager.GetString("SummaryFailedHeader", resourceCulture);
            }
        }
        
        public static string SummaryHeader {
            get {
                return ResourceManager.GetString("SummaryHeader", resourceCulture);
            }
        }
        
        public static string SummarySplitter {
            get {
                return ResourceManager.GetString("SummarySplitter", resourceCulture);
            }
        }
        
        public static string SummarySucceededCount {
            get {
                return ResourceManager.GetString("SummarySucceededCount", resourceCulture);
            }
        }
        
        public static string SummarySuccessHeader {
            get {
                return ResourceManager.GetString("SummarySuccessHeader", resourceCulture);
            }
        }
        
        public static string SummaryWarningsCount {
            get {
                return ResourceManager.GetString("SummaryWarningsCount", resourceCulture);
            }
        }
        
        public static string SummaryWarningsHeader {
            get {
                return ResourceManager.GetString("SummaryWarningsHeader", resourceCulture);
            }
        }
        
        public static string UnderlicensedMigrationCountdownEnd {
            get {
                return ResourceManager.GetString("UnderlicensedMigrationCountdownEnd", resourceCulture);
            }
        }
        
        public static string UnderlicensedMigrationCountdownStart {
            get {
                return ResourceManager.GetString("UnderlicensedMigrationCountdownStart", resourceCulture);
            }
        }
    }
}
