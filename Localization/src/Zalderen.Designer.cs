namespace Localization {
    /// <summary>
    ///   Classe de ressource fortement typée destinée, entre autres, à la consultation des chaînes localisées.
    /// </summary>
    // Cette classe a été générée automatiquement par la classe StronglyTypedResourceBuilder
    // à l'aide d'un outil, tel que ResGen ou Visual Studio.
    // Pour ajouter ou supprimer un membre, modifiez votre fichier .ResX, puis réexécutez ResGen
    // avec l'option /str ou régénérez votre projet VS.
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "18.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public class Zalderen {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Zalderen() {
        }
        
        /// <summary>
        ///   Retourne l'instance ResourceManager dans le cache utilisée par cette classe.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Localization.Zalderen", typeof(Zalderen).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Remplace la propriété CurrentUICulture du thread actuel pour toutes
        ///   les recherches de ressources à l'aide de cette classe de ressource fortement typée.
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
        
        public static string AboutAcknowledgments {
            get {
                return ResourceManager.GetString("AboutAcknowledgments", resourceCulture);
            }
        }
        
        public static string AboutCopyright {
            get {
                return ResourceManager.GetString("AboutCopyright", resourceCulture);
            }
        }
        
        public static string AboutDescription {
            get {
                return ResourceManager.GetString("AboutDescription", resourceCulture);
            }
        }
        
        public static string AboutTitle {
            get {
                return ResourceManager.GetString("AboutTitle", resourceCulture);
            }
        }
        
        public static string AboutWebsite {
            get {
                return ResourceManager.GetString("AboutWebsite", resourceCulture);
            }
        }
        
        public static string ActivateDialogActivateButton {
            get {
                return ResourceManager.GetString("ActivateDialogActivateButton", resourceCulture);
            }
        }
        
        public static string ActivateDialogDescription {
            get {
                return ResourceManager.GetString("ActivateDialogDescription", resourceCulture);
            }
        }
        
        public static string ActivateDialogTitle {
            get {
                return ResourceManager.GetString("ActivateDialogTitle", resourceCulture);
            }
        }
        
        public static string ActivateLicense {
            get {
                return ResourceManager.GetString("ActivateLicense", resourceCulture);
            }
        }
        
        public static string ActivationErrorTitle {
            get {
                return ResourceManager.GetString("ActivationErrorTitle", resourceCulture);
            }
        }
        
        public static string AddLoggingToCrashReport {
            get {
                return ResourceManager.GetString("AddLoggingToCrashReport", resourceCulture);
            }
        }
        
        public static string AddNodeLabel {
            get {
                return ResourceManager.GetString("AddNodeLabel", resourceCulture);
            }
        }
        
        public static string AlertBuyPro {
            get {
                return ResourceManager.GetString("AlertBuyPro", resourceCulture);
            }
        }
        
        public static string AlertCancel {
            get {
                return ResourceManager.GetString("AlertCancel", resourceCulture);
            }
        }
        
        public static string AlertDialogOptOut {
            get {
                return ResourceManager.GetString("AlertDialogOptOut", resourceCulture);
            }
        }
        
        public static string AlertDialogOptOutSession {
            get {
                return ResourceManager.GetString("AlertDialogOptOutSession", resourceCulture);
            }
        }
        
        public static string AlertDontSend {
            get {
                return ResourceManager.GetString("AlertDontSend", resourceCulture);
            }
        }
        
        public static string AlertLearnMore {
            get {
                return ResourceManager.GetString("AlertLearnMore", resourceCulture);
            }
        }
        
        public static string AlertMoreInfo {
            get {
                return ResourceManager.GetString("AlertMoreInfo", resourceCulture);
            }
        }
        
        public static string AlertNo {
            get {
                return ResourceManager.GetString("AlertNo", resourceCulture);
            }
        }
        
        public static string AlertOk {
            get {
                return ResourceManager.GetString("AlertOk", resourceCulture);
            }
        }
        
        public static string AlertProInfo {
            get {
                return ResourceManager.GetString("AlertProInfo", resourceCulture);
            }
        }
        
        public static string AlertProTitle {
            get {
                return ResourceManager.GetString("AlertProTitle", resourceCulture);
            }
        }
        
        public static string AlertQuitDescription {
            get {
                return ResourceManager.GetString("AlertQuitDescription", resourceCulture);
            }
        }
        
        public static string AlertQuitTitle {
            get {
                return ResourceManager.GetString("AlertQuitTitle", resourceCulture);
            }
        }
        
        public static string AlertSend {
            get {
                return ResourceManager.GetString("AlertSend", resourceCulture);
            }
        }
        
        public static string AlertYes {
            get {
                return ResourceManager.GetString("AlertYes", resourceCulture);
            }
        }
        
        public static string ButtonCreateReport {
            get {
                return ResourceManager.GetString("ButtonCreateReport", resourceCulture);
            }
        }
        
        public static string ButtonOpenPdf {
            get {
                return ResourceManager.GetString("ButtonOpenPdf", resourceCulture);
            }
        }
        
        public static string ButtonOpenReport {
            get {
                return ResourceManager.GetString("ButtonOpenReport", resourceCulture);
            }
        }
        
        public static string BuyLicense {
            get {
                return ResourceManager.GetString("BuyLicense", resourceCulture);
            }
        }
        
        public static string ClearNode {
            get {
                return ResourceManager.GetString("ClearNode", resourceCulture);
            }
        }
        
        public static string CueBannerDescribeCrash {
            get {
                return ResourceManager.GetString("CueBannerDescribeCrash", resourceCulture);
            }
        }
        
        public static string CueBannerEmail {
            get {
                return ResourceManager.GetString("CueBannerEmail", resourceCulture);
            }
        }
        
        public static string DeactivateDialogDeactivateButton {
            get {
                return ResourceManager.GetString("DeactivateDialogDeactivateButton", resourceCulture);
            }
        }
        
        public static string DeactivateDialogDescription {
            get {
                return ResourceManager.GetString("DeactivateDialogDescription", resourceCulture);
            }
        }
        
        public static string DeactivateDialogTitle {
            get {
                return ResourceManager.GetString("DeactivateDialogTitle", resourceCulture);
            }
        }
        
        public static string DeactivateLicense {
            get {
                return ResourceManager.GetString("DeactivateLicense", resourceCulture);
            }
        }
        
        public static string DeactivationFailureDescription {
            get {
                return ResourceManager.GetString("DeactivationFailureDescription", resourceCulture);
            }
        }
        
        public static string DeactivationFailureTitle {
            get {
                return ResourceManager.GetString("DeactivationFailureTitle", resourceCulture);
            }
        }
        
        public static string ErrorCreateReportLocation {
            get {
                return ResourceManager.GetString("ErrorCreateReportLocation", resourceCulture);
            }
        }
        
        public static string ErrorDialogTitle {
            get {
                return ResourceManager.GetString("ErrorDialogTitle", resourceCulture);
            }
        }
        
        public static string ErrorReportLocationDescription {
            get {
                return ResourceManager.GetString("ErrorReportLocationDescription", resourceCulture);
            }
        }
        
        public static string ErrorReportLocationSetOther {
            get {
                return ResourceManager.GetString("ErrorReportLocationSetOther", resourceCulture);
            }
        }
        
        public static string ErrorReportLocationTitle {
            get {
                return ResourceManager.GetString("ErrorReportLocationTitle", resourceCulture);
            }
        }
        
        public static string ErrorSaveReport {
            get {
                return ResourceManager.GetString("ErrorSaveReport", resourceCulture);
            }
        }
        
        public static string ErrorSaveReportOnSource {
            get {
                return ResourceManager.GetString("ErrorSaveReportOnSource", resourceCulture);
            }
        }
        
        public static string ExplorerExtensionCreateReport {
            get {
                return ResourceManager.GetString("ExplorerExtensionCreateReport", resourceCulture);
            }
        }
        
        public static string ExplorerExtensionMultipleWindowAlertDescription {
            get {
                return ResourceManager.GetString("ExplorerExtensionMultipleWindowAlertDescription", resourceCulture);
            }
        }
        
        public static string ExplorerExtensionMultipleWindowAlertTitle {
            get {
                return ResourceManager.GetString("ExplorerExtensionMultipleWindowAlertTitle", resourceCulture);
            }
        }
        
        public static string ExtendLicense {
            get {
                return ResourceManager.GetString("ExtendLicense", resourceCulture);
            }
        }
        
        public static string ExtendOrRollbackDialogDescription {
            get {
                return ResourceManager.GetString("ExtendOrRollbackDialogDescription", resourceCulture);
            }
        }
        
        public static string ExtendOrRollbackDialogExtendButton {
            get {
                return ResourceManager.GetString("ExtendOrRollbackDialogExtendButton", resourceCulture);
            }
        }
        
        public static string ExtendOrRollbackDialogQuitButton {
            get {
                return ResourceManager.GetString("ExtendOrRollbackDialogQuitButton", resourceCulture);
            }
        }
        
        public static string ExtendOrRollbackDialogRollbackButton {
            get {
                return ResourceManager.GetString("ExtendOrRollbackDialogRollbackButton", resourceCulture);
            }
        }
        
        public static string ExtendOrRollbackDialogTitle {
            get {
                return ResourceManager.GetString("ExtendOrRollbackDialogTitle", resourceCulture);
            }
        }
        
        public static string GeneralErrorDescription {
            get {
                return ResourceManager.GetString("GeneralErrorDescription", resourceCulture);
            }
        }
        
        public static string InvalidLicenseDialogDescription {
            get {
                return ResourceManager.GetString("InvalidLicenseDialogDescription", resourceCulture);
            }
        }
        
        public static string InvalidLicenseDialogQuitButton {
            get {
                return ResourceManager.GetString("InvalidLicenseDialogQuitButton", resourceCulture);
            }
        }
        
        public static string InvalidLicenseDialogRetryButton {
            get {
                return ResourceManager.GetString("InvalidLicenseDialogRetryButton", resourceCulture);
            }
        }
        
        public static string InvalidLicenseDialogTitle {
            get {
                return ResourceManager.GetString("InvalidLicenseDialogTitle", resourceCulture);
            }
        }
        
        public static string LearnMoreButton {
            get {
                return ResourceManager.GetString("LearnMoreButton", resourceCulture);
            }
        }
        
        public static string LicenseActivating {
            get {
                return ResourceManager.GetString("LicenseActivating", resourceCulture);
            }
        }
        
        public static string LicenseActivationError {
            get {
                return ResourceManager.GetString("LicenseActivationError", resourceCulture);
            }
        }
        
        public static string LicenseChecking {
            get {
                return ResourceManager.GetString("LicenseChecking", resourceCulture);
            }
        }
        
        public static string LicenseDeactivating {
            get {
                return ResourceManager.GetString("LicenseDeactivating", resourceCulture);
            }
        }
        
        public static string LicensedHeader {
            get {
                return ResourceManager.GetString("LicensedHeader", resourceCulture);
            }
        }
        
        public static string LicenseError {
            get {
                return ResourceManager.GetString("LicenseError", resourceCulture);
            }
        }
        
        public static string LicenseErrorBlocked {
            get {
                return ResourceManager.GetString("LicenseErrorBlocked", resourceCulture);
            }
        }
        
        public static string LicenseErrorGeneral {
            get {
                return ResourceManager.GetString("LicenseErrorGeneral", resourceCulture);
            }
        }
        
        public static string LicenseErrorInvalidKey {
            get {
                return ResourceManager.GetString("LicenseErrorInvalidKey", resourceCulture);
            }
        }
        
        public static string LicenseErrorNoActivationsLeft {
            get {
                return ResourceManager.GetString("LicenseErrorNoActivationsLeft", resourceCulture);
            }
        }
        
        public static string LicenseErrorOffline {
            get {
                return ResourceManager.GetString("LicenseErrorOffline", resourceCulture);
            }
        }
        
        public static string LicenseGeneralError {
            get {
                return ResourceManager.GetString("LicenseGeneralError", resourceCulture);
            }
        }
        
        public static string LicenseInvalidKey {
            get {
                return ResourceManager.GetString("LicenseInvalidKey", resourceCulture);
            }
        }
        
        public static string LicenseOfflineError {
            get {
                return ResourceManager.GetString("LicenseOfflineError", resourceCulture);
            }
        }
        
        public static string LimeErrorAlreadyActivated {
            get {
                return ResourceManager.GetString("LimeErrorAlreadyActivated", resourceCulture);
            }
        }
        
        public static string LimeErrorInvalidKey {
            get {
                return ResourceManager.GetString("LimeErrorInvalidKey", resourceCulture);
            }
        }
        
        public static string LimeErrorMaxActivations {
            get {
                return ResourceManager.GetString("LimeErrorMaxActivations", resourceCulture);
            }
        }
        
        public static string LimeErrorOffline {
            get {
                return ResourceManager.GetString("LimeErrorOffline", resourceCulture);
            }
        }
        
        public static string LimeErrorRevoked {
            get {
                return ResourceManager.GetString("LimeErrorRevoked", resourceCulture);
            }
        }
        
        public static string MenuAbout {
            get {
                return ResourceManager.GetString("MenuAbout", resourceCulture);
            }
        }
        
        public static string MenuCheckForUpdates {
            get {
                return ResourceManager.GetString("MenuCheckForUpdates", resourceCulture);
            }
        }
        
        public static string MenuExit {
            get {
                return ResourceManager.GetString("MenuExit", resourceCulture);
            }
        }
        
        public static string MenuGoToReports {
            get {
                return ResourceManager.GetString("MenuGoToReports", resourceCulture);
            }
        }
        
        public static string MenuHelpAsk {
            get {
                return ResourceManager.GetString("MenuHelpAsk", resourceCulture);
            }
        }
        
        public static string MenuHelpHeader {
            get {
                return ResourceManager.GetString("MenuHelpHeader", resourceCulture);
            }
        }
        
        public static string MenuHelpOpenDocumentation {
            get {
                return ResourceManager.GetString("MenuHelpOpenDocumentation", resourceCulture);
            }
        }
        
        public static string MenuHelpReport {
            get {
                return ResourceManager.GetString("MenuHelpReport", resourceCulture);
            }
        }
        
        public static string MenuHelpSend {
            get {
                return ResourceManager.GetString("MenuHelpSend", resourceCulture);
            }
        }
        
        public static string MenuHelpSupportLogging {
            get {
                return ResourceManager.GetString("MenuHelpSupportLogging", resourceCulture);
            }
        }
        
        public static string MenuLicense {
            get {
                return ResourceManager.GetString("MenuLicense", resourceCulture);
            }
        }
        
        public static string MenuNewReport {
            get {
                return ResourceManager.GetString("MenuNewReport", resourceCulture);
            }
        }
        
        public static string MenuSettings {
            get {
                return ResourceManager.GetString("MenuSettings", resourceCulture);
            }
        }
        
        public static string MultipleReportsProgress {
            get {
                return ResourceManager.GetString("MultipleReportsProgress", resourceCulture);
            }
        }
        
        public static string NodeMultipleClipsFound {
            get {
                return ResourceManager.GetString("NodeMultipleClipsFound", resourceCulture);
            }
        }
        
        public static string NodeMultipleFiles {
            get {
                return ResourceManager.GetString("NodeMultipleFiles", resourceCulture);
            }
        }
        
        public static string NodeMultipleFolders {
            get {
                return ResourceManager.GetString("NodeMultipleFolders", resourceCulture);
            }
        }
        
        public static string NodeNoClipsFound {
            get {
                return ResourceManager.GetString("NodeNoClipsFound", resourceCulture);
            }
        }
        
        public static string NodeOneClipFound {
            get {
                return ResourceManager.GetString("NodeOneClipFound", resourceCulture);
            }
        }
        
        public static string NodeSearchingClips {
            get {
                return ResourceManager.GetString("NodeSearchingClips", resourceCulture);
            }
        }
        
        public static string NodeSingleFile {
            get {
                return ResourceManager.GetString("NodeSingleFile", resourceCulture);
            }
        }
        
        public static string NodeSingleFolder {
            get {
                return ResourceManager.GetString("NodeSingleFolder", resourceCulture);
            }
        }
        
        public static string OutdatedLicenseDialogDescription {
            get {
                return ResourceManager.GetString("OutdatedLicenseDialogDescription", resourceCulture);
            }
        }
        
        public static string OutdatedLicenseDialogQuitButton {
            get {
                return ResourceManager.GetString("OutdatedLicenseDialogQuitButton", resourceCulture);
            }
        }
        
        public static string OutdatedLicenseDialogRetryButton {
            get {
                return ResourceManager.GetString("OutdatedLicenseDialogRetryButton", resourceCulture);
            }
        }
        
        public static string OutdatedLicenseDialogTitle {
            get {
                return ResourceManager.GetString("OutdatedLicenseDialogTitle", resourceCulture);
            }
        }
        
        public static string PaidUpdateDialogDescription {
            get {
                return ResourceManager.GetString("PaidUpdateDialogDescription", resourceCulture);
            }
        }
        
        public static string PaidUpdateDialogExtendButton {
            get {
                return ResourceManager.GetString("PaidUpdateDialogExtendButton", resourceCulture);
            }
        }
        
        public static string PaidUpdateDialogKeepUsingThisVersionButton {
            get {
                return ResourceManager.GetString("PaidUpdateDialogKeepUsingThisVersionButton", resourceCulture);
            }
        }
        
        public static string PaidUpdateDialogRollbackButton {
            get {
                return ResourceManager.GetString("PaidUpdateDialogRollbackButton", resourceCulture);
            }
        }
        
        public static string PaidUpdateDialogTitle {
            get {
                return ResourceManager.GetString("PaidUpdateDialogTitle", resourceCulture);
            }
        }
        
        public static string RemoveNodeLabel {
            get {
                return ResourceManager.GetString("RemoveNodeLabel", resourceCulture);
            }
        }
        
        public static string ReportPDFCreation {
            get {
                return ResourceManager.GetString("ReportPDFCreation", resourceCulture);
            }
        }
        
        public static string ReportProgress {
            get {
                return ResourceManager.GetString("ReportProgress", resourceCulture);
            }
        }
        
        public static string RibbonUnlicensed {
            get {
                return ResourceManager.GetString("RibbonUnlicensed", resourceCulture);
            }
        }
        
        public static string SaveSessionloggingDialogTitle {
            get {
                return ResourceManager.GetString("SaveSessionloggingDialogTitle", resourceCulture);
            }
        }
        
        public static string SettingsBrowseReportLocation {
            get {
                return ResourceManager.GetString("SettingsBrowseReportLocation", resourceCulture);
            }
        }
        
        public static string SettingsButtonAddActivations {
            get {
                return ResourceManager.GetString("SettingsButtonAddActivations", resourceCulture);
            }
        }
        
        public static string SettingsButtonUpgradeToPro {
            get {
                return ResourceManager.GetString("SettingsButtonUpgradeToPro", resourceCulture);
            }
        }
        
        public static string SettingsColorConversion {
            get {
                return ResourceManager.GetString("SettingsColorConversion", resourceCulture);
            }
        }
        
        public static string SettingsColorConversionItemNoneSelected {
            get {
                return ResourceManager.GetString("SettingsColorConversionItemNoneSelected", resourceCulture);
            }
        }
        
        public static string SettingsColorConversionItemRec709Selected {
            get {
                return ResourceManager.GetString("SettingsColorConversionItemRec709Selected", resourceCulture);
            }
        }
        
        public static string SettingsColorConversionMenuLUTsGroupHeader {
            get {
                return ResourceManager.GetString("SettingsColorConversionMenuLUTsGroupHeader", resourceCulture);
            }
        }
        
        public static string SettingsColorConversionOpenLUTsFolder {
            get {
                return ResourceManager.GetString("SettingsColorConversionOpenLUTsFolder", resourceCulture);
            }
        }
        
        public static string SettingsExtendLicenseButton {
            get {
                return ResourceManager.GetString("SettingsExtendLicenseButton", resourceCulture);
            }
        }
        
        public static string SettingsGroupReports {
            get {
                return ResourceManager.GetString("SettingsGroupReports", resourceCulture);
            }
        }
        
        public static string SettingsIgnore {
            get {
                return ResourceManager.GetString("SettingsIgnore", resourceCulture);
            }
        }
        
        public static string SettingsIgnoreProxies {
            get {
                return ResourceManager.GetString("SettingsIgnoreProxies", resourceCulture);
            }
        }
        
        public static string SettingsNumberOfStills {
            get {
                return ResourceManager.GetString("SettingsNumberOfStills", resourceCulture);
            }
        }
        
        public static string SettingsOffsetOuterStills {
            get {
                return ResourceManager.GetString("SettingsOffsetOuterStills", resourceCulture);
            }
        }
        
        public static string SettingsOffsetSeconds {
            get {
                return ResourceManager.GetString("SettingsOffsetSeconds", resourceCulture);
            }
        }
        
        public static string SettingsPdfOrientation {
            get {
                return ResourceManager.GetString("SettingsPdfOrientation", resourceCulture);
            }
        }
        
        public static string SettingsPdfTheme {
            get {
                return ResourceManager.GetString("SettingsPdfTheme", resourceCulture);
            }
        }
        
        public static string SettingsProjectDirector {
            get {
                return ResourceManager.GetString("SettingsProjectDirector", resourceCulture);
            }
        }
        
        public static string SettingsProjectDIT {
            get {
                return ResourceManager.GetString("SettingsProjectDIT", resourceCulture);
            }
        }
        
        public static string SettingsProjectDOP {
            get {
                return ResourceManager.GetString("SettingsProjectDOP", resourceCulture);
            }
        }
        
        public static string SettingsProjectLogo {
            get {
                return ResourceManager.GetString("SettingsProjectLogo", resourceCulture);
            }
        }
        
        public static string SettingsProjectName {
            get {
                return ResourceManager.GetString("SettingsProjectName", resourceCulture);
            }
        }
        
        public static string SettingsProjectNameCueBanner {
            get {
                return ResourceManager.GetString("SettingsProjectNameCueBanner", resourceCulture);
            }
        }
        
        public static string SettingsProjectNotes {
            get {
                return ResourceManager.GetString("SettingsProjectNotes", resourceCulture);
            }
        }
        
        public static string SettingsReportDescription {
            get {
                return ResourceManager.GetString("SettingsReportDescription", resourceCulture);
            }
        }
        
        public static string SettingsReportLocation {
            get {
                return ResourceManager.GetString("SettingsReportLocation", resourceCulture);
            }
        }
        
        public static string SettingsReportName {
            get {
                return ResourceManager.GetString("SettingsReportName", resourceCulture);
            }
        }
        
        public static string SettingsSaveReportOnSource {
            get {
                return ResourceManager.GetString("SettingsSaveReportOnSource", resourceCulture);
            }
        }
        
        public static string SettingsScriptingBrowseScriptFileButton {
            get {
                return ResourceManager.GetString("SettingsScriptingBrowseScriptFileButton", resourceCulture);
            }
        }
        
        public static string SettingsScriptingBrowseScriptFileErrorMessage {
            get {
                return ResourceManager.GetString("SettingsScriptingBrowseScriptFileErrorMessage", resourceCulture);
            }
        }
        
        public static string SettingsScriptingBrowseScriptFileErrorTitle {
            get {
                return ResourceManager.GetString("SettingsScriptingBrowseScriptFileErrorTitle", resourceCulture);
            }
        }
        
        public static string SettingsScriptingBrowseScriptFileFilter {
            get {
                return ResourceManager.GetString("SettingsScriptingBrowseScriptFileFilter", resourceCulture);
            }
        }
        
        public static string SettingsScriptingClearScriptFileButton {
            get {
                return ResourceManager.GetString("SettingsScriptingClearScriptFileButton", resourceCulture);
            }
        }
        
        public static string SettingsScriptingDisclaimerButton {
            get {
                return ResourceManager.GetString("SettingsScriptingDisclaimerButton", resourceCulture);
            }
        }
        
        public static string SettingsScriptingDisclaimerCheckbox {
            get {
                return ResourceManager.GetString("SettingsScriptingDisclaimerCheckbox", resourceCulture);
            }
        }
        
        public static string SettingsScriptingDisclaimerTexblock1 {
            get {
                return ResourceManager.GetString("SettingsScriptingDisclaimerTexblock1", resourceCulture);
            }
        }
        
        public static string SettingsScriptingDisclaimerTexblock2 {
            get {
                return ResourceManager.GetString("SettingsScriptingDisclaimerTexblock2", resourceCulture);
            }
        }
        
        public static string SettingsScriptingEventsListAppStartedDescription {
            get {
                return ResourceManager.GetString("SettingsScriptingEventsListAppStartedDescription", resourceCulture);
            }
        }
        
        public static string SettingsScriptingEventsListAppStartedName {
            get {
                return ResourceManager.GetString("SettingsScriptingEventsListAppStartedName", resourceCulture);
            }
        }
        
        public static string SettingsScriptingEventsListHeader {
            get {
                return ResourceManager.GetString("SettingsScriptingEventsListHeader", resourceCulture);
            }
        }
        
        public static string SettingsScriptingEventsListReportCreatedDescription {
            get {
                return ResourceManager.GetString("SettingsScriptingEventsListReportCreatedDescription", resourceCulture);
            }
        }
        
        public static string SettingsScriptingEventsListReportCreatedName {
            get {
                return ResourceManager.GetString("SettingsScriptingEventsListReportCreatedName", resourceCulture);
            }
        }
        
        public static string SettingsScriptingExplanation {
            get {
                return ResourceManager.GetString("SettingsScriptingExplanation", resourceCulture);
            }
        }
        
        public static string SettingsScriptingFooterPythonErrorTextBlock {
            get {
                return ResourceManager.GetString("SettingsScriptingFooterPythonErrorTextBlock", resourceCulture);
            }
        }
        
        public static string SettingsScriptingScriptFileNameCueBanner {
            get {
                return ResourceManager.GetString("SettingsScriptingScriptFileNameCueBanner", resourceCulture);
            }
        }
        
        public static string SettingsScriptingTab {
            get {
                return ResourceManager.GetString("SettingsScriptingTab", resourceCulture);
            }
        }
        
        public static string SettingsTabGeneral {
            get {
                return ResourceManager.GetString("SettingsTabGeneral", resourceCulture);
            }
        }
        
        public static string SettingsTabLicense {
            get {
                return ResourceManager.GetString("SettingsTabLicense", resourceCulture);
            }
        }
        
        public static string SettingsTabReport {
            get {
                return ResourceManager.GetString("SettingsTabReport", resourceCulture);
            }
        }
        
        public static string SettingsUpdatesUntilDescription {
            get {
                return ResourceManager.GetString("SettingsUpdatesUntilDescription", resourceCulture);
            }
        }
        
        public static string SingleReportProgress {
            get {
                return ResourceManager.GetString("SingleReportProgress", resourceCulture);
            }
        }
        
        public static string StateInitializing {
            get {
                return ResourceManager.GetString("StateInitializing", resourceCulture);
            }
        }
        
        public static string UnexpectedErrorDescription {
            get {
                return ResourceManager.GetString("UnexpectedErrorDescription", resourceCulture);
            }
        }
        
        public static string UnexpectedErrorTitle {
            get {
                return ResourceManager.GetString("UnexpectedErrorTitle", resourceCulture);
            }
        }
        
        public static string UnlicensedDescription {
            get {
                return ResourceManager.GetString("UnlicensedDescription", resourceCulture);
            }
        }
        
        public static string UnlicensedHeader {
            get {
                return ResourceManager.GetString("UnlicensedHeader", resourceCulture);
            }
        }
        
        public static string UpgradeToPro {
            get {
                return ResourceManager.GetString("UpgradeToPro", resourceCulture);
            }
        }
        
        public static string VersionBuild {
            get {
                return ResourceManager.GetString("VersionBuild", resourceCulture);
            }
        }
        
        public static string WarningReportContainsFilteredRawClips {
            get {
                return ResourceManager.GetString("WarningReportContainsFilteredRawClips", resourceCulture);
            }
        }
        
        public static string WarningSign {
            get {
                return ResourceManager.GetString("WarningSign", resourceCulture);
            }
        }
    }
}
