/*
 * Acts as the single, lazily created access point to the application's settings. It holds one
 * object per setting, found by name through GetSetting, along with fixed names, derived file
 * paths, licence state and version data. The first Instance read builds the setting list and, when
 * the per-user registry key is missing, registers the URL protocol. The first ApplicationVersion
 * read runs a migration keyed on the BuildVersion stored by an earlier run, then overwrites
 * BuildVersion with the current version. The licence setters raise PropertyChanged for themselves
 * and for the properties derived from them, so bound views refresh.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Windows.Media.Imaging;
using log4net;
using Settings.Interfaces;
using Settings.Setting;
using Resources;
using FenleNex.Win.SharedDependencies.LicenseController.License.Types;
using FenleNex.Win.SharedDependencies.Utilities.Collection;
using FenleNex.Win.SharedDependencies.Utilities.Formatting;
using FenleNex.Win.SharedDependencies.Utilities.OperatingSystem;
using FenleNex.Win.SharedDependencies.Utilities.Settings;
using FenleNex.Win.SharedDependencies.UpdateController;
using FenleNex.Win.SharedDependencies.UpdateController.Types;
using FenleNex.Win.SharedDependencies.UpdateController.UI.WPF;
using License = FenleNex.Win.SharedDependencies.LicenseController.License;

namespace Settings;
public class SettingProvider : ISetting, INotifyPropertyChanged
{
    public const string APPLICATION_NAME = "ZaldeRen";
    public const string APPLICATION_NAME_PRO = $"{APPLICATION_NAME} Pro";
    public const string ZALDEREN_FOLDERNAME = "ZaldeRen";
    public const string EXECUTABLE = "ZaldeRen.exe";
    public const string ZALDEREN_LOGS_FOLDERNAME = "ZaldeRen Logs";
    public const string CRASH_REPORTS_FOLDERNAME = "Crash Reports";
    public const string ZALDERENLOG = "ZaldeRen.log";
    public const string INSTALLERLOG = "ZaldeRenInstaller.log";
    public const string URL_PROTOCOL = "zalderen://";
    /// <summary>
    /// Both paths are relative to the executing assembly's folder and are combined in
    /// CompleteAcknowledgementsPath and CompleteIconPath.
    /// </summary>
    public const string ACKNOWLEDGMENTS = @"..\content\Acknowledgments.pdf";
    public const string ICON = @"..\content\Zalderen.ico";
    public const string REPORT_CLI_PATH = "zalderen-cli.exe";

    /// <summary>
    /// Insertion order is the search order for GetSetting; the list is filled once in the
    /// constructor and exposed read-only through Settings.
    /// </summary>
    private List<ISpecificSetting> m_SpecificSettings = new List<ISpecificSetting>();
    private LicenseType m_LicenseType;
    private License.Types.LicenseState m_LicenseState;
    private bool _checkingLicense = false;

    public bool StartedWithAutostartArguments = false;

    /// <summary>
    /// Private, so the only instance comes from Instance; each entry is a separate object, so state
    /// cached inside one, such as EventScript's strings, lasts for the life of the process.
    /// </summary>
    private SettingProvider()
    {
        m_SpecificSettings.Add(new Setting.CurrentLanguage());
        m_SpecificSettings.Add(new LogEnabled());
        m_SpecificSettings.Add(new NotificationEnabled());
        m_SpecificSettings.Add(new BetaUpdatesEnabled());
        m_SpecificSettings.Add(new DebugLoggingEnabled());
        m_SpecificSettings.Add(new ReleaseType());
        m_SpecificSettings.Add(new Report());
        m_SpecificSettings.Add(new Project());
        m_SpecificSettings.Add(new Setting.Settings());
        m_SpecificSettings.Add(new AlternativeUpdateLocation());
        m_SpecificSettings.Add(new PDF());
        m_SpecificSettings.Add(new BuildVersion());
        m_SpecificSettings.Add(new ExplorerExtensionEnabled());
        m_SpecificSettings.Add(new EventScript());
    }

    public string AppName => !IsProLicence ? APPLICATION_NAME : APPLICATION_NAME_PRO;
    public bool IsProLicence => LicenseType == LicenseType.PRO;

    public bool InTrial => CollectionHelper.In(LicenseState, License.Types.LicenseState.TRIALLICENSE_ACTIVE, License.Types.LicenseState.TRIALLICENSE_ACTIVE_GRACEPREIOD);
    public bool Unlicensed => LicenseState != License.Types.LicenseState.NO_VALID_LICENSE;

    public bool AllowProOption => IsProLicence || InTrial || Unlicensed;

    public event PropertyChangedEventHandler PropertyChanged;

    public LicenseType LicenseType 
    { 
        get => m_LicenseType;
        set {
            // Notifications go out only on a real change; AppName, IsProLicence and AllowProOption
            // are raised as well because they are computed from this value and have no setters of
            // their own.
            if (m_LicenseType != value)
            {
                m_LicenseType = value;
                NotifyPropertyChanged();
                NotifyPropertyChanged(nameof(AppName));
                NotifyPropertyChanged(nameof(IsProLicence));
                NotifyPropertyChanged(nameof(AllowProOption));
            }
        }
    }

    public License.Types.LicenseState LicenseState
    {
        get => m_LicenseState;
        set
        {
            if (m_LicenseState != value)
            {
                m_LicenseState = value;
                NotifyPropertyChanged();
                NotifyPropertyChanged(nameof(InTrial));
                NotifyPropertyChanged(nameof(Unlicensed));
                NotifyPropertyChanged(nameof(AllowProOption));
            }
        }
    }

    public bool CheckingLicense
    {
        get => _checkingLicense;
        set
        {
            // Unlike the licence setters, this raises PropertyChanged on every assignment, even
            // when the value is unchanged.
            _checkingLicense = value;
            NotifyPropertyChanged();
        }
    }

    public IReadOnlyList<ISpecificSetting> Settings => m_SpecificSettings;

    public bool CheckForTestUpdates => AppReleaseType == ReleaseTypeEnum.Alpha;

    public ReleaseTypeEnum AppReleaseType => Instance.GetSetting(nameof(Setting.ReleaseType)).GetValue<ReleaseTypeEnum>();

    /// <summary>
    /// ApplicationInfo picks the entry assembly when one exists, so this is that assembly's folder;
    /// EntryAssemblyDirectoryPath instead derives from the process's main module file.
    /// </summary>
    public string ExecutingAssemblyDirectoryPath => Path.GetDirectoryName(ApplicationInfo.ExecutingAssemblyFileLocation);
    public string EntryAssemblyDirectoryPath => Path.GetDirectoryName(ApplicationInfo.EntryAssemblyFileLocation);

    /// <summary>
    /// GetFullPath normalises the combined path, so any ".." segments or mixed separators are
    /// resolved.
    /// </summary>
    public string HermesPath => Path.GetFullPath(Path.Combine(Instance.EntryAssemblyDirectoryPath, @"Hermes\Hermes.exe"));

    public string ReportCliPath => Path.Combine(Path.GetDirectoryName(ApplicationInfo.EntryAssemblyFileLocation), "lib", REPORT_CLI_PATH);

    public string CompleteInstallerLogPath => Path.Combine(Instance.ApplicationDataFolder, INSTALLERLOG);

    /// <summary>
    /// ACKNOWLEDGMENTS and ICON start with "..\" and Path.Combine does not normalise, e.g.
    /// C:\App\bin becomes C:\App\bin\..\content\Zalderen.ico, unlike HermesPath.
    /// </summary>
    public string CompleteAcknowledgementsPath => Path.Combine(Instance.ExecutingAssemblyDirectoryPath, ACKNOWLEDGMENTS);

    /// <summary>
    /// Per-user roaming application data folder; the cache, LUT, PDF printer cache, crash report
    /// and installer log paths all sit under it.
    /// </summary>
    public string ApplicationDataFolder => Path.Combine(Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData), ZALDEREN_FOLDERNAME);

    public string HermesCacheFolder => Path.Combine(ApplicationDataFolder, "Hermes", "cache");

    public string LUTsFolder => Path.Combine(ApplicationDataFolder, "LUTs");

    public string PdfPrinterCacheFolder => Path.Combine(ApplicationDataFolder, "PdfPrinterCacheFolder");

    public string CompleteIconPath => Path.Combine(Instance.ExecutingAssemblyDirectoryPath, ICON);
    public string CrashReportsFolder => Path.Combine(ApplicationDataFolder, CRASH_REPORTS_FOLDERNAME);

    /// <summary>
    /// Version of the Sync Report application in W.X.Y.Z format, extracted from the entry assembly
    /// (where W = major version, X = minor version, Y = build (patch), Z = revision
    /// </summary>
    public Version ApplicationVersion
    {
        get
        {
            // The first read in each process does three things in order: it caches the version,
            // runs the migration, then stores the new BuildVersion. The migration must run before
            // the write because it parses the BuildVersion left by the previous run.
            if (m_ApplicationVersion == null)
            {
                m_ApplicationVersion = ApplicationInfo.ApplicationVersion;
                UpdateVersionDependentSettings();
                var buildVersionSetting = GetSetting("BuildVersion");
                // The stored text is the friendly version, then the revision in parentheses, then
                // a Greek letter suffix for alpha or beta builds; UpdateVersionDependentSettings
                // later reads only the part before the '('.
                buildVersionSetting.SetValue(
                    $"{m_ApplicationVersion.ToFriendlyString()} ({m_ApplicationVersion.Revision})" +
                    $"{(AppReleaseType switch
                    {
                        ReleaseTypeEnum.Alpha => " - α",
                        ReleaseTypeEnum.Beta => " - β",
                        _ => string.Empty
                    })}");
            }

            return m_ApplicationVersion;
        }
    }

    public Version MinimumVersion
    {
        get
        {
            if (m_MinimumVersion == null)
                m_MinimumVersion = new Version(20, 1, 0, 9);

            return m_MinimumVersion;
        }
    }

    public OSVersion OSVersion
    {
        get
        {
            // Undefined marks a value that has not been looked up yet, so if the lookup itself
            // returns Undefined, it is repeated on each read.
            if (m_OSVersion == OSVersion.Undefined)
                m_OSVersion = OSVersionInfo.GetOSVersion();

            return m_OSVersion;
        }
    }

    /// <summary>
    /// Gets the current instance
    /// </summary>
    // The public Instance property to use
    public static SettingProvider Instance
    {
        get
        {
            // The field is assigned before InstallCurrentUserRegistrySettings runs, so the nested
            // Instance read returns this same object instead of building a second one.
            if (m_SettingProvider == null)
            {
                m_SettingProvider = new SettingProvider();
                Instance.InstallCurrentUserRegistrySettings();
            }
            return m_SettingProvider;
        }
    }

    public static Dictionary<string, object> GetCurrentSettings()
    {
        // Builds a fresh snapshot of selected values on every call, keyed by display labels; each
        // entry goes through GetSetting, so a renamed setting fails here with an
        // ArgumentException.
        return new Dictionary<string, object> {
            { "Current Language", Instance.GetSetting(nameof(CurrentLanguage)).GetValue<string>() },
            { "Log Enabled", Instance.GetSetting(nameof(LogEnabled)).GetValue<bool>() },
            { "Notification Enabled", Instance.GetSetting(nameof(NotificationEnabled)).GetValue<bool>() },
            { "BetaUpdates Enabled", Instance.GetSetting(nameof(BetaUpdatesEnabled)).GetValue<bool>() },
            { "DebugLogging Enabled", Instance.GetSetting(nameof(DebugLoggingEnabled)).GetValue<bool>() },
            { "Release Type", Instance.GetSetting(nameof(ReleaseType)).GetValue<string>() },
            { "Alternative Update Location", Instance.GetSetting(nameof(AlternativeUpdateLocation)).GetValue<string>() },
            { "Settings NumberOfStills",  Instance.GetSetting(nameof(Settings)).GetValue<int>("NumberOfStills")},
            { "Settings OffsetFirstStill", Instance.GetSetting(nameof(Settings)).GetValue<int>("OffsetFirstStill")},
            { "Settings Ignore Proxies", Instance.GetSetting(nameof(Settings)).GetValue<bool>("IgnoreProxies")},
            { "Settings Save Report On Source", Instance.GetSetting(nameof(Settings)).GetValue<bool>("SaveReportOnSource")},
            { "Settings Select LUT File", Instance.GetSetting(nameof(Settings)).GetValue<bool>("LutFile")},
            { "PDF Theme", Instance.GetSetting(nameof(PDF)).GetValue<PDFTheme>("Theme")},
            { "PDF Orientation", Instance.GetSetting(nameof(PDF)).GetValue<PDFOrientation>("Orientation")},
        };
    }

    /// <summary>
    /// Each read returns a new array, so a caller that changes it does not affect other callers.
    /// </summary>
    public static string[] AllowedExtensions { get { return new string[] { ".R3D", ".ari", ".arx", ".braw",".cine", ".crm", ".nev", ".avi", ".mov", ".mp4", ".mts", ".mxf" }; } }

    public ISpecificSetting GetSetting(string settingName)
    {
        if (string.IsNullOrWhiteSpace(settingName))
            throw new ArgumentException("The provided setting name is null");

        // Names are matched with the current culture, ignoring case, and FirstOrDefault returns
        // the earliest entry in constructor order if two settings share a name.
        var setting = this.Settings.FirstOrDefault(x => x.SettingName.Equals(settingName, StringComparison.CurrentCultureIgnoreCase));

        if (setting is null) throw new ArgumentException($"The provided setting name '{settingName}' does not exist");

        return setting;
    }

    /// <summary>
    /// CallerMemberName fills in the calling property's name, so setters can call this without
    /// arguments.
    /// </summary>
    private void NotifyPropertyChanged([CallerMemberName] string propertyName = "") {
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }

    private void UpdateVersionDependentSettings()
    {
        Version buildVersion;
        try
        {
            // The stored text, e.g. "20.1 (9)", is cut before the '(' and trimmed, giving "20.1";
            // text with no '(' makes IndexOf return -1 and Substring throw, which falls back to
            // 20.1.
            string buildVersionSetting = GetSetting("BuildVersion").GetValue<string>();
            buildVersion = new Version(buildVersionSetting.Substring(0, buildVersionSetting.IndexOf('(')).Trim());
        }
        catch
        {
            // The fallback is below 20.4, so any unreadable stored version runs the migration
            // below.
            buildVersion = new Version(20, 1);
        }

        // The three cleanup steps sit in separate try blocks so that one failing does not stop the
        // others; each failure is only logged.
        if (buildVersion < new Version(20, 4))
        {
            try
            {
                var path = @"Software\ZaldeRen";
                // If the key is absent, OpenSubKey returns null and the loop throws, which the
                // catch logs; any value whose name contains "catalog", in any letter case, is
                // deleted.
                using var key = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(path, true);

                foreach (var valueName in key.GetValueNames())
                {
                    if (valueName.ToLowerInvariant().Contains("catalog"))
                    {
                        key.DeleteValue(valueName);
                    }
                }
            }
            catch (Exception ex)
            {
                m_Logger.Error($"Exception in removing depricated registry entries: {ex.Message}");
            }

            // This read sits outside any try block, so an exception from it leaves the method.
            string reportLocation = Instance.GetSetting("Settings").GetValue<string>("ReportLocation");
            string oldReportDataPath = System.IO.Path.Combine(reportLocation, "Reports", "Report Data");

            try
            {
                // Unhiding has to come before the rename below, since it addresses the folder
                // through its old Reports parent.
                if (Directory.Exists(oldReportDataPath))
                {
                    File.SetAttributes(oldReportDataPath, File.GetAttributes(oldReportDataPath) & ~FileAttributes.Hidden);
                }
            }
            catch (Exception ex)
            {
                m_Logger.Error($"Exception in Unhiding Report Data folder: {ex.Message}");
            }



            try
            {
                // Both renames share one try block, so if the first move throws, for example
                // because "Reports - HTML" already exists, the PDFs folder is left as it is.
                if (Directory.Exists(Path.Combine(reportLocation, "Reports")))
                {
                    Directory.Move(Path.Combine(reportLocation, "Reports"), Path.Combine(reportLocation, "Reports - HTML"));
                }
                if (Directory.Exists(Path.Combine(reportLocation, "PDFs")))
                {
                    Directory.Move(Path.Combine(reportLocation, "PDFs"), Path.Combine(reportLocation, "Reports - PDF"));
                }

            }
            catch (Exception ex)
            {
                m_Logger.Error($"Exception in Renaming Reports folder structure: {ex.Message}");
            }


        }
    }

    /// <summary>
    /// Writes under HKCU, so no admin rights are needed. Runs only while SOFTWARE\ZaldeRen is
    /// absent, so the paths stored here are not refreshed on later starts.
    /// </summary>
    private void InstallCurrentUserRegistrySettings()
    {
        try
        {
            string companyName = "ZaldeRen";
            string protocol = APPLICATION_NAME.ToLowerInvariant();

            using var companyKey = Microsoft.Win32.Registry.CurrentUser.OpenSubKey("SOFTWARE\\" + companyName);
            if (companyKey == null)
            {
                // The company key is created first and disposed at once; if a later write throws,
                // the key still exists and the registration is not retried on the next start.
                Microsoft.Win32.Registry.CurrentUser.CreateSubKey("SOFTWARE\\" + companyName).Dispose();
                // Under HKCU Software\Classes, a key with a default text and an empty "URL
                // Protocol" value registers the lower-cased application name as a URL scheme for
                // the current user.
                Microsoft.Win32.Registry.SetValue("HKEY_CURRENT_USER\\SOFTWARE\\Classes\\" + protocol, string.Empty, "URL:" + protocol + " Protocol", Microsoft.Win32.RegistryValueKind.String);
                Microsoft.Win32.Registry.SetValue("HKEY_CURRENT_USER\\SOFTWARE\\Classes\\" + protocol, "URL Protocol", string.Empty, Microsoft.Win32.RegistryValueKind.String);
                Microsoft.Win32.Registry.SetValue("HKEY_CURRENT_USER\\SOFTWARE\\Classes\\" + protocol + "\\DefaultIcon", string.Empty, ApplicationInfo.EntryAssemblyFileLocation + ",-32512", Microsoft.Win32.RegistryValueKind.String);
                // The open command quotes the executable path and passes the clicked URL as "%1",
                // so a link with this scheme is handed to the executable as its argument.
                Microsoft.Win32.Registry.SetValue("HKEY_CURRENT_USER\\SOFTWARE\\Classes\\" + protocol + "\\shell\\open\\command", string.Empty, "\"" + ApplicationInfo.EntryAssemblyFileLocation + "\" \"%1\"", Microsoft.Win32.RegistryValueKind.String);

                //This is for the Bartender integration
                Microsoft.Win32.Registry.SetValue("HKEY_CURRENT_USER\\SOFTWARE\\" + companyName, "InstallationPath", EntryAssemblyDirectoryPath + "\\", Microsoft.Win32.RegistryValueKind.String);
            }
            
        }
        catch
        {
            //for the case that the user is not allowed to write registry settings, just continue, we don't have to bother
        }
    }

    public void SetupUpdateController(BitmapImage applicationLogo)
    {
        string appcastURL = Constants.SPARKLE_APPCAST;

        // The beta feed replaces the default feed only when BetaUpdatesEnabled reads true.
        if(Instance.GetSetting("BetaUpdatesEnabled").GetValue<bool>())
        {
            appcastURL = Constants.SPARKLE_APPCAST_BETA;
        }

        // RegistrySettings is initialised with the application name before it is passed to the
        // update controller as its settings store.
        RegistrySettings.Instance.Initialize(APPLICATION_NAME);
        UpdateController.Instance.Initialize(APPLICATION_NAME, Instance.AppReleaseType, appcastURL, null, Constants.SPARKLE_PUB_KEY, Instance.MinimumVersion, RegistrySettings.Instance, new WPFUpdateUIFactory(APPLICATION_NAME, applicationLogo), NetSparkleUpdater.Enums.SecurityMode.Strict);
    }

    private static readonly ILog m_Logger = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
    private static SettingProvider m_SettingProvider = null;
    private Version m_ApplicationVersion = null;
    private Version m_MinimumVersion = null;
    private OSVersion m_OSVersion = OSVersion.Undefined;
}
