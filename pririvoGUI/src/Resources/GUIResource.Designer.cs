namespace pririvo.GUI.Resources {
    /// <summary>
    ///   Eine stark typisierte Ressourcenklasse zum Suchen von lokalisierten Zeichenfolgen usw.
    /// </summary>
    // Diese Klasse wurde von der StronglyTypedResourceBuilder automatisch generiert
    // -Klasse über ein Tool wie ResGen oder Visual Studio automatisch generiert.
    // Um einen Member hinzuzufügen oder zu entfernen, bearbeiten Sie die .ResX-Datei und führen Sie dann ResGen
    // mit der /str-Option erneut aus, oder Sie erstellen Ihr VS-Projekt neu.
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "2.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class GUIResource {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal GUIResource() {
        }
        
        /// <summary>
        ///   Gibt die zwischengespeicherte ResourceManager-Instanz zurück, die von dieser Klasse verwendet wird.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("pririvo.GUI.Resources.GUIResource", typeof(GUIResource).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Überschreibt die CurrentUICulture-Eigenschaft des aktuellen Threads für alle
        ///   Ressourcenzuordnungen, die diese stark typisierte Ressourcenklasse verwenden.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        public static string AboutButtonToolTip {
            get {
                return ResourceManager.GetString("AboutButtonToolTip", resourceCulture);
            }
        }
        
        public static string AboutDialogTitle {
            get {
                return ResourceManager.GetString("AboutDialogTitle", resourceCulture);
            }
        }
        
        public static string AboutMainText {
            get {
                return ResourceManager.GetString("AboutMainText", resourceCulture);
            }
        }
        
        public static string AboutOSInformation {
            get {
                return ResourceManager.GetString("AboutOSInformation", resourceCulture);
            }
        }
        
        public static string AboutOSLanguagePrefix {
            get {
                return ResourceManager.GetString("AboutOSLanguagePrefix", resourceCulture);
            }
        }
        
        public static string AboutOSVersionPrefix {
            get {
                return ResourceManager.GetString("AboutOSVersionPrefix", resourceCulture);
            }
        }
        
        public static string AboutPririvoWebAddress {
            get {
                return ResourceManager.GetString("AboutPririvoWebAddress", resourceCulture);
            }
        }
        
        public static string ACSOnlineUpdateListToolTip {
            get {
                return ResourceManager.GetString("ACSOnlineUpdateListToolTip", resourceCulture);
            }
        }
        
        public static string ACSOnlineUpdateWindowTitle {
            get {
                return ResourceManager.GetString("ACSOnlineUpdateWindowTitle", resourceCulture);
            }
        }
        
        public static string ACSTreeNodeNoACS {
            get {
                return ResourceManager.GetString("ACSTreeNodeNoACS", resourceCulture);
            }
        }
        
        public static string ACSUpdateButtonToolTip {
            get {
                return ResourceManager.GetString("ACSUpdateButtonToolTip", resourceCulture);
            }
        }
        
        public static string ACSUpdateDialogButtonCancel {
            get {
                return ResourceManager.GetString("ACSUpdateDialogButtonCancel", resourceCulture);
            }
        }
        
        public static string ACSUpdateDialogButtonCancelToolTip {
            get {
                return ResourceManager.GetString("ACSUpdateDialogButtonCancelToolTip", resourceCulture);
            }
        }
        
        public static string ACSUpdateDialogButtonOk {
            get {
                return ResourceManager.GetString("ACSUpdateDialogButtonOk", resourceCulture);
            }
        }
        
        public static string ACSUpdateDialogButtonOkToolTip {
            get {
                return ResourceManager.GetString("ACSUpdateDialogButtonOkToolTip", resourceCulture);
            }
        }
        
        public static string ACSUpdateDialogButtonSelectAll {
            get {
                return ResourceManager.GetString("ACSUpdateDialogButtonSelectAll", resourceCulture);
            }
        }
        
        public static string ACSUpdateDialogButtonSelectAllToolTip {
            get {
                return ResourceManager.GetString("ACSUpdateDialogButtonSelectAllToolTip", resourceCulture);
            }
        }
        
        public static string ACSUpdateDialogButtonSelectNone {
            get {
                return ResourceManager.GetString("ACSUpdateDialogButtonSelectNone", resourceCulture);
            }
        }
        
        public static string ACSUpdateDialogButtonSelectNoneToolTip {
            get {
                return ResourceManager.GetString("ACSUpdateDialogButtonSelectNoneToolTip", resourceCulture);
            }
        }
        
        public static string ACSUpdateDialogButtonSignIn {
            get {
                return ResourceManager.GetString("ACSUpdateDialogButtonSignIn", resourceCulture);
            }
        }
        
        public static string ACSUpdateDialogButtonSignInToolTip {
            get {
                return ResourceManager.GetString("ACSUpdateDialogButtonSignInToolTip", resourceCulture);
            }
        }
        
        public static string ACSUpdateDialogInProgress {
            get {
                return ResourceManager.GetString("ACSUpdateDialogInProgress", resourceCulture);
            }
        }
        
        public static string ACSUpdateDialogNoUpdates {
            get {
                return ResourceManager.GetString("ACSUpdateDialogNoUpdates", resourceCulture);
            }
        }
        
        public static string ADAccessError {
            get {
                return ResourceManager.GetString("ADAccessError", resourceCulture);
            }
        }
        
        public static string AddLicenseKey {
            get {
                return ResourceManager.GetString("AddLicenseKey", resourceCulture);
            }
        }
        
        public static string AppMonStartFailed {
            get {
                return ResourceManager.GetString("AppMonStartFailed", resourceCulture);
            }
        }
        
        public static string AppSettingsButtonResetOptions {
            get {
                return ResourceManager.GetString("AppSettingsButtonResetOptions", resourceCulture);
            }
        }
        
        public static string AppSettingsConfirmRemoveACS {
            get {
                return ResourceManager.GetString("AppSettingsConfirmRemoveACS", resourceCulture);
            }
        }
        
        public static string AppSettingsConfirmRemoveListViewItems {
            get {
                return ResourceManager.GetString("AppSettingsConfirmRemoveListViewItems", resourceCulture);
            }
        }
        
        public static string AppSettingsDialogFilterLicensing {
            get {
                return ResourceManager.GetString("AppSettingsDialogFilterLicensing", resourceCulture);
            }
        }
        
        public static string AppSettingsDialogFilterLogFile {
            get {
                return ResourceManager.GetString("AppSettingsDialogFilterLogFile", resourceCulture);
            }
        }
        
        public static string AppSettingsEnterACSPath {
            get {
                return ResourceManager.GetString("AppSettingsEnterACSPath", resourceCulture);
            }
        }
        
        public static string AppSettingsEnterADSecurityGroup {
            get {
                return ResourceManager.GetString("AppSettingsEnterADSecurityGroup", resourceCulture);
            }
        }
        
        public static string AppSettingsEnterLicenseKey {
            get {
                return ResourceManager.GetString("AppSettingsEnterLicenseKey", resourceCulture);
            }
        }
        
        public static string AppSettingsEnterLicenseKeyText {
            get {
                return ResourceManager.GetString("AppSettingsEnterLicenseKeyText", resourceCulture);
            }
        }
        
        public static string AppSettingsEnterLogPath {
            get {
                return ResourceManager.GetString("AppSettingsEnterLogPath", resourceCulture);
            }
        }
        
        public static string AppSettingsHeadlineMain {
            get {
                return ResourceManager.GetString("AppSettingsHeadlineMain", resourceCulture);
            }
        }
        
        public static string AppSettingsLicensingStatus {
            get {
                return ResourceManager.GetString("AppSettingsLicensingStatus", resourceCulture);
            }
        }
        
        public static string AppSettingsLocalACSXDirectory {
            get {
                return ResourceManager.GetString("AppSettingsLocalACSXDirectory", resourceCulture);
            }
        }
        
        public static string AppSettingsLogFilePath {
            get {
                return ResourceManager.GetString("AppSettingsLogFilePath", resourceCulture);
            }
        }
        
        public static string AppSettingsLogLevel {
            get {
                return ResourceManager.GetString("AppSettingsLogLevel", resourceCulture);
            }
        }
        
        public static string AppSettingsLogLevelError {
            get {
                return ResourceManager.GetString("AppSettingsLogLevelError", resourceCulture);
            }
        }
        
        public static string AppSettingsLogLevelInfo {
            get {
                return ResourceManager.GetString("AppSettingsLogLevelInfo", resourceCulture);
            }
        }
        
        public static string AppSettingsLogLevelNone {
            get {
                return ResourceManager.GetString("AppSettingsLogLevelNone", resourceCulture);
            }
        }
        
        public static string AppSettingsLogLevelVerbose {
            get {
                return ResourceManager.GetString("AppSettingsLogLevelVerbose", resourceCulture);
            }
        }
        
        public static string AppSettingsLogLevelWarning {
            get {
                return ResourceManager.GetString("AppSettingsLogLevelWarning", resourceCulture);
            }
        }
        
        public static string AppSettingsLogSize {
            get {
                return ResourceManager.GetString("AppSettingsLogSize", resourceCulture);
            }
        }
        
        public static string AppSettingsLogSizeError {
            get {
                return ResourceManager.GetString("AppSettingsLogSizeError", resourceCulture);
            }
        }
        
        public static string AppSettingsToolTipsEnabled {
            get {
                return ResourceManager.GetString("AppSettingsToolTipsEnabled", resourceCulture);
            }
        }
        
        public static string AppSettingsUpdateACSNow {
            get {
                return ResourceManager.GetString("AppSettingsUpdateACSNow", resourceCulture);
            }
        }
        
        public static string AppSettingsUpdateNow {
            get {
                return ResourceManager.GetString("AppSettingsUpdateNow", resourceCulture);
            }
        }
        
        public static string AppSettingsUpdatePMNow {
            get {
                return ResourceManager.GetString("AppSettingsUpdatePMNow", resourceCulture);
            }
        }
        
        public static string AppVersionPrefix {
            get {
                return ResourceManager.GetString("AppVersionPrefix", resourceCulture);
            }
        }
        
        public static string ApplicationName {
            get {
                return ResourceManager.GetString("ApplicationName", resourceCulture);
            }
        }
        
        public static string BrowserStartFailed {
            get {
                return ResourceManager.GetString("BrowserStartFailed", resourceCulture);
            }
        }
        
        public static string CollectorACSCopyAppendix {
            get {
                return ResourceManager.GetString("CollectorACSCopyAppendix", resourceCulture);
            }
        }
        
        public static string CollectorAppListOverlay {
            get {
                return ResourceManager.GetString("CollectorAppListOverlay", resourceCulture);
            }
        }
        
        public static string CollectorColHeaderAppArchitecture {
            get {
                return ResourceManager.GetString("CollectorColHeaderAppArchitecture", resourceCulture);
            }
        }
        
        public static string CollectorColHeaderProductName {
            get {
                return ResourceManager.GetString("CollectorColHeaderProductName", resourceCulture);
            }
        }
        
        public static string CollectorColHeaderSrcVersion {
            get {
                return ResourceManager.GetString("CollectorColHeaderSrcVersion", resourceCulture);
            }
        }
        
        public static string CollectorColHeaderTrgtVersion {
            get {
                return ResourceManager.GetString("CollectorColHeaderTrgtVersion", resourceCulture);
            }
        }
        
        public static string CollectorColHeaderVendorName {
            get {
                return ResourceManager.GetString("CollectorColHeaderVendorName", resourceCulture);
            }
        }
        
        public static string CollectorContextMenuRemove {
            get {
                return ResourceManager.GetString("CollectorContextMenuRemove", resourceCulture);
            }
        }
        
        public static string CollectorContextMenuRemoveToolTip {
            get {
                return ResourceManager.GetString("CollectorContextMenuRemoveToolTip", resourceCulture);
            }
        }
        
        public static string CollectorDescriptionMain {
            get {
                return ResourceManager.GetString("CollectorDescriptionMain", resourceCulture);
            }
        }
        
        public static string CollectorHeaderFrom {
            get {
                return ResourceManager.GetString("CollectorHeaderFrom", resourceCulture);
            }
        }
        
        public static string CollectorHeaderTo {
            get {
                return ResourceManager.GetString("CollectorHeaderTo", resourceCulture);
            }
        }
        
        public static string CollectorHeadlineMain {
            get {
                return ResourceManager.GetString("CollectorHeadlineMain", resourceCulture);
            }
        }
        
        public static string CollectorItemSrcVerNewest {
            get {
                return ResourceManager.GetString("CollectorItemSrcVerNewest", resourceCulture);
            }
        }
        
        public static string CollectorItemTrgtVerSame {
            get {
                return ResourceManager.GetString("CollectorItemTrgtVerSame", resourceCulture);
            }
        }
        
        public static string CollectorListViewHeaderRemove {
            get {
                return ResourceManager.GetString("CollectorListViewHeaderRemove", resourceCulture);
            }
        }
        
        public static string CollectorNoACSDefs {
            get {
                return ResourceManager.GetString("CollectorNoACSDefs", resourceCulture);
            }
        }
        
        public static string CollectorNoFilterResults {
            get {
                return ResourceManager.GetString("CollectorNoFilterResults", resourceCulture);
            }
        }
        
        public static string CollectorRefreshACS {
            get {
                return ResourceManager.GetString("CollectorRefreshACS", resourceCulture);
            }
        }
        
        public static string CollectorSourceVersion {
            get {
                return ResourceManager.GetString("CollectorSourceVersion", resourceCulture);
            }
        }
        
        public static string CollectorTargetBitness {
            get {
                return ResourceManager.GetString("CollectorTargetBitness", resourceCulture);
            }
        }
        
        public static string CollectorTargetVersion {
            get {
                return ResourceManager.GetString("CollectorTargetVersion", resourceCulture);
            }
        }
        
        public static string CollectorTVContextMenuAdd {
            get {
                return ResourceManager.GetString("CollectorTVContextMenuAdd", resourceCulture);
            }
        }
        
        public static string CollectorTVContextMenuDelete {
            get {
                return ResourceManager.GetString("CollectorTVContextMenuDelete", resourceCulture);
            }
        }
        
        public static string CollectorTVContextMenuEdit {
            get {
                return ResourceManager.GetString("CollectorTVContextMenuEdit", resourceCulture);
            }
        }
        
        public static string CollectorTVContextMenuNew {
            get {
                return ResourceManager.GetString("CollectorTVContextMenuNew", resourceCulture);
            }
        }
        
        public static string CollectorTVContextMenuRename {
            get {
                return ResourceManager.GetString("CollectorTVContextMenuRename", resourceCulture);
            }
        }
        
        public static string CollectorUserNotRegistered {
            get {
                return ResourceManager.GetString("CollectorUserNotRegistered", resourceCulture);
            }
        }
        
        public static string CommunityAlreadyRegisteredText {
            get {
                return ResourceManager.GetString("CommunityAlreadyRegisteredText", resourceCulture);
            }
        }
        
        public static string CommunityAlreadyRegisteredToolTip {
            get {
                return ResourceManager.GetString("CommunityAlreadyRegisteredToolTip", resourceCulture);
            }
        }
        
        public static string CommunityCacheCredentialsText {
            get {
                return ResourceManager.GetString("CommunityCacheCredentialsText", resourceCulture);
            }
        }
        
        public static string CommunityCacheCredentialsTextToolTip {
            get {
                return ResourceManager.GetString("CommunityCacheCredentialsTextToolTip", resourceCulture);
            }
        }
        
        public static string CommunityConfirmPassword {
            get {
                return ResourceManager.GetString("CommunityConfirmPassword", resourceCulture);
            }
        }
        
        public static string CommunityConfirmPasswordText {
            get {
                return ResourceManager.GetString("CommunityConfirmPasswordText", resourceCulture);
            }
        }
        
        public static string CommunityConfirmPasswordToolTip {
            get {
                return ResourceManager.GetString("CommunityConfirmPasswordToolTip", resourceCulture);
            }
        }
        
        public static string CommunityEmailText {
            get {
                return ResourceManager.GetString("CommunityEmailText", resourceCulture);
            }
        }
        
        public static string CommunityEnterEmail {
            get {
                return ResourceManager.GetString("CommunityEnterEmail", resourceCulture);
            }
        }
        
        public static string CommunityEnterEmailToolTip {
            get {
                return ResourceManager.GetString("CommunityEnterEmailToolTip", resourceCulture);
            }
        }
        
        public static string CommunityEnterFirstName {
            get {
                return ResourceManager.GetString("CommunityEnterFirstName", resourceCulture);
            }
        }
        
        public static string CommunityEnterFirstNameToolTip {
            get {
                return ResourceManager.GetString("CommunityEnterFirstNameToolTip", resourceCulture);
            }
        }
        
        public static string CommunityEnterLastName {
            get {
                return ResourceManager.GetString("CommunityEnterLastName", resourceCulture);
            }
        }
        
        public static string CommunityEnterLastNameToolTip {
            get {
                return ResourceManager.GetString("CommunityEnterLastNameToolTip", resourceCulture);
            }
        }
        
        public static string CommunityEnterPassword {
            get {
                return ResourceManager.GetString("CommunityEnterPassword", resourceCulture);
            }
        }
        
        public static string CommunityEnterPasswordToolTip {
            get {
                return ResourceManager.GetString("CommunityEnterPasswordToolTip", resourceCulture);
            }
        }
        
        public static string CommunityEnterUserName {
            get {
                return ResourceManager.GetString("CommunityEnterUserName", resourceCulture);
            }
        }
        
        public static string CommunityEnterUserNameToolTip {
            get {
                return ResourceManager.GetString("CommunityEnterUserNameToolTip", resourceCulture);
            }
        }
        
        public static string CommunityFirstNameText {
            get {
                return ResourceManager.GetString("CommunityFirstNameText", resourceCulture);
            }
        }
        
        public static string CommunityLastNameText {
            get {
                return ResourceManager.GetString("CommunityLastNameText", resourceCulture);
            }
        }
        
        public static string CommunityNewsletterText {
            get {
                return ResourceManager.GetString("CommunityNewsletterText", resourceCulture);
            }
        }
        
        public static string CommunityNewsletterTextToolTip {
            get {
                return ResourceManager.GetString("CommunityNewsletterTextToolTip", resourceCulture);
            }
        }
        
        public static string CommunityNewUserText {
            get {
                return ResourceManager.GetString("CommunityNewUserText", resourceCulture);
            }
        }
        
        public static string CommunityNewUserToolTip {
            get {
                return ResourceManager.GetString("CommunityNewUserToolTip", resourceCulture);
            }
        }
        
        public static string CommunityPasswordText {
            get {
                return ResourceManager.GetString("CommunityPasswordText", resourceCulture);
            }
        }
        
        public static string CommunityUserNameText {
            get {
                return ResourceManager.GetString("CommunityUserNameText", resourceCulture);
            }
        }
        
        public static string ConverterBooleanToActivatedOff {
            get {
                return ResourceManager.GetString("ConverterBooleanToActivatedOff", resourceCulture);
            }
        }
        
        public static string ConverterBooleanToActivatedOn {
            get {
                return ResourceManager.GetString("ConverterBooleanToActivatedOn", resourceCulture);
            }
        }
        
        public static string DayLower {
            get {
                return ResourceManager.GetString("DayLower", resourceCulture);
            }
        }
        
        public static string DaysLower {
            get {
                return ResourceManager.GetString("DaysLower", resourceCulture);
            }
        }
        
        public static string DefaultProfileSettingsParameter {
            get {
                return ResourceManager.GetString("DefaultProfileSettingsParameter", resourceCulture);
            }
        }
        
        public static string DefaultProfileSettingsSetting {
            get {
                return ResourceManager.GetString("DefaultProfileSettingsSetting", resourceCulture);
            }
        }
        
        public static string DeterminationComputerNameFailure {
            get {
                return ResourceManager.GetString("DeterminationComputerNameFailure", resourceCulture);
            }
        }
        
        public static string DeterminationFailed {
            get {
                return ResourceManager.GetString("DeterminationFailed", resourceCulture);
            }
        }
        
        public static string DeterminationFailedDefaultProfile {
            get {
                return ResourceManager.GetString("DeterminationFailedDefaultProfile", resourceCulture);
            }
        }
        
        public static string DeterminationModeAuto {
            get {
                return ResourceManager.GetString("DeterminationModeAuto", resourceCulture);
            }
        }
        
        public static string DeterminationModeManual {
            get {
                return ResourceManager.GetString("DeterminationModeManual", resourceCulture);
            }
        }
        
        public static string DetermineComputerNameInvalidCharacter {
            get {
                return ResourceManager.GetString("DetermineComputerNameInvalidCharacter", resourceCulture);
            }
        }
        
        public static string DetermineRemoteRegistryCouldNotStartService {
            get {
                return ResourceManager.GetString("DetermineRemoteRegistryCouldNotStartService", resourceCulture);
            }
        }
        
        public static string DetermineRemoteRegistryNoAdminShare {
            get {
                return ResourceManager.GetString("DetermineRemoteRegistryNoAdminShare", resourceCulture);
            }
        }
        
        public static string DetermineRemoteRegistryNoFSPermissions {
            get {
                return ResourceManager.GetString("DetermineRemoteRegistryNoFSPermissions", resourceCulture);
            }
        }
        
        public static string DetermineRemoteRegistryServiceNoPermission {
            get {
                return ResourceManager.GetString("DetermineRemoteRegistryServiceNoPermission", resourceCulture);
            }
        }
        
        public static string DialogButtonCancel {
            get {
                return ResourceManager.GetString("DialogButtonCancel", resourceCulture);
            }
        }
        
        public static string DialogButtonNo {
            get {
                return ResourceManager.GetString("DialogButtonNo", resourceCulture);
            }
        }
        
        public static string DialogButtonOK {
            get {
                return ResourceManager.GetString("DialogButtonOK", resourceCulture);
            }
        }
        
        public static string DialogButtonYes {
            get {
                return ResourceManager.GetString("DialogButtonYes", resourceCulture);
            }
        }
        
        public static string DialogHeaderWarning {
            get {
                return ResourceManager.GetString("DialogHeaderWarning", resourceCulture);
            }
        }
        
        public static string DialogOUPickerHeader {
            get {
                return ResourceManager.GetString("DialogOUPickerHeader", resourceCulture);
            }
        }
        
        public static string DialogOUPickerText {
            get {
                return ResourceManager.GetString("DialogOUPickerText", resourceCulture);
            }
        }
        
        public static string DialogRemoveACS {
            get {
                return ResourceManager.GetString("DialogRemoveACS", resourceCulture);
            }
        }
        
        public static string DialogRemoveLicenseCommand {
            get {
                return ResourceManager.GetString("DialogRemoveLicenseCommand", resourceCulture);
            }
        }
        
        public static string DialogRemoveListViewItemCommand {
            get {
                return ResourceManager.GetString("DialogRemoveListViewItemCommand", resourceCulture);
            }
        }
        
        public static string DialogRemoveListViewMultipleItemCommand {
            get {
                return ResourceManager.GetString("DialogRemoveListViewMultipleItemCommand", resourceCulture);
            }
        }
        
        public static string DialogRemoveMultipleLicensesCommand {
            get {
                return ResourceManager.GetString("DialogRemoveMultipleLicensesCommand", resourceCulture);
            }
        }
        
        public static string DialogRemoveVendor {
            get {
                return ResourceManager.GetString("DialogRemoveVendor", resourceCulture);
            }
        }
        
        public static string EditorACSNotSaved {
            get {
                return ResourceManager.GetString("EditorACSNotSaved", resourceCulture);
            }
        }
        
        public static string EditorAddVersion {
            get {
                return ResourceManager.GetString("EditorAddVersion", resourceCulture);
            }
        }
        
        public static string EditorColumnHeaderDelete {
            get {
                return ResourceManager.GetString("EditorColumnHeaderDelete", resourceCulture);
            }
        }
        
        public static string EditorColumnHeaderRecursive {
            get {
                return ResourceManager.GetString("EditorColumnHeaderRecursive", resourceCulture);
            }
        }
        
        public static string EditorContextMenuRemove {
            get {
                return ResourceManager.GetString("EditorContextMenuRemove", resourceCulture);
            }
        }
        
        public static string EditorContextMenuRemoveToolTip {
            get {
                return ResourceManager.GetString("EditorContextMenuRemoveToolTip", resourceCulture);
            }
        }
        
        public static string EditorDataOverwriteWarning {
            get {
                return ResourceManager.GetString("EditorDataOverwriteWarning", resourceCulture);
            }
        }
        
        public static string EditorDefaultACSFile {
            get {
                return ResourceManager.GetString("EditorDefaultACSFile", resourceCulture);
            }
        }
        
        public static string EditorDiscardChanges {
            get {
                return ResourceManager.GetString("EditorDiscardChanges", resourceCulture);
            }
        }
        
        public static string EditorEnterCompanyName {
            get {
                return ResourceManager.GetString("EditorEnterCompanyName", resourceCulture);
            }
        }
        
        public static string EditorEnterProductName {
            get {
                return ResourceManager.GetString("EditorEnterProductName", resourceCulture);
            }
        }
        
        public static string EditorFileDialogFilter {
            get {
                return ResourceManager.GetString("EditorFileDialogFilter", resourceCulture);
            }
        }
        
        public static string EditorFileSystemNode {
            get {
                return ResourceManager.GetString("EditorFileSystemNode", resourceCulture);
            }
        }
        
        public static string EditorFilterHeader {
            get {
                return ResourceManager.GetString("EditorFilterHeader", resourceCulture);
            }
        }
        
        public static string EditorFilterToolTip {
            get {
                return ResourceManager.GetString("EditorFilterToolTip", resourceCulture);
            }
        }
        
        public static string EditorHeaderFSDirs {
            get {
                return ResourceManager.GetString("EditorHeaderFSDirs", resourceCulture);
            }
        }
        
        public static string EditorHeaderFSFiles {
            get {
                return ResourceManager.GetString("EditorHeaderFSFiles", resourceCulture);
            }
        }
        
        public static string EditorHeaderRegKeys {
            get {
                return ResourceManager.GetString("EditorHeaderRegKeys", resourceCulture);
            }
        }
        
        public static string EditorHeaderRegValues {
            get {
                return ResourceManager.GetString("EditorHeaderRegValues", resourceCulture);
            }
        }
        
        public static string EditorHeadlineMain {
            get {
                return ResourceManager.GetString("EditorHeadlineMain", resourceCulture);
            }
        }
        
        public static string EditorNewVersionDefaultName {
            get {
                return ResourceManager.GetString("EditorNewVersionDefaultName", resourceCulture);
            }
        }
        
        public static string EditorNoFilterResults {
            get {
                return ResourceManager.GetString("EditorNoFilterResults", resourceCulture);
            }
        }
        
        public static string EditorObjectsListToolTip {
            get {
                return ResourceManager.GetString("EditorObjectsListToolTip", resourceCulture);
            }
        }
        
        public static string EditorOpened {
            get {
                return ResourceManager.GetString("EditorOpened", resourceCulture);
            }
        }
        
        public static string EditorProductName {
            get {
                return ResourceManager.GetString("EditorProductName", resourceCulture);
            }
        }
        
        public static string EditorProductNameToolTip {
            get {
                return ResourceManager.GetString("EditorProductNameToolTip", resourceCulture);
            }
        }
        
        public static string EditorProfileLoadFailure {
            get {
                return ResourceManager.GetString("EditorProfileLoadFailure", resourceCulture);
            }
        }
        
        public static string EditorRegistryNode {
            get {
                return ResourceManager.GetString("EditorRegistryNode", resourceCulture);
            }
        }
        
        public static string EditorRemoveVersionConfirmation {
            get {
                return ResourceManager.GetString("EditorRemoveVersionConfirmation", resourceCulture);
            }
        }
        
        public static string EditorSaveFailed {
            get {
                return ResourceManager.GetString("EditorSaveFailed", resourceCulture);
            }
        }
        
        public static string EditorStringEmpty {
            get {
                return ResourceManager.GetString("EditorStringEmpty", resourceCulture);
            }
        }
        
        public static string EditorTitlePrefix {
            get {
                return ResourceManager.GetString("EditorTitlePrefix", resourceCulture);
            }
        }
        
        public static string EditorTreeViewToolTip {
            get {
                return ResourceManager.GetString("EditorTreeViewToolTip", resourceCulture);
            }
        }
        
        public static string EditorVendor {
            get {
                return ResourceManager.GetString("EditorVendor", resourceCulture);
            }
        }
        
        public static string EditorVendorNameToolTip {
            get {
                return ResourceManager.GetString("EditorVendorNameToolTip", resourceCulture);
            }
        }
        
        public static string ElapsedMigrationTime {
            get {
                return ResourceManager.GetString("ElapsedMigrationTime", resourceCulture);
            }
        }
        
        public static string ErrorDefProfileDoesNotExistTag {
            get {
                return ResourceManager.GetString("ErrorDefProfileDoesNotExistTag", resourceCulture);
            }
        }
        
        public static string ErrorGPOWithVarTag {
            get {
                return ResourceManager.GetString("ErrorGPOWithVarTag", resourceCulture);
            }
        }
        
        public static string ErrorNoAppTag {
            get {
                return ResourceManager.GetString("ErrorNoAppTag", resourceCulture);
            }
        }
        
        public static string ErrorNoDefProfileTag {
            get {
                return ResourceManager.GetString("ErrorNoDefProfileTag", resourceCulture);
            }
        }
        
        public static string ErrorNoGPONoVarTag {
            get {
                return ResourceManager.GetString("ErrorNoGPONoVarTag", resourceCulture);
            }
        }
        
        public static string ErrorNoSourceTag {
            get {
                return ResourceManager.GetString("ErrorNoSourceTag", resourceCulture);
            }
        }
        
        public static string EvaluationExpired {
            get {
                return ResourceManager.GetString("EvaluationExpired", resourceCulture);
            }
        }
        
        public static string EvaluationExpiredStatusFirstPart {
            get {
                return ResourceManager.GetString("EvaluationExpiredStatusFirstPart", resourceCulture);
            }
        }
        
        public static string EvaluationStatusBuyMeBtn {
            get {
                return ResourceManager.GetString("EvaluationStatusBuyMeBtn", resourceCulture);
            }
        }
        
        public static string EvaluationStatusContinueEvalBtn {
            get {
                return ResourceManager.GetString("EvaluationStatusContinueEvalBtn", resourceCulture);
            }
        }
        
        public static string EvaluationStatusHeadline {
            get {
                return ResourceManager.GetString("EvaluationStatusHeadline", resourceCulture);
            }
        }
        
        public static string EvaluationStatusTellAFriendBtn {
            get {
                return ResourceManager.GetString("EvaluationStatusTellAFriendBtn", resourceCulture);
            }
        }
        
        public static string EvaluationStatusYouAreOnDayXFirstPart {
            get {
                return ResourceManager.GetString("EvaluationStatusYouAreOnDayXFirstPart", resourceCulture);
            }
        }
        
        public static string EvaluationStatusYouAreOnDayXLastPart {
            get {
                return ResourceManager.GetString("EvaluationStatusYouAreOnDayXLastPart", resourceCulture);
            }
        }
        
        public static string ExpandingADObjects {
            get {
                return ResourceManager.GetString("ExpandingADObjects", resourceCulture);
            }
        }
        
        public static string ExpandingDirectoryObjects {
            get {
                return ResourceManager.GetString("ExpandingDirectoryObjects", resourceCulture);
            }
        }
        
        public static string ExpandingObjects {
            get {
                return ResourceManager.GetString("ExpandingObjects", resourceCulture);
            }
        }
        
        public static string ExportLicensingRegistryKey {
            get {
                return ResourceManager.GetString("ExportLicensingRegistryKey", resourceCulture);
            }
        }
        
        public static string FailedToExportLicensingSettings {
            get {
                return ResourceManager.GetString("FailedToExportLicensingSettings", resourceCulture);
            }
        }
        
        public static string FilterACSStandard {
            get {
                return ResourceManager.GetString("FilterACSStandard", resourceCulture);
            }
        }
        
        public static string FilterEditorStandard {
            get {
                return ResourceManager.GetString("FilterEditorStandard", resourceCulture);
            }
        }
        
        public static string HelpACSFiles {
            get {
                return ResourceManager.GetString("HelpACSFiles", resourceCulture);
            }
        }
        
        public static string HelpAppSettingsControlACSDirectory {
            get {
                return ResourceManager.GetString("HelpAppSettingsControlACSDirectory", resourceCulture);
            }
        }
        
        public static string HelpAppSettingsControlACSDirectoryFolderBrowser {
            get {
                return ResourceManager.GetString("HelpAppSettingsControlACSDirectoryFolderBrowser", resourceCulture);
            }
        }
        
        public static string HelpAppSettingsControlConfirmGridViewRemove {
            get {
                return ResourceManager.GetString("HelpAppSettingsControlConfirmGridViewRemove", resourceCulture);
            }
        }
        
        public static string HelpAppSettingsControlConfirmRemoveACS {
            get {
                return ResourceManager.GetString("HelpAppSettingsControlConfirmRemoveACS", resourceCulture);
            }
        }
        
        public static string HelpAppSettingsControlLogPath {
            get {
                return ResourceManager.GetString("HelpAppSettingsControlLogPath", resourceCulture);
            }
        }
        
        public static string HelpAppSettingsControlLogPathFileBrowser {
            get {
                return ResourceManager.GetString("HelpAppSettingsControlLogPathFileBrowser", resourceCulture);
            }
        }
        
        public static string HelpAppSettingsControlToolTipsEnabled {
            get {
                return ResourceManager.GetString("HelpAppSettingsControlToolTipsEnabled", resourceCulture);
            }
        }
        
        public static string HelpAppSettingsLogLevel {
            get {
                return ResourceManager.GetString("HelpAppSettingsLogLevel", resourceCulture);
            }
        }
        
        public static string HelpAppSettingsResetButton {
            get {
                return ResourceManager.GetString("HelpAppSettingsResetButton", resourceCulture);
            }
        }
        
        public static string HelpCollectorControlACSAdd {
            get {
                return ResourceManager.GetString("HelpCollectorControlACSAdd", resourceCulture);
            }
        }
        
        public static string HelpCollectorControlACSRemove {
            get {
                return ResourceManager.GetString("HelpCollectorControlACSRemove", resourceCulture);
            }
        }
        
        public static string HelpCollectorControlApplications {
            get {
                return ResourceManager.GetString("HelpCollectorControlApplications", resourceCulture);
            }
        }
        
        public static string HelpCollectorControlTreeView {
            get {
                return ResourceManager.GetString("HelpCollectorControlTreeView", resourceCulture);
            }
        }
        
        public static string HelpCollectorDialog {
            get {
                return ResourceManager.GetString("HelpCollectorDialog", resourceCulture);
            }
        }
        
        public static string HelpCommunityDialog {
            get {
                return ResourceManager.GetString("HelpCommunityDialog", resourceCulture);
            }
        }
        
        public static string HelpControlFilterACS {
            get {
                return ResourceManager.GetString("HelpControlFilterACS", resourceCulture);
            }
        }
        
        public static string HelpEditorDialog {
            get {
                return ResourceManager.GetString("HelpEditorDialog", resourceCulture);
            }
        }
        
        public static string HelpEvaluationStatus {
            get {
                return ResourceManager.GetString("HelpEvaluationStatus", resourceCulture);
            }
        }
        
        public static string HelpHomeStep1 {
            get {
                return ResourceManager.GetString("HelpHomeStep1", resourceCulture);
            }
        }
        
        public static string HelpHomeStep2 {
            get {
                return ResourceManager.GetString("HelpHomeStep2", resourceCulture);
            }
        }
        
        public static string HelpHomeStep3 {
            get {
                return ResourceManager.GetString("HelpHomeStep3", resourceCulture);
            }
        }
        
        public static string HelpLicenseDialog {
            get {
                return ResourceManager.GetString("HelpLicenseDialog", resourceCulture);
            }
        }
        
        public static string HelpNetSettingsVendorsProductsDirectory {
            get {
                return ResourceManager.GetString("HelpNetSettingsVendorsProductsDirectory", resourceCulture);
            }
        }
        
        public static string HelpNoInternetConnection {
            get {
                return ResourceManager.GetString("HelpNoInternetConnection", resourceCulture);
            }
        }
        
        public static string HelpNoInternetConnectionDefaultPage {
            get {
                return ResourceManager.GetString("HelpNoInternetConnectionDefaultPage", resourceCulture);
            }
        }
        
        public static string HelpProfilesADVariables {
            get {
                return ResourceManager.GetString("HelpProfilesADVariables", resourceCulture);
            }
        }
        
        public static string HelpProfilesAutomaticDetection {
            get {
                return ResourceManager.GetString("HelpProfilesAutomaticDetection", resourceCulture);
            }
        }
        
        public static string HelpProfilesComputerName {
            get {
                return ResourceManager.GetString("HelpProfilesComputerName", resourceCulture);
            }
        }
        
        public static string HelpProfilesConflictHandling {
            get {
                return ResourceManager.GetString("HelpProfilesConflictHandling", resourceCulture);
            }
        }
        
        public static string HelpProfilesDefaultProfile {
            get {
                return ResourceManager.GetString("HelpProfilesDefaultProfile", resourceCulture);
            }
        }
        
        public static string HelpProfilesDefaultProfileFolderBrowser {
            get {
                return ResourceManager.GetString("HelpProfilesDefaultProfileFolderBrowser", resourceCulture);
            }
        }
        
        public static string HelpProfilesDialog {
            get {
                return ResourceManager.GetString("HelpProfilesDialog", resourceCulture);
            }
        }
        
        public static string HelpProfilesDoNotSetProfileOwner {
            get {
                return ResourceManager.GetString("HelpProfilesDoNotSetProfileOwner", resourceCulture);
            }
        }
        
        public static string HelpProfilesManualDetection {
            get {
                return ResourceManager.GetString("HelpProfilesManualDetection", resourceCulture);
            }
        }
        
        public static string HelpProfilesSourcesControlOU {
            get {
                return ResourceManager.GetString("HelpProfilesSourcesControlOU", resourceCulture);
            }
        }
        
        public static string HelpProfilesSourcesControlOUDisabled {
            get {
                return ResourceManager.GetString("HelpProfilesSourcesControlOUDisabled", resourceCulture);
            }
        }
        
        public static string HelpProfilesSourcesControlShare {
            get {
                return ResourceManager.GetString("HelpProfilesSourcesControlShare", resourceCulture);
            }
        }
        
        public static string HelpProfilesSourcesDescriptionText {
            get {
                return ResourceManager.GetString("HelpProfilesSourcesDescriptionText", resourceCulture);
            }
        }
        
        public static string HelpProfilesTargetProfileNotSet {
            get {
                return ResourceManager.GetString("HelpProfilesTargetProfileNotSet", resourceCulture);
            }
        }
        
        public static string HelpProfilesTargetProfilePath {
            get {
                return ResourceManager.GetString("HelpProfilesTargetProfilePath", resourceCulture);
            }
        }
        
        public static string HelpProfilesTargetProfilePathFolderBrowser {
            get {
                return ResourceManager.GetString("HelpProfilesTargetProfilePathFolderBrowser", resourceCulture);
            }
        }
        
        public static string HelpProfilesTargetSystemInfo {
            get {
                return ResourceManager.GetString("HelpProfilesTargetSystemInfo", resourceCulture);
            }
        }
        
        public static string HelpProfilesTargetUPM {
            get {
                return ResourceManager.GetString("HelpProfilesTargetUPM", resourceCulture);
            }
        }
        
        public static string HelpProfilesUpdateUser {
            get {
                return ResourceManager.GetString("HelpProfilesUpdateUser", resourceCulture);
            }
        }
        
        public static string HelpStartButtonStartMigration {
            get {
                return ResourceManager.GetString("HelpStartButtonStartMigration", resourceCulture);
            }
        }
        
        public static string HelpStartButtonStopMigration {
            get {
                return ResourceManager.GetString("HelpStartButtonStopMigration", resourceCulture);
            }
        }
        
        public static string HelpStartProgressBar {
            get {
                return ResourceManager.GetString("HelpStartProgressBar", resourceCulture);
            }
        }
        
        public static string HelpStartSummaryDescription {
            get {
                return ResourceManager.GetString("HelpStartSummaryDescription", resourceCulture);
            }
        }
        
        public static string HelpStartSummaryDialog {
            get {
                return ResourceManager.GetString("HelpStartSummaryDialog", resourceCulture);
            }
        }
        
        public static string HelpStartSummaryListView {
            get {
                return ResourceManager.GetString("HelpStartSummaryListView", resourceCulture);
            }
        }
        
        public static string HelpStartSummaryState {
            get {
                return ResourceManager.GetString("HelpStartSummaryState", resourceCulture);
            }
        }
        
        public static string HelpStartSummaryValue {
            get {
                return ResourceManager.GetString("HelpStartSummaryValue", resourceCulture);
            }
        }
        
        public static string HelpStartValidateParameters {
            get {
                return ResourceManager.GetString("HelpStartValidateParameters", resourceCulture);
            }
        }
        
        public static string HelpTextFileCouldNotFindFile {
            get {
                return ResourceManager.GetString("HelpTextFileCouldNotFindFile", resourceCulture);
            }
        }
        
        public static string HelpTextPrefix {
            get {
                return ResourceManager.GetString("HelpTextPrefix", resourceCulture);
            }
        }
        
        public static string HelpTextSuffix {
            get {
                return ResourceManager.GetString("HelpTextSuffix", resourceCulture);
            }
        }
        
        public static string HomeBuyMeButtonToolTip {
            get {
                return ResourceManager.GetString("HomeBuyMeButtonToolTip", resourceCulture);
            }
        }
        
        public static string HomeBuyMoreLicensesText {
            get {
                return ResourceManager.GetString("HomeBuyMoreLicensesText", resourceCulture);
            }
        }
        
        public static string HomeCenterHeadlineMain {
            get {
                return ResourceManager.GetString("HomeCenterHeadlineMain", resourceCulture);
            }
        }
        
        public static string HomeCommunityButtonText {
            get {
                return ResourceManager.GetString("HomeCommunityButtonText", resourceCulture);
            }
        }
        
        public static string HomeCommunityTextDescription {
            get {
                return ResourceManager.GetString("HomeCommunityTextDescription", resourceCulture);
            }
        }
        
        public static string HomeCommunityTextTitle {
            get {
                return ResourceManager.GetString("HomeCommunityTextTitle", resourceCulture);
            }
        }
        
        public static string HomeDownloadButtonText {
            get {
                return ResourceManager.GetString("HomeDownloadButtonText", resourceCulture);
            }
        }
        
        public static string HomeDownloadTextDescription {
            get {
                return ResourceManager.GetString("HomeDownloadTextDescription", resourceCulture);
            }
        }
        
        public static string HomeDownloadTextTitle {
            get {
                return ResourceManager.GetString("HomeDownloadTextTitle", resourceCulture);
            }
        }
        
        public static string HomeFeedbackButton {
            get {
                return ResourceManager.GetString("HomeFeedbackButton", resourceCulture);
            }
        }
        
        public static string HomeFeedbackButtonToolTip {
            get {
                return ResourceManager.GetString("HomeFeedbackButtonToolTip", resourceCulture);
            }
        }
        
        public static string HomeFeedbackTextDescription {
            get {
                return ResourceManager.GetString("HomeFeedbackTextDescription", resourceCulture);
            }
        }
        
        public static string HomeFeedbackTitle {
            get {
                return ResourceManager.GetString("HomeFeedbackTitle", resourceCulture);
            }
        }
        
        public static string HomeLoginText {
            get {
                return ResourceManager.GetString("HomeLoginText", resourceCulture);
            }
        }
        
        public static string HomeOpenForumButtonToopTip {
            get {
                return ResourceManager.GetString("HomeOpenForumButtonToopTip", resourceCulture);
            }
        }
        
        public static string HomeRegistrationButtonText {
            get {
                return ResourceManager.GetString("HomeRegistrationButtonText", resourceCulture);
            }
        }
        
        public static string HomeRegistrationButtonToolTip {
            get {
                return ResourceManager.GetString("HomeRegistrationButtonToolTip", resourceCulture);
            }
        }
        
        public static string HomeRegistrationDescription {
            get {
                return ResourceManager.GetString("HomeRegistrationDescription", resourceCulture);
            }
        }
        
        public static string HomeRegistrationTitle {
            get {
                return ResourceManager.GetString("HomeRegistrationTitle", resourceCulture);
            }
        }
        
        public static string HomeStep1Text {
            get {
                return ResourceManager.GetString("HomeStep1Text", resourceCulture);
            }
        }
        
        public static string HomeStep2Text {
            get {
                return ResourceManager.GetString("HomeStep2Text", resourceCulture);
            }
        }
        
        public static string HomeStep3Text {
            get {
                return ResourceManager.GetString("HomeStep3Text", resourceCulture);
            }
        }
        
        public static string InvalidDir {
            get {
                return ResourceManager.GetString("InvalidDir", resourceCulture);
            }
        }
        
        public static string InvalidFile {
            get {
                return ResourceManager.GetString("InvalidFile", resourceCulture);
            }
        }
        
        public static string InvalidLicenseKey {
            get {
                return ResourceManager.GetString("InvalidLicenseKey", resourceCulture);
            }
        }
        
        public static string LicenseAddLicenseKeyToolTip {
            get {
                return ResourceManager.GetString("LicenseAddLicenseKeyToolTip", resourceCulture);
            }
        }
        
        public static string LicenseBuyLicensesButton {
            get {
                return ResourceManager.GetString("LicenseBuyLicensesButton", resourceCulture);
            }
        }
        
        public static string LicenseBuyLicensesButtonToolTip {
            get {
                return ResourceManager.GetString("LicenseBuyLicensesButtonToolTip", resourceCulture);
            }
        }
        
        public static string LicenseBuyLicensesText {
            get {
                return ResourceManager.GetString("LicenseBuyLicensesText", resourceCulture);
            }
        }
        
        public static string LicenseBuyLicensesTitle {
            get {
                return ResourceManager.GetString("LicenseBuyLicensesTitle", resourceCulture);
            }
        }
        
        public static string LicenseChooseADUserGroupButtonToolTip {
            get {
                return ResourceManager.GetString("LicenseChooseADUserGroupButtonToolTip", resourceCulture);
            }
        }
        
        public static string LicensedUsersSuffix {
            get {
                return ResourceManager.GetString("LicensedUsersSuffix", resourceCulture);
            }
        }
        
        public static string LicensedUsersToolTip {
            get {
                return ResourceManager.GetString("LicensedUsersToolTip", resourceCulture);
            }
        }
        
        public static string LicenseEnterADSecurityGroupToolTip {
            get {
                return ResourceManager.GetString("LicenseEnterADSecurityGroupToolTip", resourceCulture);
            }
        }
        
        public static string LicenseEnterLicenseKeyTextToolTip {
            get {
                return ResourceManager.GetString("LicenseEnterLicenseKeyTextToolTip", resourceCulture);
            }
        }
        
        public static string LicenseExpirationPrefix {
            get {
                return ResourceManager.GetString("LicenseExpirationPrefix", resourceCulture);
            }
        }
        
        public static string LicenseExportLicensingRegistryKeyToolTip {
            get {
                return ResourceManager.GetString("LicenseExportLicensingRegistryKeyToolTip", resourceCulture);
            }
        }
        
        public static string LicenseHeaderDate {
            get {
                return ResourceManager.GetString("LicenseHeaderDate", resourceCulture);
            }
        }
        
        public static string LicenseHeaderKey {
            get {
                return ResourceManager.GetString("LicenseHeaderKey", resourceCulture);
            }
        }
        
        public static string LicenseHeaderName {
            get {
                return ResourceManager.GetString("LicenseHeaderName", resourceCulture);
            }
        }
        
        public static string LicenseHeaderNFR {
            get {
                return ResourceManager.GetString("LicenseHeaderNFR", resourceCulture);
            }
        }
        
        public static string LicenseHeaderNumOfUsers {
            get {
                return ResourceManager.GetString("LicenseHeaderNumOfUsers", resourceCulture);
            }
        }
        
        public static string LicenseHeaderType {
            get {
                return ResourceManager.GetString("LicenseHeaderType", resourceCulture);
            }
        }
        
        public static string LicenseKeyIsInvalid {
            get {
                return ResourceManager.GetString("LicenseKeyIsInvalid", resourceCulture);
            }
        }
        
        public static string LicenseListViewToolTip {
            get {
                return ResourceManager.GetString("LicenseListViewToolTip", resourceCulture);
            }
        }
        
        public static string LicenseRemoveLicenseKeyToolTip {
            get {
                return ResourceManager.GetString("LicenseRemoveLicenseKeyToolTip", resourceCulture);
            }
        }
        
        public static string LicensesButtonSelectADGroup {
            get {
                return ResourceManager.GetString("LicensesButtonSelectADGroup", resourceCulture);
            }
        }
        
        public static string LicensesContextMenuRemove {
            get {
                return ResourceManager.GetString("LicensesContextMenuRemove", resourceCulture);
            }
        }
        
        public static string LicensesContextMenuRemoveToolTip {
            get {
                return ResourceManager.GetString("LicensesContextMenuRemoveToolTip", resourceCulture);
            }
        }
        
        public static string LicensesHeadlineMain {
            get {
                return ResourceManager.GetString("LicensesHeadlineMain", resourceCulture);
            }
        }
        
        public static string LicensesStatusBanned {
            get {
                return ResourceManager.GetString("LicensesStatusBanned", resourceCulture);
            }
        }
        
        public static string LicensesStatusDeactivated {
            get {
                return ResourceManager.GetString("LicensesStatusDeactivated", resourceCulture);
            }
        }
        
        public static string LicensesStatusExpired {
            get {
                return ResourceManager.GetString("LicensesStatusExpired", resourceCulture);
            }
        }
        
        public static string LicensesStatusUnknown {
            get {
                return ResourceManager.GetString("LicensesStatusUnknown", resourceCulture);
            }
        }
        
        public static string LogFileDoesNotExist {
            get {
                return ResourceManager.GetString("LogFileDoesNotExist", resourceCulture);
            }
        }
        
        public static string LogFileSizeToolTip {
            get {
                return ResourceManager.GetString("LogFileSizeToolTip", resourceCulture);
            }
        }
        
        public static string LoginRegistrationBenefits {
            get {
                return ResourceManager.GetString("LoginRegistrationBenefits", resourceCulture);
            }
        }
        
        public static string LoginRegistrationBenefitsLink {
            get {
                return ResourceManager.GetString("LoginRegistrationBenefitsLink", resourceCulture);
            }
        }
        
        public static string LoginRegistrationBenefitsLinkToolTip {
            get {
                return ResourceManager.GetString("LoginRegistrationBenefitsLinkToolTip", resourceCulture);
            }
        }
        
        public static string LoginRegistrationBenefitsOnlineURL {
            get {
                return ResourceManager.GetString("LoginRegistrationBenefitsOnlineURL", resourceCulture);
            }
        }
        
        public static string LoginRegistrationButtonSignIn {
            get {
                return ResourceManager.GetString("LoginRegistrationButtonSignIn", resourceCulture);
            }
        }
        
        public static string LoginRegistrationButtonSignInToolTip {
            get {
                return ResourceManager.GetString("LoginRegistrationButtonSignInToolTip", resourceCulture);
            }
        }
        
        public static string LoginRegistrationButtonSignOut {
            get {
                return ResourceManager.GetString("LoginRegistrationButtonSignOut", resourceCulture);
            }
        }
        
        public static string LoginRegistrationButtonSignUp {
            get {
                return ResourceManager.GetString("LoginRegistrationButtonSignUp", resourceCulture);
            }
        }
        
        public static string LoginRegistrationButtonSignUpToolTip {
            get {
                return ResourceManager.GetString("LoginRegistrationButtonSignUpToolTip", resourceCulture);
            }
        }
        
        public static string LoginRegistrationDescriptionMain {
            get {
                return ResourceManager.GetString("LoginRegistrationDescriptionMain", resourceCulture);
            }
        }
        
        public static string LoginRegistrationDisclaimer {
            get {
                return ResourceManager.GetString("LoginRegistrationDisclaimer", resourceCulture);
            }
        }
        
        public static string LoginRegistrationEMailAddressIsInvalid {
            get {
                return ResourceManager.GetString("LoginRegistrationEMailAddressIsInvalid", resourceCulture);
            }
        }
        
        public static string LoginRegistrationEmailEmpty {
            get {
                return ResourceManager.GetString("LoginRegistrationEmailEmpty", resourceCulture);
            }
        }
        
        public static string LoginRegistrationEnterRegisteredUserName {
            get {
                return ResourceManager.GetString("LoginRegistrationEnterRegisteredUserName", resourceCulture);
            }
        }
        
        public static string LoginRegistrationEnterYourPassword {
            get {
                return ResourceManager.GetString("LoginRegistrationEnterYourPassword", resourceCulture);
            }
        }
        
        public static string LoginRegistrationFirstNameEmpty {
            get {
                return ResourceManager.GetString("LoginRegistrationFirstNameEmpty", resourceCulture);
            }
        }
        
        public static string LoginRegistrationFirstNameIsInvalid {
            get {
                return ResourceManager.GetString("LoginRegistrationFirstNameIsInvalid", resourceCulture);
            }
        }
        
        public static string LoginRegistrationHeadlineLogin {
            get {
                return ResourceManager.GetString("LoginRegistrationHeadlineLogin", resourceCulture);
            }
        }
        
        public static string LoginRegistrationHeadlineRegistration {
            get {
                return ResourceManager.GetString("LoginRegistrationHeadlineRegistration", resourceCulture);
            }
        }
        
        public static string LoginRegistrationHelpEMail {
            get {
                return ResourceManager.GetString("LoginRegistrationHelpEMail", resourceCulture);
            }
        }
        
        public static string LoginRegistrationHelpFirstName {
            get {
                return ResourceManager.GetString("LoginRegistrationHelpFirstName", resourceCulture);
            }
        }
        
        public static string LoginRegistrationHelpLastName {
            get {
                return ResourceManager.GetString("LoginRegistrationHelpLastName", resourceCulture);
            }
        }
        
        public static string LoginRegistrationHelpPassword {
            get {
                return ResourceManager.GetString("LoginRegistrationHelpPassword", resourceCulture);
            }
        }
        
        public static string LoginRegistrationHelpPasswordConfirmation {
            get {
                return ResourceManager.GetString("LoginRegistrationHelpPasswordConfirmation", resourceCulture);
            }
        }
        
        public static string LoginRegistrationHelpUserName {
            get {
                return ResourceManager.GetString("LoginRegistrationHelpUserName", resourceCulture);
            }
        }
        
        public static string LoginRegistrationLastNameEmpty {
            get {
                return ResourceManager.GetString("LoginRegistrationLastNameEmpty", resourceCulture);
            }
        }
        
        public static string LoginRegistrationLastNameIsInvalid {
            get {
                return ResourceManager.GetString("LoginRegistrationLastNameIsInvalid", resourceCulture);
            }
        }
        
        public static string LoginRegistrationManageOnline {
            get {
                return ResourceManager.GetString("LoginRegistrationManageOnline", resourceCulture);
            }
        }
        
        public static string LoginRegistrationManageOnlineToolTip {
            get {
                return ResourceManager.GetString("LoginRegistrationManageOnlineToolTip", resourceCulture);
            }
        }
        
        public static string LoginRegistrationManageOnlineURL {
            get {
                return ResourceManager.GetString("LoginRegistrationManageOnlineURL", resourceCulture);
            }
        }
        
        public static string LoginRegistrationPasswordConfirmationEmpty {
            get {
                return ResourceManager.GetString("LoginRegistrationPasswordConfirmationEmpty", resourceCulture);
            }
        }
        
        public static string LoginRegistrationPasswordEmpty {
            get {
                return ResourceManager.GetString("LoginRegistrationPasswordEmpty", resourceCulture);
            }
        }
        
        public static string LoginRegistrationPasswordIsInvalid {
            get {
                return ResourceManager.GetString("LoginRegistrationPasswordIsInvalid", resourceCulture);
            }
        }
        
        public static string LoginRegistrationPostSignUpText {
            get {
                return ResourceManager.GetString("LoginRegistrationPostSignUpText", resourceCulture);
            }
        }
        
        public static string LoginRegistrationTitle {
            get {
                return ResourceManager.GetString("LoginRegistrationTitle", resourceCulture);
            }
        }
        
        public static string LoginRegistrationUnicodeCharacterExist {
            get {
                return ResourceManager.GetString("LoginRegistrationUnicodeCharacterExist", resourceCulture);
            }
        }
        
        public static string LoginRegistrationUserNameEmpty {
            get {
                return ResourceManager.GetString("LoginRegistrationUserNameEmpty", resourceCulture);
            }
        }
        
        public static string LoginRegistrationUserNameIsInvalid {
            get {
                return ResourceManager.GetString("LoginRegistrationUserNameIsInvalid", resourceCulture);
            }
        }
        
        public static string MainWindowDefaultProjectFile {
            get {
                return ResourceManager.GetString("MainWindowDefaultProjectFile", resourceCulture);
            }
        }
        
        public static string ManualAddPathToolTip {
            get {
                return ResourceManager.GetString("ManualAddPathToolTip", resourceCulture);
            }
        }
        
        public static string MaxProfilesPerMigration {
            get {
                return ResourceManager.GetString("MaxProfilesPerMigration", resourceCulture);
            }
        }
        
        public static string MenuApplications {
            get {
                return ResourceManager.GetString("MenuApplications", resourceCulture);
            }
        }
        
        public static string MenuSource {
            get {
                return ResourceManager.GetString("MenuSource", resourceCulture);
            }
        }
        
        public static string MenuTarget {
            get {
                return ResourceManager.GetString("MenuTarget", resourceCulture);
            }
        }
        
        public static string MenuToolsPMAppMon {
            get {
                return ResourceManager.GetString("MenuToolsPMAppMon", resourceCulture);
            }
        }
        
        public static string MessageBoxExpired {
            get {
                return ResourceManager.GetString("MessageBoxExpired", resourceCulture);
            }
        }
        
        public static string MigrationActive {
            get {
                return ResourceManager.GetString("MigrationActive", resourceCulture);
            }
        }
        
        public static string MigrationCanceled {
            get {
                return ResourceManager.GetString("MigrationCanceled", resourceCulture);
            }
        }
        
        public static string MigrationQueryStop {
            get {
                return ResourceManager.GetString("MigrationQueryStop", resourceCulture);
            }
        }
        
        public static string MigrationStartStartBottom {
            get {
                return ResourceManager.GetString("MigrationStartStartBottom", resourceCulture);
            }
        }
        
        public static string MigrationStartStopBottom {
            get {
                return ResourceManager.GetString("MigrationStartStopBottom", resourceCulture);
            }
        }
        
        public static string MigrationStartValidateParametersBottom {
            get {
                return ResourceManager.GetString("MigrationStartValidateParametersBottom", resourceCulture);
            }
        }
        
        public static string MigrationTimeNoData {
            get {
                return ResourceManager.GetString("MigrationTimeNoData", resourceCulture);
            }
        }
        
        public static string NetAccountStatusFailed {
            get {
                return ResourceManager.GetString("NetAccountStatusFailed", resourceCulture);
            }
        }
        
        public static string NetAccountStatusNotActive {
            get {
                return ResourceManager.GetString("NetAccountStatusNotActive", resourceCulture);
            }
        }
        
        public static string NetAuthFailed {
            get {
                return ResourceManager.GetString("NetAuthFailed", resourceCulture);
            }
        }
        
        public static string NetBadResponse {
            get {
                return ResourceManager.GetString("NetBadResponse", resourceCulture);
            }
        }
        
        public static string NetBrowserStartFailed {
            get {
                return ResourceManager.GetString("NetBrowserStartFailed", resourceCulture);
            }
        }
        
        public static string NetGetACSFilesFailed {
            get {
                return ResourceManager.GetString("NetGetACSFilesFailed", resourceCulture);
            }
        }
        
        public static string NetGetACSListFailed {
            get {
                return ResourceManager.GetString("NetGetACSListFailed", resourceCulture);
            }
        }
        
        public static string NetNoConnection {
            get {
                return ResourceManager.GetString("NetNoConnection", resourceCulture);
            }
        }
        
        public static string NetPMUpdateAvailable {
            get {
                return ResourceManager.GetString("NetPMUpdateAvailable", resourceCulture);
            }
        }
        
        public static string NetPMUpdateNotFound {
            get {
                return ResourceManager.GetString("NetPMUpdateNotFound", resourceCulture);
            }
        }
        
        public static string NetRegisterFailed {
            get {
                return ResourceManager.GetString("NetRegisterFailed", resourceCulture);
            }
        }
        
        public static string NetRegisterFailedEmailExists {
            get {
                return ResourceManager.GetString("NetRegisterFailedEmailExists", resourceCulture);
            }
        }
        
        public static string NetRegisterFailedEmailNotComp {
            get {
                return ResourceManager.GetString("NetRegisterFailedEmailNotComp", resourceCulture);
            }
        }
        
        public static string NetRegisterFailedPassNotComp {
            get {
                return ResourceManager.GetString("NetRegisterFailedPassNotComp", resourceCulture);
            }
        }
        
        public static string NetRegisterFailedReason {
            get {
                return ResourceManager.GetString("NetRegisterFailedReason", resourceCulture);
            }
        }
        
        public static string NetRegisterFailedUNameExists {
            get {
                return ResourceManager.GetString("NetRegisterFailedUNameExists", resourceCulture);
            }
        }
        
        public static string NetRegisterFailedUNameNotComp {
            get {
                return ResourceManager.GetString("NetRegisterFailedUNameNotComp", resourceCulture);
            }
        }
        
        public static string NetRequestTimeout {
            get {
                return ResourceManager.GetString("NetRequestTimeout", resourceCulture);
            }
        }
        
        public static string NetSerialCheckInvalid {
            get {
                return ResourceManager.GetString("NetSerialCheckInvalid", resourceCulture);
            }
        }
        
        public static string NetSerialStatusBanned {
            get {
                return ResourceManager.GetString("NetSerialStatusBanned", resourceCulture);
            }
        }
        
        public static string NetSerialStatusDeactivated {
            get {
                return ResourceManager.GetString("NetSerialStatusDeactivated", resourceCulture);
            }
        }
        
        public static string NetSerialStatusExpired {
            get {
                return ResourceManager.GetString("NetSerialStatusExpired", resourceCulture);
            }
        }
        
        public static string NetSerialStatusGeneralError {
            get {
                return ResourceManager.GetString("NetSerialStatusGeneralError", resourceCulture);
            }
        }
        
        public static string NetSerialStatusUnknown {
            get {
                return ResourceManager.GetString("NetSerialStatusUnknown", resourceCulture);
            }
        }
        
        public static string NetSettingsACSUpdate {
            get {
                return ResourceManager.GetString("NetSettingsACSUpdate", resourceCulture);
            }
        }
        
        public static string NetSettingsEnterVendorsProductsDownloadPath {
            get {
                return ResourceManager.GetString("NetSettingsEnterVendorsProductsDownloadPath", resourceCulture);
            }
        }
        
        public static string NetSettingsHeadlineMain {
            get {
                return ResourceManager.GetString("NetSettingsHeadlineMain", resourceCulture);
            }
        }
        
        public static string NetSettingsIntervalError {
            get {
                return ResourceManager.GetString("NetSettingsIntervalError", resourceCulture);
            }
        }
        
        public static string NetSettingsPMUpdate {
            get {
                return ResourceManager.GetString("NetSettingsPMUpdate", resourceCulture);
            }
        }
        
        public static string NetSettingsPMUpdateAskUser {
            get {
                return ResourceManager.GetString("NetSettingsPMUpdateAskUser", resourceCulture);
            }
        }
        
        public static string NetSettingsPMUpdateAskUserToolTip {
            get {
                return ResourceManager.GetString("NetSettingsPMUpdateAskUserToolTip", resourceCulture);
            }
        }
        
        public static string NetSettingsPMUpdateNever {
            get {
                return ResourceManager.GetString("NetSettingsPMUpdateNever", resourceCulture);
            }
        }
        
        public static string NetSettingsPMUpdateNeverToolTip {
            get {
                return ResourceManager.GetString("NetSettingsPMUpdateNeverToolTip", resourceCulture);
            }
        }
        
        public static string NetSettingsUpdateAutomatic {
            get {
                return ResourceManager.GetString("NetSettingsUpdateAutomatic", resourceCulture);
            }
        }
        
        public static string NetSettingsUpdateAutomaticToolTip {
            get {
                return ResourceManager.GetString("NetSettingsUpdateAutomaticToolTip", resourceCulture);
            }
        }
        
        public static string NetSettingsUpdateHeader {
            get {
                return ResourceManager.GetString("NetSettingsUpdateHeader", resourceCulture);
            }
        }
        
        public static string NetSettingsUpdateInterval {
            get {
                return ResourceManager.GetString("NetSettingsUpdateInterval", resourceCulture);
            }
        }
        
        public static string NetSettingsUpdateIntervalHeader {
            get {
                return ResourceManager.GetString("NetSettingsUpdateIntervalHeader", resourceCulture);
            }
        }
        
        public static string NetSettingsUpdateNever {
            get {
                return ResourceManager.GetString("NetSettingsUpdateNever", resourceCulture);
            }
        }
        
        public static string NetSettingsUpdateNeverToolTip {
            get {
                return ResourceManager.GetString("NetSettingsUpdateNeverToolTip", resourceCulture);
            }
        }
        
        public static string NetSettingsUpdateTimeStampFailed {
            get {
                return ResourceManager.GetString("NetSettingsUpdateTimeStampFailed", resourceCulture);
            }
        }
        
        public static string NetSettingsUpdateYesAsk {
            get {
                return ResourceManager.GetString("NetSettingsUpdateYesAsk", resourceCulture);
            }
        }
        
        public static string NetSettingsUpdateYesAskToolTip {
            get {
                return ResourceManager.GetString("NetSettingsUpdateYesAskToolTip", resourceCulture);
            }
        }
        
        public static string NetSettingsVendorsAndProductsUpdateHeader {
            get {
                return ResourceManager.GetString("NetSettingsVendorsAndProductsUpdateHeader", resourceCulture);
            }
        }
        
        public static string NetSettingsVendorsProductsDir {
            get {
                return ResourceManager.GetString("NetSettingsVendorsProductsDir", resourceCulture);
            }
        }
        
        public static string NetThreadCanceled {
            get {
                return ResourceManager.GetString("NetThreadCanceled", resourceCulture);
            }
        }
        
        public static string New {
            get {
                return ResourceManager.GetString("New", resourceCulture);
            }
        }
        
        public static string NewACSDefinitionCreated {
            get {
                return ResourceManager.GetString("NewACSDefinitionCreated", resourceCulture);
            }
        }
        
        public static string No {
            get {
                return ResourceManager.GetString("No", resourceCulture);
            }
        }
        
        public static string NoInternetConnection {
            get {
                return ResourceManager.GetString("NoInternetConnection", resourceCulture);
            }
        }
        
        public static string OptionsDialogTitle {
            get {
                return ResourceManager.GetString("OptionsDialogTitle", resourceCulture);
            }
        }
        
        public static string OptionsGroupSettings {
            get {
                return ResourceManager.GetString("OptionsGroupSettings", resourceCulture);
            }
        }
        
        public static string OptionsLogfileHeadline {
            get {
                return ResourceManager.GetString("OptionsLogfileHeadline", resourceCulture);
            }
        }
        
        public static string OptionsMenuGeneral {
            get {
                return ResourceManager.GetString("OptionsMenuGeneral", resourceCulture);
            }
        }
        
        public static string OptionsMenuLogFile {
            get {
                return ResourceManager.GetString("OptionsMenuLogFile", resourceCulture);
            }
        }
        
        public static string OptionsMenuUpdates {
            get {
                return ResourceManager.GetString("OptionsMenuUpdates", resourceCulture);
            }
        }
        
        public static string ProfileManualAddCaption {
            get {
                return ResourceManager.GetString("ProfileManualAddCaption", resourceCulture);
            }
        }
        
        public static string ProfileManualAddPath {
            get {
                return ResourceManager.GetString("ProfileManualAddPath", resourceCulture);
            }
        }
        
        public static string ProfileManualHeader {
            get {
                return ResourceManager.GetString("ProfileManualHeader", resourceCulture);
            }
        }
        
        public static string ProfileMigrationTimeAverage {
            get {
                return ResourceManager.GetString("ProfileMigrationTimeAverage", resourceCulture);
            }
        }
        
        public static string ProfileMigrationTimeMax {
            get {
                return ResourceManager.GetString("ProfileMigrationTimeMax", resourceCulture);
            }
        }
        
        public static string ProfileMigrationTimeMin {
            get {
                return ResourceManager.GetString("ProfileMigrationTimeMin", resourceCulture);
            }
        }
        
        public static string ProfilesADVariablesHeaderValue {
            get {
                return ResourceManager.GetString("ProfilesADVariablesHeaderValue", resourceCulture);
            }
        }
        
        public static string ProfilesADVariablesHeaderVariable {
            get {
                return ResourceManager.GetString("ProfilesADVariablesHeaderVariable", resourceCulture);
            }
        }
        
        public static string ProfilesConflictHandling {
            get {
                return ResourceManager.GetString("ProfilesConflictHandling", resourceCulture);
            }
        }
        
        public static string ProfilesDescriptionDetermine {
            get {
                return ResourceManager.GetString("ProfilesDescriptionDetermine", resourceCulture);
            }
        }
        
        public static string ProfilesDescriptionMain {
            get {
                return ResourceManager.GetString("ProfilesDescriptionMain", resourceCulture);
            }
        }
        
        public static string ProfilesDialogHeaderDefaultProfile {
            get {
                return ResourceManager.GetString("ProfilesDialogHeaderDefaultProfile", resourceCulture);
            }
        }
        
        public static string ProfilesDialogHeaderShare {
            get {
                return ResourceManager.GetString("ProfilesDialogHeaderShare", resourceCulture);
            }
        }
        
        public static string ProfilesDialogHeaderTargetPath {
            get {
                return ResourceManager.GetString("ProfilesDialogHeaderTargetPath", resourceCulture);
            }
        }
        
        public static string ProfilesDoNotSetOwnerSelectedWarning {
            get {
                return ResourceManager.GetString("ProfilesDoNotSetOwnerSelectedWarning", resourceCulture);
            }
        }
        
        public static string ProfilesDoNotSetProfileOwner {
            get {
                return ResourceManager.GetString("ProfilesDoNotSetProfileOwner", resourceCulture);
            }
        }
        
        public static string ProfilesHeadlineDefaultProfile {
            get {
                return ResourceManager.GetString("ProfilesHeadlineDefaultProfile", resourceCulture);
            }
        }
        
        public static string ProfilesHeadlineMain {
            get {
                return ResourceManager.GetString("ProfilesHeadlineMain", resourceCulture);
            }
        }
        
        public static string ProfilesHeadlineSourceProfiles {
            get {
                return ResourceManager.GetString("ProfilesHeadlineSourceProfiles", resourceCulture);
            }
        }
        
        public static string ProfilesHeadlineTargetPath {
            get {
                return ResourceManager.GetString("ProfilesHeadlineTargetPath", resourceCulture);
            }
        }
        
        public static string ProfilesListViewHeaderCount {
            get {
                return ResourceManager.GetString("ProfilesListViewHeaderCount", resourceCulture);
            }
        }
        
        public static string ProfilesListViewHeaderPath {
            get {
                return ResourceManager.GetString("ProfilesListViewHeaderPath", resourceCulture);
            }
        }
        
        public static string ProfilesListViewHeaderRemove {
            get {
                return ResourceManager.GetString("ProfilesListViewHeaderRemove", resourceCulture);
            }
        }
        
        public static string ProfilesListViewHeaderType {
            get {
                return ResourceManager.GetString("ProfilesListViewHeaderType", resourceCulture);
            }
        }
        
        public static string ProfilesListViewHeaderUseRDSPath {
            get {
                return ResourceManager.GetString("ProfilesListViewHeaderUseRDSPath", resourceCulture);
            }
        }
        
        public static string ProfilesListViewHeaderUseRDSPathToolTip {
            get {
                return ResourceManager.GetString("ProfilesListViewHeaderUseRDSPathToolTip", resourceCulture);
            }
        }
        
        public static string ProfilesPerMigrationAppendix {
            get {
                return ResourceManager.GetString("ProfilesPerMigrationAppendix", resourceCulture);
            }
        }
        
        public static string ProfilesSelectComputerName {
            get {
                return ResourceManager.GetString("ProfilesSelectComputerName", resourceCulture);
            }
        }
        
        public static string ProfilesSelectDefaultProfilePath {
            get {
                return ResourceManager.GetString("ProfilesSelectDefaultProfilePath", resourceCulture);
            }
        }
        
        public static string ProfilesSourceDirIsMoreGeneral {
            get {
                return ResourceManager.GetString("ProfilesSourceDirIsMoreGeneral", resourceCulture);
            }
        }
        
        public static string ProfilesSourceDirParentFound {
            get {
                return ResourceManager.GetString("ProfilesSourceDirParentFound", resourceCulture);
            }
        }
        
        public static string ProfilesSourceListViewOverlay {
            get {
                return ResourceManager.GetString("ProfilesSourceListViewOverlay", resourceCulture);
            }
        }
        
        public static string ProfilesSourceManualAddButton {
            get {
                return ResourceManager.GetString("ProfilesSourceManualAddButton", resourceCulture);
            }
        }
        
        public static string ProfilesSourceOUAddButton {
            get {
                return ResourceManager.GetString("ProfilesSourceOUAddButton", resourceCulture);
            }
        }
        
        public static string ProfilesSourcesContextMenuAddOU {
            get {
                return ResourceManager.GetString("ProfilesSourcesContextMenuAddOU", resourceCulture);
            }
        }
        
        public static string ProfilesSourcesContextMenuAddOUToolTip {
            get {
                return ResourceManager.GetString("ProfilesSourcesContextMenuAddOUToolTip", resourceCulture);
            }
        }
        
        public static string ProfilesSourcesContextMenuAddShare {
            get {
                return ResourceManager.GetString("ProfilesSourcesContextMenuAddShare", resourceCulture);
            }
        }
        
        public static string ProfilesSourcesContextMenuAddShareToolTip {
            get {
                return ResourceManager.GetString("ProfilesSourcesContextMenuAddShareToolTip", resourceCulture);
            }
        }
        
        public static string ProfilesSourcesContextMenuExpand {
            get {
                return ResourceManager.GetString("ProfilesSourcesContextMenuExpand", resourceCulture);
            }
        }
        
        public static string ProfilesSourcesContextMenuExpandToolTip {
            get {
                return ResourceManager.GetString("ProfilesSourcesContextMenuExpandToolTip", resourceCulture);
            }
        }
        
        public static string ProfilesSourcesContextMenuRemove {
            get {
                return ResourceManager.GetString("ProfilesSourcesContextMenuRemove", resourceCulture);
            }
        }
        
        public static string ProfilesSourcesContextMenuRemoveToolTip {
            get {
                return ResourceManager.GetString("ProfilesSourcesContextMenuRemoveToolTip", resourceCulture);
            }
        }
        
        public static string ProfilesSourceShareAddButton {
            get {
                return ResourceManager.GetString("ProfilesSourceShareAddButton", resourceCulture);
            }
        }
        
        public static string ProfilesTargetPathNotSet {
            get {
                return ResourceManager.GetString("ProfilesTargetPathNotSet", resourceCulture);
            }
        }
        
        public static string ProfilesTargetProfileArchitecture {
            get {
                return ResourceManager.GetString("ProfilesTargetProfileArchitecture", resourceCulture);
            }
        }
        
        public static string ProfilesTargetProfileArchitectureNotSet {
            get {
                return ResourceManager.GetString("ProfilesTargetProfileArchitectureNotSet", resourceCulture);
            }
        }
        
        public static string ProfilesTargetProfileArchitectureToolTip {
            get {
                return ResourceManager.GetString("ProfilesTargetProfileArchitectureToolTip", resourceCulture);
            }
        }
        
        public static string ProfilesTargetProfilePathDefaultContent {
            get {
                return ResourceManager.GetString("ProfilesTargetProfilePathDefaultContent", resourceCulture);
            }
        }
        
        public static string ProfilesTargetProfilePathLabel {
            get {
                return ResourceManager.GetString("ProfilesTargetProfilePathLabel", resourceCulture);
            }
        }
        
        public static string ProfilesTargetProgramFilesDir {
            get {
                return ResourceManager.GetString("ProfilesTargetProgramFilesDir", resourceCulture);
            }
        }
        
        public static string ProfilesTargetProgramFilesDirToolTip {
            get {
                return ResourceManager.GetString("ProfilesTargetProgramFilesDirToolTip", resourceCulture);
            }
        }
        
        public static string ProfilesTargetUPM {
            get {
                return ResourceManager.GetString("ProfilesTargetUPM", resourceCulture);
            }
        }
        
        public static string ProfilesTargetUPMUseSourcePath {
            get {
                return ResourceManager.GetString("ProfilesTargetUPMUseSourcePath", resourceCulture);
            }
        }
        
        public static string ProfilesTargetUserProfilesDir {
            get {
                return ResourceManager.GetString("ProfilesTargetUserProfilesDir", resourceCulture);
            }
        }
        
        public static string ProfilesTargetUserProfilesDirToolTip {
            get {
                return ResourceManager.GetString("ProfilesTargetUserProfilesDirToolTip", resourceCulture);
            }
        }
        
        public static string ProfilesTargetWindowsDir {
            get {
                return ResourceManager.GetString("ProfilesTargetWindowsDir", resourceCulture);
            }
        }
        
        public static string ProfilesTargetWindowsDirToolTip {
            get {
                return ResourceManager.GetString("ProfilesTargetWindowsDirToolTip", resourceCulture);
            }
        }
        
        public static string ProfilesUpdateUser {
            get {
                return ResourceManager.GetString("ProfilesUpdateUser", resourceCulture);
            }
        }
        
        public static string ProfilesUpdateUserWarning {
            get {
                return ResourceManager.GetString("ProfilesUpdateUserWarning", resourceCulture);
            }
        }
        
        public static string ProfilesUseRDSPath {
            get {
                return ResourceManager.GetString("ProfilesUseRDSPath", resourceCulture);
            }
        }
        
        public static string ProfilesUseSourcePathWarning {
            get {
                return ResourceManager.GetString("ProfilesUseSourcePathWarning", resourceCulture);
            }
        }
        
        public static string ProjectFileDialogFilter {
            get {
                return ResourceManager.GetString("ProjectFileDialogFilter", resourceCulture);
            }
        }
        
        public static string ProjectLoadFailed {
            get {
                return ResourceManager.GetString("ProjectLoadFailed", resourceCulture);
            }
        }
        
        public static string ProjectNotSaved {
            get {
                return ResourceManager.GetString("ProjectNotSaved", resourceCulture);
            }
        }
        
        public static string RegisterUser {
            get {
                return ResourceManager.GetString("RegisterUser", resourceCulture);
            }
        }
        
        public static string RemainingMigrationTime {
            get {
                return ResourceManager.GetString("RemainingMigrationTime", resourceCulture);
            }
        }
        
        public static string RemainingMigrationTimeNotEnoughData {
            get {
                return ResourceManager.GetString("RemainingMigrationTimeNotEnoughData", resourceCulture);
            }
        }
        
        public static string RemoveLicenseKey {
            get {
                return ResourceManager.GetString("RemoveLicenseKey", resourceCulture);
            }
        }
        
        public static string RibbonBackstageExit {
            get {
                return ResourceManager.GetString("RibbonBackstageExit", resourceCulture);
            }
        }
        
        public static string RibbonBackstageExitTooltip {
            get {
                return ResourceManager.GetString("RibbonBackstageExitTooltip", resourceCulture);
            }
        }
        
        public static string RibbonBackstageOptions {
            get {
                return ResourceManager.GetString("RibbonBackstageOptions", resourceCulture);
            }
        }
        
        public static string RibbonBackstageOptionsTooltip {
            get {
                return ResourceManager.GetString("RibbonBackstageOptionsTooltip", resourceCulture);
            }
        }
        
        public static string RibbonBackstageProjectLoad {
            get {
                return ResourceManager.GetString("RibbonBackstageProjectLoad", resourceCulture);
            }
        }
        
        public static string RibbonBackstageProjectLoadTooltip {
            get {
                return ResourceManager.GetString("RibbonBackstageProjectLoadTooltip", resourceCulture);
            }
        }
        
        public static string RibbonBackstageProjectNew {
            get {
                return ResourceManager.GetString("RibbonBackstageProjectNew", resourceCulture);
            }
        }
        
        public static string RibbonBackstageProjectNewTooltip {
            get {
                return ResourceManager.GetString("RibbonBackstageProjectNewTooltip", resourceCulture);
            }
        }
        
        public static string RibbonBackstageProjectSave {
            get {
                return ResourceManager.GetString("RibbonBackstageProjectSave", resourceCulture);
            }
        }
        
        public static string RibbonBackstageProjectSaveAs {
            get {
                return ResourceManager.GetString("RibbonBackstageProjectSaveAs", resourceCulture);
            }
        }
        
        public static string RibbonBackstageProjectSaveAsTooltip {
            get {
                return ResourceManager.GetString("RibbonBackstageProjectSaveAsTooltip", resourceCulture);
            }
        }
        
        public static string RibbonBackstageProjectSaveTooltip {
            get {
                return ResourceManager.GetString("RibbonBackstageProjectSaveTooltip", resourceCulture);
            }
        }
        
        public static string RibbonCollectorACSFilesFooter {
            get {
                return ResourceManager.GetString("RibbonCollectorACSFilesFooter", resourceCulture);
            }
        }
        
        public static string RibbonCollectorACSFunctions {
            get {
                return ResourceManager.GetString("RibbonCollectorACSFunctions", resourceCulture);
            }
        }
        
        public static string RibbonCollectorContextualTab {
            get {
                return ResourceManager.GetString("RibbonCollectorContextualTab", resourceCulture);
            }
        }
        
        public static string RibbonCollectorDelete {
            get {
                return ResourceManager.GetString("RibbonCollectorDelete", resourceCulture);
            }
        }
        
        public static string RibbonCollectorEditACS {
            get {
                return ResourceManager.GetString("RibbonCollectorEditACS", resourceCulture);
            }
        }
        
        public static string RibbonCollectorExport {
            get {
                return ResourceManager.GetString("RibbonCollectorExport", resourceCulture);
            }
        }
        
        public static string RibbonCollectorImport {
            get {
                return ResourceManager.GetString("RibbonCollectorImport", resourceCulture);
            }
        }
        
        public static string RibbonCollectorNewACS {
            get {
                return ResourceManager.GetString("RibbonCollectorNewACS", resourceCulture);
            }
        }
        
        public static string RibbonCollectorRename {
            get {
                return ResourceManager.GetString("RibbonCollectorRename", resourceCulture);
            }
        }
        
        public static string RibbonCollectorUpdate {
            get {
                return ResourceManager.GetString("RibbonCollectorUpdate", resourceCulture);
            }
        }
        
        public static string RibbonEditorFileDiscard {
            get {
                return ResourceManager.GetString("RibbonEditorFileDiscard", resourceCulture);
            }
        }
        
        public static string RibbonEditorFileFooter {
            get {
                return ResourceManager.GetString("RibbonEditorFileFooter", resourceCulture);
            }
        }
        
        public static string RibbonEditorFileSave {
            get {
                return ResourceManager.GetString("RibbonEditorFileSave", resourceCulture);
            }
        }
        
        public static string RibbonEditorProfileCurrentUser {
            get {
                return ResourceManager.GetString("RibbonEditorProfileCurrentUser", resourceCulture);
            }
        }
        
        public static string RibbonEditorProfileDifferentUser {
            get {
                return ResourceManager.GetString("RibbonEditorProfileDifferentUser", resourceCulture);
            }
        }
        
        public static string RibbonEditorProfileFooter {
            get {
                return ResourceManager.GetString("RibbonEditorProfileFooter", resourceCulture);
            }
        }
        
        public static string RibbonEditorTab {
            get {
                return ResourceManager.GetString("RibbonEditorTab", resourceCulture);
            }
        }
        
        public static string RibbonHeaderLoggingIn {
            get {
                return ResourceManager.GetString("RibbonHeaderLoggingIn", resourceCulture);
            }
        }
        
        public static string RibbonHeaderLogin {
            get {
                return ResourceManager.GetString("RibbonHeaderLogin", resourceCulture);
            }
        }
        
        public static string RibbonHeaderLoginToolTip {
            get {
                return ResourceManager.GetString("RibbonHeaderLoginToolTip", resourceCulture);
            }
        }
        
        public static string RibbonHeaderRegisteredUser {
            get {
                return ResourceManager.GetString("RibbonHeaderRegisteredUser", resourceCulture);
            }
        }
        
        public static string RibbonLicenses {
            get {
                return ResourceManager.GetString("RibbonLicenses", resourceCulture);
            }
        }
        
        public static string RibbonLoginRegistration {
            get {
                return ResourceManager.GetString("RibbonLoginRegistration", resourceCulture);
            }
        }
        
        public static string RibbonStartHomeFooter {
            get {
                return ResourceManager.GetString("RibbonStartHomeFooter", resourceCulture);
            }
        }
        
        public static string RibbonStartHomeHome {
            get {
                return ResourceManager.GetString("RibbonStartHomeHome", resourceCulture);
            }
        }
        
        public static string RibbonStartMigrationApplications {
            get {
                return ResourceManager.GetString("RibbonStartMigrationApplications", resourceCulture);
            }
        }
        
        public static string RibbonStartMigrationFooter {
            get {
                return ResourceManager.GetString("RibbonStartMigrationFooter", resourceCulture);
            }
        }
        
        public static string RibbonStartMigrationSource {
            get {
                return ResourceManager.GetString("RibbonStartMigrationSource", resourceCulture);
            }
        }
        
        public static string RibbonStartMigrationTarget {
            get {
                return ResourceManager.GetString("RibbonStartMigrationTarget", resourceCulture);
            }
        }
        
        public static string RibbonStartOptionsFooter {
            get {
                return ResourceManager.GetString("RibbonStartOptionsFooter", resourceCulture);
            }
        }
        
        public static string RibbonStartOptionsShowLogfile {
            get {
                return ResourceManager.GetString("RibbonStartOptionsShowLogfile", resourceCulture);
            }
        }
        
        public static string RibbonStartTab {
            get {
                return ResourceManager.GetString("RibbonStartTab", resourceCulture);
            }
        }
        
        public static string RibbonStartToolsFooter {
            get {
                return ResourceManager.GetString("RibbonStartToolsFooter", resourceCulture);
            }
        }
        
        public static string RibbonToolTipApplications {
            get {
                return ResourceManager.GetString("RibbonToolTipApplications", resourceCulture);
            }
        }
        
        public static string RibbonToolTipCollectorDelete {
            get {
                return ResourceManager.GetString("RibbonToolTipCollectorDelete", resourceCulture);
            }
        }
        
        public static string RibbonToolTipCollectorEditACS {
            get {
                return ResourceManager.GetString("RibbonToolTipCollectorEditACS", resourceCulture);
            }
        }
        
        public static string RibbonToolTipCollectorExport {
            get {
                return ResourceManager.GetString("RibbonToolTipCollectorExport", resourceCulture);
            }
        }
        
        public static string RibbonToolTipCollectorImport {
            get {
                return ResourceManager.GetString("RibbonToolTipCollectorImport", resourceCulture);
            }
        }
        
        public static string RibbonToolTipCollectorNewACS {
            get {
                return ResourceManager.GetString("RibbonToolTipCollectorNewACS", resourceCulture);
            }
        }
        
        public static string RibbonToolTipCollectorRefresh {
            get {
                return ResourceManager.GetString("RibbonToolTipCollectorRefresh", resourceCulture);
            }
        }
        
        public static string RibbonToolTipCollectorRename {
            get {
                return ResourceManager.GetString("RibbonToolTipCollectorRename", resourceCulture);
            }
        }
        
        public static string RibbonToolTipCollectorUpdate {
            get {
                return ResourceManager.GetString("RibbonToolTipCollectorUpdate", resourceCulture);
            }
        }
        
        public static string RibbonToolTipEditorCurrentUser {
            get {
                return ResourceManager.GetString("RibbonToolTipEditorCurrentUser", resourceCulture);
            }
        }
        
        public static string RibbonToolTipEditorDifferentUser {
            get {
                return ResourceManager.GetString("RibbonToolTipEditorDifferentUser", resourceCulture);
            }
        }
        
        public static string RibbonToolTipEditorDiscard {
            get {
                return ResourceManager.GetString("RibbonToolTipEditorDiscard", resourceCulture);
            }
        }
        
        public static string RibbonToolTipEditorPMAppMon {
            get {
                return ResourceManager.GetString("RibbonToolTipEditorPMAppMon", resourceCulture);
            }
        }
        
        public static string RibbonToolTipEditorSave {
            get {
                return ResourceManager.GetString("RibbonToolTipEditorSave", resourceCulture);
            }
        }
        
        public static string RibbonToolTipHome {
            get {
                return ResourceManager.GetString("RibbonToolTipHome", resourceCulture);
            }
        }
        
        public static string RibbonToolTipLicenses {
            get {
                return ResourceManager.GetString("RibbonToolTipLicenses", resourceCulture);
            }
        }
        
        public static string RibbonToolTipLoginRegistration {
            get {
                return ResourceManager.GetString("RibbonToolTipLoginRegistration", resourceCulture);
            }
        }
        
        public static string RibbonToolTipShowLogFile {
            get {
                return ResourceManager.GetString("RibbonToolTipShowLogFile", resourceCulture);
            }
        }
        
        public static string RibbonToolTipSource {
            get {
                return ResourceManager.GetString("RibbonToolTipSource", resourceCulture);
            }
        }
        
        public static string RibbonToolTipStart {
            get {
                return ResourceManager.GetString("RibbonToolTipStart", resourceCulture);
            }
        }
        
        public static string SavingSettingsFailed {
            get {
                return ResourceManager.GetString("SavingSettingsFailed", resourceCulture);
            }
        }
        
        public static string pririvoACSLibrary {
            get {
                return ResourceManager.GetString("pririvoACSLibrary", resourceCulture);
            }
        }
        
        public static string SettingsDialogHeaderApplicationSettingsPath {
            get {
                return ResourceManager.GetString("SettingsDialogHeaderApplicationSettingsPath", resourceCulture);
            }
        }
        
        public static string SettingsDialogHeaderVendorsProductsPath {
            get {
                return ResourceManager.GetString("SettingsDialogHeaderVendorsProductsPath", resourceCulture);
            }
        }
        
        public static string StartDefaultProfile {
            get {
                return ResourceManager.GetString("StartDefaultProfile", resourceCulture);
            }
        }
        
        public static string StartHeaderDescription {
            get {
                return ResourceManager.GetString("StartHeaderDescription", resourceCulture);
            }
        }
        
        public static string StartHeaderProgressControl {
            get {
                return ResourceManager.GetString("StartHeaderProgressControl", resourceCulture);
            }
        }
        
        public static string StartMigrationExecutedBefore {
            get {
                return ResourceManager.GetString("StartMigrationExecutedBefore", resourceCulture);
            }
        }
        
        public static string StartPostScriptLabel {
            get {
                return ResourceManager.GetString("StartPostScriptLabel", resourceCulture);
            }
        }
        
        public static string StartPostScriptToolTip {
            get {
                return ResourceManager.GetString("StartPostScriptToolTip", resourceCulture);
            }
        }
        
        public static string StartPreScriptLabel {
            get {
                return ResourceManager.GetString("StartPreScriptLabel", resourceCulture);
            }
        }
        
        public static string StartPreScriptToolTip {
            get {
                return ResourceManager.GetString("StartPreScriptToolTip", resourceCulture);
            }
        }
        
        public static string StartScriptHeaderDescription {
            get {
                return ResourceManager.GetString("StartScriptHeaderDescription", resourceCulture);
            }
        }
        
        public static string StartStatusMigrationFailed {
            get {
                return ResourceManager.GetString("StartStatusMigrationFailed", resourceCulture);
            }
        }
        
        public static string StartSummaryApplication {
            get {
                return ResourceManager.GetString("StartSummaryApplication", resourceCulture);
            }
        }
        
        public static string StartSummaryContainsErrors {
            get {
                return ResourceManager.GetString("StartSummaryContainsErrors", resourceCulture);
            }
        }
        
        public static string StartSummaryContextMenuGoTo {
            get {
                return ResourceManager.GetString("StartSummaryContextMenuGoTo", resourceCulture);
            }
        }
        
        public static string StartSummaryContextMenuGoToToolTip {
            get {
                return ResourceManager.GetString("StartSummaryContextMenuGoToToolTip", resourceCulture);
            }
        }
        
        public static string StartSummaryDefaultProfileAsSource {
            get {
                return ResourceManager.GetString("StartSummaryDefaultProfileAsSource", resourceCulture);
            }
        }
        
        public static string StartSummaryDefaultProfileAsTarget {
            get {
                return ResourceManager.GetString("StartSummaryDefaultProfileAsTarget", resourceCulture);
            }
        }
        
        public static string StartSummaryDefaultProfileNotFound {
            get {
                return ResourceManager.GetString("StartSummaryDefaultProfileNotFound", resourceCulture);
            }
        }
        
        public static string StartSummaryDefaultProfileOk {
            get {
                return ResourceManager.GetString("StartSummaryDefaultProfileOk", resourceCulture);
            }
        }
        
        public static string StartSummaryDefaultProfilePathEmpty {
            get {
                return ResourceManager.GetString("StartSummaryDefaultProfilePathEmpty", resourceCulture);
            }
        }
        
        public static string StartSummaryDomainMachine {
            get {
                return ResourceManager.GetString("StartSummaryDomainMachine", resourceCulture);
            }
        }
        
        public static string StartSummaryDomainMembership {
            get {
                return ResourceManager.GetString("StartSummaryDomainMembership", resourceCulture);
            }
        }
        
        public static string StartSummaryDomainMembershipFailed {
            get {
                return ResourceManager.GetString("StartSummaryDomainMembershipFailed", resourceCulture);
            }
        }
        
        public static string StartSummaryDomainMembershipOK {
            get {
                return ResourceManager.GetString("StartSummaryDomainMembershipOK", resourceCulture);
            }
        }
        
        public static string StartSummaryHeaderApplications {
            get {
                return ResourceManager.GetString("StartSummaryHeaderApplications", resourceCulture);
            }
        }
        
        public static string StartSummaryHeaderDefaultProfile {
            get {
                return ResourceManager.GetString("StartSummaryHeaderDefaultProfile", resourceCulture);
            }
        }
        
        public static string StartSummaryHeaderSources {
            get {
                return ResourceManager.GetString("StartSummaryHeaderSources", resourceCulture);
            }
        }
        
        public static string StartSummaryHeaderTarget {
            get {
                return ResourceManager.GetString("StartSummaryHeaderTarget", resourceCulture);
            }
        }
        
        public static string StartSummaryNoApps {
            get {
                return ResourceManager.GetString("StartSummaryNoApps", resourceCulture);
            }
        }
        
        public static string StartSummaryNoSources {
            get {
                return ResourceManager.GetString("StartSummaryNoSources", resourceCulture);
            }
        }
        
        public static string StartSummarySelectedApp {
            get {
                return ResourceManager.GetString("StartSummarySelectedApp", resourceCulture);
            }
        }
        
        public static string StartSummarySourceItem {
            get {
                return ResourceManager.GetString("StartSummarySourceItem", resourceCulture);
            }
        }
        
        public static string StartSummarySourceItemOk {
            get {
                return ResourceManager.GetString("StartSummarySourceItemOk", resourceCulture);
            }
        }
        
        public static string StartSummarySourceItemWarning {
            get {
                return ResourceManager.GetString("StartSummarySourceItemWarning", resourceCulture);
            }
        }
        
        public static string StartSummaryStatusCountNoItems {
            get {
                return ResourceManager.GetString("StartSummaryStatusCountNoItems", resourceCulture);
            }
        }
        
        public static string StartSummaryStatusCountTotal {
            get {
                return ResourceManager.GetString("StartSummaryStatusCountTotal", resourceCulture);
            }
        }
        
        public static string StartSummaryStatusError {
            get {
                return ResourceManager.GetString("StartSummaryStatusError", resourceCulture);
            }
        }
        
        public static string StartSummaryStatusOk {
            get {
                return ResourceManager.GetString("StartSummaryStatusOk", resourceCulture);
            }
        }
        
        public static string StartSummaryStatusUnchecked {
            get {
                return ResourceManager.GetString("StartSummaryStatusUnchecked", resourceCulture);
            }
        }
        
        public static string StartSummaryStatusWarning {
            get {
                return ResourceManager.GetString("StartSummaryStatusWarning", resourceCulture);
            }
        }
        
        public static string StartSummaryTargetPathEmpty {
            get {
                return ResourceManager.GetString("StartSummaryTargetPathEmpty", resourceCulture);
            }
        }
        
        public static string StartSummaryTargetPathEmptyUseSourcePath {
            get {
                return ResourceManager.GetString("StartSummaryTargetPathEmptyUseSourcePath", resourceCulture);
            }
        }
        
        public static string StartSummaryTargetPathOk {
            get {
                return ResourceManager.GetString("StartSummaryTargetPathOk", resourceCulture);
            }
        }
        
        public static string StartSummaryTargetPathSetWithUseSourcePath {
            get {
                return ResourceManager.GetString("StartSummaryTargetPathSetWithUseSourcePath", resourceCulture);
            }
        }
        
        public static string StartSummaryTargetPathValidationFailed {
            get {
                return ResourceManager.GetString("StartSummaryTargetPathValidationFailed", resourceCulture);
            }
        }
        
        public static string StartSummaryTargetProfilePathEmpty {
            get {
                return ResourceManager.GetString("StartSummaryTargetProfilePathEmpty", resourceCulture);
            }
        }
        
        public static string StartSummaryTargetProfilePathEmptyOverwrite {
            get {
                return ResourceManager.GetString("StartSummaryTargetProfilePathEmptyOverwrite", resourceCulture);
            }
        }
        
        public static string StartSummaryTargetProfilePathEmptyRename {
            get {
                return ResourceManager.GetString("StartSummaryTargetProfilePathEmptyRename", resourceCulture);
            }
        }
        
        public static string StartSummaryTargetProfilePathEmptySkip {
            get {
                return ResourceManager.GetString("StartSummaryTargetProfilePathEmptySkip", resourceCulture);
            }
        }
        
        public static string StartSummaryTargetProfilePathNoSetOwnerPermissions {
            get {
                return ResourceManager.GetString("StartSummaryTargetProfilePathNoSetOwnerPermissions", resourceCulture);
            }
        }
        
        public static string StartSummaryTargetProfilePathNoWritePermission {
            get {
                return ResourceManager.GetString("StartSummaryTargetProfilePathNoWritePermission", resourceCulture);
            }
        }
        
        public static string StartSummaryTargetProfilePathSet {
            get {
                return ResourceManager.GetString("StartSummaryTargetProfilePathSet", resourceCulture);
            }
        }
        
        public static string StartSummaryTargetUPMOverwrite {
            get {
                return ResourceManager.GetString("StartSummaryTargetUPMOverwrite", resourceCulture);
            }
        }
        
        public static string StartSummaryTargetUPMRename {
            get {
                return ResourceManager.GetString("StartSummaryTargetUPMRename", resourceCulture);
            }
        }
        
        public static string StartSummaryTargetUPMSkip {
            get {
                return ResourceManager.GetString("StartSummaryTargetUPMSkip", resourceCulture);
            }
        }
        
        public static string StartSummaryTitle {
            get {
                return ResourceManager.GetString("StartSummaryTitle", resourceCulture);
            }
        }
        
        public static string StartSummaryWaitText {
            get {
                return ResourceManager.GetString("StartSummaryWaitText", resourceCulture);
            }
        }
        
        public static string StartTargetProfilePath {
            get {
                return ResourceManager.GetString("StartTargetProfilePath", resourceCulture);
            }
        }
        
        public static string StartTargetProfilePathSameAsSource {
            get {
                return ResourceManager.GetString("StartTargetProfilePathSameAsSource", resourceCulture);
            }
        }
        
        public static string StartTimeSummaryMigration {
            get {
                return ResourceManager.GetString("StartTimeSummaryMigration", resourceCulture);
            }
        }
        
        public static string StartTimeSummaryProfiles {
            get {
                return ResourceManager.GetString("StartTimeSummaryProfiles", resourceCulture);
            }
        }
        
        public static string SuccessfullyExportedLicensingSettings {
            get {
                return ResourceManager.GetString("SuccessfullyExportedLicensingSettings", resourceCulture);
            }
        }
        
        public static string SummaryNoCheckMethod {
            get {
                return ResourceManager.GetString("SummaryNoCheckMethod", resourceCulture);
            }
        }
        
        public static string TargetAppBitnessDefaultPath {
            get {
                return ResourceManager.GetString("TargetAppBitnessDefaultPath", resourceCulture);
            }
        }
        
        public static string TargetAppBitnessx64_64Bit {
            get {
                return ResourceManager.GetString("TargetAppBitnessx64_64Bit", resourceCulture);
            }
        }
        
        public static string TargetAppBitnessx86_32Bit {
            get {
                return ResourceManager.GetString("TargetAppBitnessx86_32Bit", resourceCulture);
            }
        }
        
        public static string TargetBitness_NoSelectionMade {
            get {
                return ResourceManager.GetString("TargetBitness_NoSelectionMade", resourceCulture);
            }
        }
        
        public static string TargetBitnessSameAsSource {
            get {
                return ResourceManager.GetString("TargetBitnessSameAsSource", resourceCulture);
            }
        }
        
        public static string TargetBitnessx64_64Bit {
            get {
                return ResourceManager.GetString("TargetBitnessx64_64Bit", resourceCulture);
            }
        }
        
        public static string TargetBitnessx86_32Bit {
            get {
                return ResourceManager.GetString("TargetBitnessx86_32Bit", resourceCulture);
            }
        }
        
        public static string TargetConflictHandlingOverwrite {
            get {
                return ResourceManager.GetString("TargetConflictHandlingOverwrite", resourceCulture);
            }
        }
        
        public static string TargetConflictHandlingRename {
            get {
                return ResourceManager.GetString("TargetConflictHandlingRename", resourceCulture);
            }
        }
        
        public static string TargetConflictHandlingSkip {
            get {
                return ResourceManager.GetString("TargetConflictHandlingSkip", resourceCulture);
            }
        }
        
        public static string UnderlicensedBuyLicenses {
            get {
                return ResourceManager.GetString("UnderlicensedBuyLicenses", resourceCulture);
            }
        }
        
        public static string UnderlicensedCancelMigration {
            get {
                return ResourceManager.GetString("UnderlicensedCancelMigration", resourceCulture);
            }
        }
        
        public static string UnderlicensedContinue {
            get {
                return ResourceManager.GetString("UnderlicensedContinue", resourceCulture);
            }
        }
        
        public static string UnderlicensedContinueMigration {
            get {
                return ResourceManager.GetString("UnderlicensedContinueMigration", resourceCulture);
            }
        }
        
        public static string UnderlicensedHeadline {
            get {
                return ResourceManager.GetString("UnderlicensedHeadline", resourceCulture);
            }
        }
        
        public static string UnderlicensedMessage {
            get {
                return ResourceManager.GetString("UnderlicensedMessage", resourceCulture);
            }
        }
        
        public static string UnderlicensedNumOfAlreadyMigratedUsers {
            get {
                return ResourceManager.GetString("UnderlicensedNumOfAlreadyMigratedUsers", resourceCulture);
            }
        }
        
        public static string UnderlicensedNumOfLicensedUsers {
            get {
                return ResourceManager.GetString("UnderlicensedNumOfLicensedUsers", resourceCulture);
            }
        }
        
        public static string UnderlicensedNumOfUnderlicensedUsers {
            get {
                return ResourceManager.GetString("UnderlicensedNumOfUnderlicensedUsers", resourceCulture);
            }
        }
        
        public static string UnderlicensedNumOfUsersInADSecurityGroup {
            get {
                return ResourceManager.GetString("UnderlicensedNumOfUsersInADSecurityGroup", resourceCulture);
            }
        }
        
        public static string Update {
            get {
                return ResourceManager.GetString("Update", resourceCulture);
            }
        }
        
        public static string UpdateACSHeaderInfoSignInText {
            get {
                return ResourceManager.GetString("UpdateACSHeaderInfoSignInText", resourceCulture);
            }
        }
        
        public static string UpdateACSHeaderInfoText {
            get {
                return ResourceManager.GetString("UpdateACSHeaderInfoText", resourceCulture);
            }
        }
        
        public static string UpdateACSHeaderName {
            get {
                return ResourceManager.GetString("UpdateACSHeaderName", resourceCulture);
            }
        }
        
        public static string UpdateACSHeaderPririvoApproved {
            get {
                return ResourceManager.GetString("UpdateACSHeaderPririvoApproved", resourceCulture);
            }
        }
        
        public static string UpdateACSHeaderUpdate {
            get {
                return ResourceManager.GetString("UpdateACSHeaderUpdate", resourceCulture);
            }
        }
        
        public static string UpdateACSHeaderVendor {
            get {
                return ResourceManager.GetString("UpdateACSHeaderVendor", resourceCulture);
            }
        }
        
        public static string UpdateIntervalToolTip {
            get {
                return ResourceManager.GetString("UpdateIntervalToolTip", resourceCulture);
            }
        }
        
        public static string UserACSLibrary {
            get {
                return ResourceManager.GetString("UserACSLibrary", resourceCulture);
            }
        }
        
        public static string Yes {
            get {
                return ResourceManager.GetString("Yes", resourceCulture);
            }
        }
    }
}
