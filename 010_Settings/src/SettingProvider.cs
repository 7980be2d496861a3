using LongPath;
using Microsoft.Win32;
using Settings.Interfaces;
using Settings.Setting;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using Utilities.Formatting;
using Utilities.OperatingSystem;
using log4net;

namespace Settings
{
    /// <summary>
    /// Class handling the setting provisioning within the Zalderen software
    /// </summary>
    public class SettingProvider : ISetting, INotifyPropertyChanged
    {
        /// <summary> The name of the application </summary>
        public const string APPLICATION_NAME = @"Zalderen";
        /// <summary> Name of default Zalderen data folder in appdata </summary>
        public const string ZALDEREN_FOLDERNAME = @"Zalderen";
        /// <summary> Name of default Zalderen log folder in Documents </summary>
        public const string ZALDEREN_LOGS_FOLDERNAME = @"Zalderen Logs";
        /// <summary> The name of the Zalderen UI logfile </summary>
        public const string ZALDERENLOG = @"ZalderenUI.log";
        /// <summary> The name of the Zalderen Installer logfile </summary>
        public const string INSTALLERLOG = @"ZalderenInstaller.log";
        /// <summary> The file name of the Acknowledgments file </summary>
        public const string ACKNOWLEDGMENTS = @"content/Acknowledgments.pdf";
        /// <summary> Public Available Icon Path </summary>
        public const string PUBLIC_ICON_PATH = @"content/Zalderen.ico";
        /// <summary> The folder name for the Clipviewer application </summary>
        public const string CLIPVIEWER_FOLDERNAME = @"Clipviewer";
        /// <summary> Application Icon </summary>
        public const string ICON_PATH = "pack://application:,,,/Resources/zalderen-icons-max-64.ico";
        /// <summary> Application Logo </summary>
        public const string LOGO_PATH = "pack://application:,,,/Resources/zalderen-logo-1024.png";
        /// <summary> A logref instance </summary>
        private static readonly ILog m_Logger = LogManager.GetLogger(MethodInfo.GetCurrentMethod().DeclaringType);
        /// <summary> SettingProvider reference </summary>
        private static SettingProvider m_SettingProvider = null;
        /// <summary>  Backing Field for the License State </summary>
        private LicenseState m_LicenseState;
        /// <summary> Stores a setting which indicated if the Application was started via Zalderen Auostart </summary>
        public bool StartedWithAutostartArguments = false;
        /// <summary> Backing field for caching the version number</summary>
        private System.Version m_ApplicationVersion = null;
        /// <summary> Backing field for caching the OS</summary>
        private OSVersion m_OSVersion = OSVersion.Unknown;

        /// <summary> Default Constructor </summary>
        private SettingProvider()
        {
            // GetSetting finds each setting by its class name, and that name also prefixes its
            // registry value names. Renaming one of these classes changes the name GetSetting
            // accepts and the stored values it reads. If two entries share a name, the earlier one
            // wins.
            m_SpecificSettings.Add(new CurrentLanguage());
            m_SpecificSettings.Add(new LogEnabled());
            m_SpecificSettings.Add(new NotificationEnabled());
            m_SpecificSettings.Add(new BetaUpdatesEnabled());
            m_SpecificSettings.Add(new DebugLoggingEnabled());
            m_SpecificSettings.Add(new ReleaseType());
            m_SpecificSettings.Add(new MediaEngine());
            m_SpecificSettings.Add(new Report());
            m_SpecificSettings.Add(new Project());
            // Qualified with global:: because inside this class the bare name Settings binds to
            // the Settings property.
            m_SpecificSettings.Add(new global::Settings.Setting.Settings());
            m_SpecificSettings.Add(new AlternativeUpdateLocation());
            m_SpecificSettings.Add(new PDF());
            m_SpecificSettings.Add(new BuildVersion());
        }
        /// <summary> Implements the INotifyPropertyChanged </summary>
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary> The license state of the software </summary>
        public LicenseState LicenseState
        {
            get
            {
                return this.m_LicenseState;
            }
            set
            {
                this.m_LicenseState = value;
                this.NotifyPropertyChanged("LicenseState");
            }
        }

        /// <summary> The Settings contained in the SettingProvider </summary>
        public IReadOnlyList<ISpecificSetting> Settings
        {
            // Wraps the same list the constructor filled. Nothing else adds to it.
            get { return this.m_SpecificSettings; }
        }

        /// <summary> Stores all the setting instances </summary>
        private List<ISpecificSetting> m_SpecificSettings = new List<ISpecificSetting>();

        /// <summary> Returns a value indicating if this instance is configured for Beta updates </summary>
        public bool CheckForTestUpdates
        {
            get
            {
                // True only for ALPHA. BETA does not count here.
                return this.AppReleaseType == ReleaseTypeEnum.ALPHA;
            }
        }

        /// <summary> Gets the current Application Release type </summary>
        public ReleaseTypeEnum AppReleaseType
        {
            get
            {
                // ReleaseType is fixed in code and not read from the registry, so this always
                // yields RELEASE.
                return Instance.GetSetting("ReleaseType").GetValue<ReleaseTypeEnum>();
            }
        }

        /// <summary> Gets the Zalderen Executable </summary>
        public string Executable
        {
            get
            {
                return ApplicationInfo.ApplicationLocation;
            }
        }

        /// <summary> Gets the Zalderen Executable path </summary>
        public string ExecutablePath
        {
            get
            {
                return Path.GetDirectoryName(this.Executable);
            }
        }

        /// <summary> Gets the Clipviewer application </summary>
        public string ClipviewerPath
        {
            get
            {
                // Sibling folder of the executable. With the executable in C:\App this gives
                // C:\App\Clipviewer.
                return Path.Combine(Path.GetDirectoryName(this.Executable), CLIPVIEWER_FOLDERNAME);
            }
        }

        /// <summary> Gets the complete installer log path </summary>
        public string CompleteInstallerLogPath
        {
            get
            {
                return Path.Combine(Instance.ApplicationDataFolder, INSTALLERLOG);
            }
        }

        /// <summary> Gets the complete acknowledgments path </summary>
        public string CompleteAcknowledgementsPath
        {
            get
            {
                // The constant contains a forward slash. With the executable in C:\App the result
                // is "C:\App\content/Acknowledgments.pdf".
                return Path.Combine(Instance.ExecutablePath, ACKNOWLEDGMENTS);
            }
        }


        /// <summary> Gets the Application data folder for Zalderen </summary>
        public string ApplicationDataFolder
        {
            get
            {
                // Per-user roaming AppData folder joined with the data folder name.
                return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), ZALDEREN_FOLDERNAME);
            }
        }

        /// <summary> Gets the path to the Zalderen Icon which is visible to the customer </summary>
        public string ZalderenIconPath 
        { 
            get 
            { 
                return Path.Combine(Instance.ExecutablePath, PUBLIC_ICON_PATH); 
            } 
        }
        /// <summary> Gets The Application Version </summary>
        public System.Version ApplicationVersion
        {
            get
            {
                // Null means "not read yet", so the block runs once per process, on the first read
                // of this property.
                if (m_ApplicationVersion == null)
                {
                    m_ApplicationVersion = ApplicationInfo.ApplicationVersion;
                    // Must run before BuildVersion is overwritten below. The migration reads the
                    // stored BuildVersion as the version that ran last. With the order swapped it
                    // would see the current version and skip its cleanup.
                    UpdateVersionDependentSettings();
                    // Stores "<friendly version> (<revision>)" plus " - α" or " - β". A release
                    // build whose friendly string is "20.4" with revision 123 stores "20.4 (123)".
                    // The text before "(" must parse as a System.Version, or the next migration
                    // check falls back to 20.1.
                    this.GetSetting("BuildVersion").SetValue(string.Format("{0} ({1}){2}", VersionFormatting.ToFriendlyString(m_ApplicationVersion, false), m_ApplicationVersion.Revision, (AppReleaseType == ReleaseTypeEnum.ALPHA) ? " - α" : ((AppReleaseType == ReleaseTypeEnum.BETA) ? " - β" : string.Empty)));
                }
                return m_ApplicationVersion;
            }
        }

        /// <summary>
        /// Gets the OSVersion
        /// </summary>
        public OSVersion OSVersion
        {
            get
            {
                // Unknown also means "not fetched yet". If detection itself returns Unknown, it is
                // queried again on every read.
                if (m_OSVersion == OSVersion.Unknown)
                {
                    m_OSVersion = OSVersionInfo.GetOSVersion();
                }
                return m_OSVersion;
            }
        }

        /// <summary> Gets a singelton instance of the setting provider class </summary>
        public static SettingProvider Instance
        {
            get
            {
                // Built on first access and reused afterwards. The constructor is private, so this
                // is the only way to get an instance.
                if (m_SettingProvider == null)
                {
                    m_SettingProvider = new SettingProvider();
                }
                return m_SettingProvider;
            }
        }

        /// <summary> Gets all the current settings with name and value </summary>
        /// <returns>Dictionary with the setting name and value, key is the setting name</returns>
        public static Dictionary<string, object> GetCurrentSettings()
        {
            // Every entry reads the registry at call time. One lookup that throws, such as an
            // unknown setting name or detail, fails the whole dictionary.
            return new Dictionary<string, object>
            {
                {"Current Language", Instance.GetSetting(nameof(CurrentLanguage)).GetValue<string>()},
                {"Log Enabled", Instance.GetSetting(nameof(LogEnabled)).GetValue<bool>()},
                {"Notification Enabled", Instance.GetSetting(nameof(NotificationEnabled)).GetValue<bool>()},
                {"BetaUpdates Enabled", Instance.GetSetting(nameof(BetaUpdatesEnabled)).GetValue<bool>()},
                {"DebugLogging Enabled", Instance.GetSetting(nameof(DebugLoggingEnabled)).GetValue<bool>()},
                {"Release Type", Instance.GetSetting(nameof(ReleaseType)).GetValue<string>()},
                {"Alternative Update Location", Instance.GetSetting(nameof(AlternativeUpdateLocation)).GetValue<string>()},
                // Media Engine
                {"MediaEngine Port", Instance.GetSetting(nameof(MediaEngine)).GetValue<int>("Port")},
                // Settings application
                {"Settings NumberOfStills", Instance.GetSetting(nameof(global::Settings.Setting.Settings)).GetValue<int>("NumberOfStills")},
                {"Settings OffsetFirstStill", Instance.GetSetting(nameof(global::Settings.Setting.Settings)).GetValue<int>("OffsetFirstStill")},
                {"Settings Ignore Proxies", Instance.GetSetting(nameof(global::Settings.Setting.Settings)).GetValue<bool>("IgnoreProxies")},
                {"Settings Save Report On Source", Instance.GetSetting(nameof(global::Settings.Setting.Settings)).GetValue<bool>("SaveReportOnSource")},
                // PDF
                {"PDF Theme", Instance.GetSetting(nameof(PDF)).GetValue<PDFTheme>("Theme") },
                {"PDF Orientation", Instance.GetSetting(nameof(PDF)).GetValue<PDFOrientation>("Orientation") },
            };
        }

        /// <summary> Finds and returns the requested setting </summary>
        /// <param name="settingName">Requested Setting</param>
        /// <returns>Requested Setting</returns>
        public ISpecificSetting GetSetting(string settingName)
        {
            if (string.IsNullOrWhiteSpace(settingName))
            {
                // Empty and whitespace-only names are rejected as well as null.
                throw new ArgumentException("The provided setting name is null");
            }

            // Compares against each setting's class name, ignoring case, so "pdf" finds PDF. The
            // first match is returned.
            ISpecificSetting setting = this.Settings.FirstOrDefault(x => x.SettingName.Equals(settingName, StringComparison.CurrentCultureIgnoreCase));
            if (setting == null)
            {
                throw new ArgumentException("The provided setting name '" + settingName + "' does not exist");
            }
            return setting;
        }

        /// <summary> Raise the INotifyPropertyChanged for this object </summary>
        /// <param name="propertyName">If provided this name is used, otherwise the Caller Member name will be used as a default value</param>
        private void NotifyPropertyChanged([CallerMemberName] string propertyName = "")
        {
            // Nothing is raised while no handler is subscribed.
            if (null != this.PropertyChanged)
            {
                this.PropertyChanged.Invoke(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// If required, performs various operations to change registry stores
        /// </summary>
        private void UpdateVersionDependentSettings()

        {
            // Remove settings older than 20.3 when depricated laste catalog key would be used
            System.Version buildVersion;
            try
            {
                // The stored text belongs to the version that ran before this start. For example,
                // "20.3 (45) - β" is cut to "20.3", which parses as 20.3.
                string buildVersionSetting = this.GetSetting("BuildVersion").GetValue<string>();
                buildVersion = new System.Version(buildVersionSetting.Substring(0,buildVersionSetting.IndexOf('(')).Trim());
            }
            catch
            {
                // Reached when the text has no "(" (IndexOf gives -1 and Substring throws) or does
                // not parse. Treating it as 20.1 makes the cleanup below run. With no stored value
                // at all, BuildVersion's default "20.1 (9)" also gives 20.1.
                buildVersion = new System.Version(20,1);
            }

            // Clean up unused registry entries
            if (buildVersion < new System.Version(20,4))
            {

                // Only runs when the previous version is below 20.4. Version(20,4) leaves build
                // and revision undefined, so a stored "20.4.0" compares greater and also skips
                // this block. After a version of 20.4 or later is stored, later starts skip it.
                try
                {
                        string subKey = "Software\\Zalderen";
                        // OpenSubKey returns null when the key does not exist. The next call then
                        // throws into the catch below, so a missing key only produces a log entry.
                        using RegistryKey rk = Registry.CurrentUser.OpenSubKey(subKey, true);
                        string[] valuenames = rk.GetValueNames();
                        foreach(string valuename in valuenames)
                        {
                            // GetValueNames returned a separate array, so deleting inside the loop
                            // does not disturb the iteration. Any value name containing "catalog",
                            // in any case and at any position, is removed.
                            if (valuename.ToLowerInvariant().Contains("catalog"))
                            {
                                rk.DeleteValue(valuename);
                            }
                        }
                }
                catch (Exception ex)
                {
                    m_Logger.Error("Exception in removing depricated registry entries: " + ex.Message);
                }

                // Unhide Reports folder - install critical setting
                string reportLocation = Instance.GetSetting("Settings").GetValue<string>("ReportLocation");
                // Built from the old folder name "Reports", so unhiding has to happen before that
                // folder is renamed further down.
                string oldReportDataPath = Path.Combine(reportLocation, "Reports", "Report Data");

                try
                {
                    if (Directory.Exists(oldReportDataPath))
                    {
                        // Clears only the Hidden flag and keeps the folder's other attributes.
                        File.SetAttributes(oldReportDataPath, File.GetAttributes(oldReportDataPath) & ~System.IO.FileAttributes.Hidden);
                    }
                }
                catch(Exception ex)
                {
                    m_Logger.Error("Exception in Unhiding Report Data folder: " + ex.Message);
                }

                // rename Reports and PDFs folder to also be ready for FOP8 upgrade
                try
                {
                    // Both renames share one try, so an exception in the first leaves "PDFs"
                    // unrenamed. Failures in this method are only logged. Once a version of 20.4
                    // or later is stored, these steps are not attempted again.
                    if (Directory.Exists(Path.Combine(reportLocation, "Reports")))
                        Directory.Move(Path.Combine(reportLocation, "Reports"), Path.Combine(reportLocation, "Reports - HTML"));
                    if (Directory.Exists(Path.Combine(reportLocation, "PDFs")))
                        Directory.Move(Path.Combine(reportLocation, "PDFs"), Path.Combine(reportLocation, "Reports - PDF"));
                }
                catch (Exception ex)
                {
                    m_Logger.Error("Exception in Renaming Reports folder structure: " + ex.Message);
                }
            }
        }

        }  
}

namespace Settings.Setting
{
/// <summary>
/// This setting stores the current used Language
/// </summary>
internal class CurrentLanguage : SpecificSettingBase
{
    /// <summary>
    /// Reads the registry for a string representing the language
    /// </summary>
    /// <typeparam name="T">String</typeparam>
    /// <returns>String representing the language</returns>
    public override T GetValue<T>()
    {
        this.ValidateIsString<T>();
        // Stored under the value name "CurrentLanguage". "Auto" is returned while no value exists.
        return GetRegistryValue((T)Convert.ChangeType("Auto", typeof(T)));
    }
}

/// <summary>
/// Stores the current settings related to the MediaEngine
/// </summary>
internal class MediaEngine : SpecificSettingBase
{
    /// <summary>
    /// Reads the media engine port setting
    /// </summary>
    /// <typeparam name="T">Integer</typeparam>
    /// <param name="settingDetail">Only accepts the specification "Port", defaults to the integer 36652</param>
    /// <returns>An integer indicating the port number</returns>
    public override T GetValue<T>(string settingDetail)
    {
        if (string.IsNullOrWhiteSpace(settingDetail))
        {
            throw new ArgumentException("The provided string is empty");
        }

        // Unlike the other settings, the detail must match "Port" exactly, including case.
        switch (settingDetail)
        {
            case "Port":
                this.ValidateIsOfType<T>(typeof(Int32));
                // Read from the value "MediaEnginePort". The int read back is converted to T,
                // which the check above pins to Int32.
                return (T)Convert.ChangeType(GetRegistryValueSpecialization(36652, "Port"), typeof(T));
            default:
                this.ThrowArgumentException("Setting Detail: " + settingDetail + " does not exists");
                break;
        }
        // ThrowArgumentException always throws. This return only satisfies the compiler.
        return default(T);
    }

    /// <summary>
    /// Sets a value indicating the port nummber for the media engine
    /// </summary>
    /// <typeparam name="T">Integer</typeparam>
    /// <param name="newValue">Port number used by the media engine</param>
    /// <param name="settingDetail">Only accepts the specification "Port"</param>
    public override void SetValue<T>(T newValue, string settingDetail)
    {
        if (string.IsNullOrWhiteSpace(settingDetail))
        {
            throw new ArgumentException("The provided string is empty");
        }

        switch (settingDetail)
        {
            case "Port":
                this.ValidateIsOfType<T>(typeof(Int32));
                this.SetRegistryKeyValue(newValue, "Port");
                break;
            default:
                this.ThrowArgumentException("Setting Detail: " + settingDetail + " does not exists");
                break;
        }
    }
}
/// <summary>
/// Stores PDF settings
/// </summary>
internal class PDF : SpecificSettingBase
{
    /// <summary>
    /// Indicates the selected report Theme
    /// </summary>
    /// <typeparam name="T">Enum of Type ReportTheme</typeparam>
    /// <param name="settingDetail">Either "Theme" or "Orientation"</param>
    /// <returns>A value corresponding to the registered value in the registry</returns>
    public override T GetValue<T>(string settingDetail)
    {
        if (string.IsNullOrWhiteSpace(settingDetail))
        {
            throw new ArgumentException("The provided string is empty");
        }
        switch (settingDetail.ToUpperInvariant())
        {
            case "THEME":
                this.ValidateIsOfType<T>(typeof(PDFTheme));
                // Read as a number from "PDFTheme" and cast to the enum without checking that it
                // is a defined member. An absent value gives enum value 0.
                return (T)Convert.ChangeType((PDFTheme)GetRegistryValueSpecialization(0, "Theme"), typeof(T));
            case "ORIENTATION":
                this.ValidateIsOfType<T>(typeof(PDFOrientation));
                return (T)Convert.ChangeType((PDFOrientation)GetRegistryValueSpecialization(0, "Orientation"), typeof(T));
            default:
                this.ThrowArgumentException("Setting Detail: " + settingDetail + " does not exists");
                break;
        }
        return default(T);
    }

    /// <summary>
    /// Changes the report theme
    /// </summary>
    /// <typeparam name="T">Enum of ReportTheme</typeparam>
    /// <param name="newValue">The new theme value from ReportTheme</param>
    /// <param name="settingDetail">Either "Theme" or "Orientation"</param>
    public override void SetValue<T>(T newValue, string settingDetail)
    {
        if (string.IsNullOrWhiteSpace(settingDetail))
        {
            throw new ArgumentException("The provided string is empty");
        }
        switch (settingDetail.ToUpperInvariant())
        {
            case "THEME":
                this.ValidateIsOfType<T>(typeof(PDFTheme));
                // Converted to Int32 first because the registry writer accepts only bool, int and
                // string. An enum T would be rejected there.
                this.SetRegistryKeyValue(Convert.ToInt32(newValue), "Theme");
                break;
            case "ORIENTATION":
                this.ValidateIsOfType<T>(typeof(PDFOrientation));
                this.SetRegistryKeyValue(Convert.ToInt32(newValue), "Orientation");
                break;
            default:
                this.ThrowArgumentException("Setting Detail: " + settingDetail + " does not exists");
                break;
        }
    }
}
/// <summary>
/// Stores the report related settings
/// </summary>
internal class Report : SpecificSettingBase
{
    /// <summary>
    /// Returns a setting specified by the provided string
    /// </summary>
    /// <typeparam name="T">String</typeparam>
    /// <param name="settingDetail">Either "Name" or "Description"</param>
    /// <returns>The requested setting</returns>
    public override T GetValue<T>(string settingDetail)
    {
        if (string.IsNullOrWhiteSpace(settingDetail))
        {
            throw new ArgumentException("The provided string is empty");
        }

        switch (settingDetail.ToUpperInvariant())
        {
            case "NAME":
                // The class-name prefix keeps "ReportName" apart from the project's "ProjectName".
                // T is not checked here and must accept conversion from an empty string, in
                // practice string.
                return GetRegistryValueSpecialization((T)Convert.ChangeType(string.Empty, typeof(T)), "Name");

            case "DESCRIPTION":
                return GetRegistryValueSpecialization((T)Convert.ChangeType(string.Empty, typeof(T)), "Description");
            default:
                    this.ThrowArgumentException("Setting Detail: " + settingDetail + " does not exists");
                break;
        }
        return default(T);
    }

    /// <summary>
    /// Sets the provided report setting
    /// </summary>
    /// <typeparam name="T">String</typeparam>
    /// <param name="newValue">The new value to write to the registry</param>
    /// <param name="settingDetail">Either "Name" or "Description"</param>
    public override void SetValue<T>(T newValue, string settingDetail)
    {
        if (string.IsNullOrWhiteSpace(settingDetail))
        {
            throw new ArgumentException("The provided string is empty");
        }

        switch (settingDetail.ToUpperInvariant())
        {
            case "NAME":
                this.ValidateIsString(newValue);
                this.SetRegistryKeyValue(newValue, "Name");
                break;

            case "DESCRIPTION":
                this.ValidateIsString(newValue);
                this.SetRegistryKeyValue(newValue, "Description");
                break;

            default:
                this.ThrowArgumentException("Setting Detail: " + settingDetail + " does not exists");
                break;
        }
    }
}

/// <summary>
/// This setting stores the current build version, meaning the version of the application which
/// preceeded this version
/// </summary>
internal class BuildVersion : SpecificSettingBase
{
    /// <summary>
    /// Reads the registry returning a string representing the build version
    /// </summary>
    /// <typeparam name="T">String</typeparam>
    /// <returns>String representing the last registered build version</returns>
    public override T GetValue<T>()
    {
        this.ValidateIsString<T>();
        // This default parses as 20.1 in the migration check. A first start with no stored value
        // therefore runs the cleanup for versions below 20.4.
        return GetRegistryValue((T)Convert.ChangeType("20.1 (9)", typeof(T)));
    }

    /// <summary>
    /// Sets the build version onto the registry
    /// </summary>
    /// <typeparam name="T">String</typeparam>
    /// <param name="newValue">A new build string to store into the registry</param>
    public override void SetValue<T>(T newValue)
    {
        this.ValidateIsString(newValue);
        this.SetRegistryKeyValue(newValue);
    }
}

/// <summary>
/// This setting stores the general application settings, such as stills and report location
/// </summary>
internal class Settings : SpecificSettingBase
{
    /// <summary>
    /// Returns an object representing the specified setting
    /// </summary>
    /// <typeparam name="T">Int32, String or Bool, see setting for details</typeparam>
    /// <param name="settingDetail">The requeste setting</param>
    /// <returns>The specified setting value</returns>
    public override T GetValue<T>(string settingDetail)
    {
        if (string.IsNullOrWhiteSpace(settingDetail))
        {
            throw new ArgumentException("The provided string is empty");
        }
        switch (settingDetail.ToUpperInvariant())
        {
            case "NUMBEROFSTILLS":
                // T is chosen by the caller and not checked here. The default is converted to T
                // first, so GetValue<int>("NumberOfStills") with nothing stored gives 3.
                return GetRegistryValueSpecialization((T)Convert.ChangeType(3, typeof(T)), "NumberOfStills");

            case "OFFSETFIRSTSTILL":
                return GetRegistryValueSpecialization((T)Convert.ChangeType(0, typeof(T)), "OffsetFirstStill");

            case "STILLRESOLUTION":
                return GetRegistryValueSpecialization((T)Convert.ChangeType(1024, typeof(T)), "StillResolution");

            case "STILLFORMAT":
                return GetRegistryValueSpecialization((T)Convert.ChangeType("jpg", typeof(T)), "StillFormat");

            case "REPORTLOCATION":
                // Defaults to the user's Documents folder joined with the data folder name.
                return GetRegistryValueSpecialization((T)Convert.ChangeType(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), SettingProvider.ZALDEREN_FOLDERNAME), typeof(T)), "ReportLocation");

            case "IGNOREPROXIES":
                return GetRegistryValueSpecialization((T)Convert.ChangeType(true, typeof(T)), "IgnoreProxies");

            case "GROUPREPORTS":
                return GetRegistryValueSpecialization((T)Convert.ChangeType(true, typeof(T)), "GroupReports");

            case "SAVEREPORTONSOURCE":
                return GetRegistryValueSpecialization((T)Convert.ChangeType(false, typeof(T)), "SaveReportOnSource");
        }

        // Unknown details fall out of the switch to here.
        this.ThrowArgumentException("Setting Detail: " + settingDetail + " does not exists");
        return default(T);
    }

    /// <summary>
    /// Sets the specified setting to the provided value
    /// </summary>
    /// <typeparam name="T">Either a Bool, a String or a Int32, see setting for details</typeparam>
    /// <param name="newValue">The new setting</param>
    /// <param name="settingDetail">A string representing the setting in question</param>
    public override void SetValue<T>(T newValue, string settingDetail)
    {
        if (string.IsNullOrWhiteSpace(settingDetail))
        {
            throw new ArgumentException("The provided string is empty");
        }
        switch (settingDetail.ToUpperInvariant())
        {
            case "NUMBEROFSTILLS":
                this.ValidateIsOfType<T>(typeof (Int32));
                this.SetRegistryKeyValue(newValue, "NumberOfStills");
                break;

            case "OFFSETFIRSTSTILL":
                this.ValidateIsOfType<T>(typeof(Int32));
                this.SetRegistryKeyValue(newValue, "OffsetFirstStill");
                break;

            case "STILLRESOLUTION":
                this.ValidateIsOfType<T>(typeof(Int32));
                this.SetRegistryKeyValue(newValue, "StillResolution");
                break;

            case "STILLFORMAT":
                this.ValidateIsString<T>();
                this.SetRegistryKeyValue(newValue, "StillFormat");
                break;

            case "REPORTLOCATION":
                this.ValidateIsString(newValue);
                this.SetRegistryKeyValue(newValue, "ReportLocation");
                break;

            case "IGNOREPROXIES":
                this.ValidateIsBoolean<T>();
                this.SetRegistryKeyValue(newValue, "IgnoreProxies");
                break;

            case "GROUPREPORTS":
                this.ValidateIsBoolean<T>();
                this.SetRegistryKeyValue(newValue, "GroupReports");
                break;

            case "SAVEREPORTONSOURCE":
                this.ValidateIsBoolean<T>();
                this.SetRegistryKeyValue(newValue, "SaveReportOnSource");
                break;

            default:
                this.ThrowArgumentException("Setting Detail: " + settingDetail + " does not exists");
                break;
        }
    }
}

/// <summary>
/// This setting stores information relevant to the creation of reports
/// </summary>
internal class Project : SpecificSettingBase
{
    /// <summary>
    /// Gets the specified Project specific setting
    /// </summary>
    /// <typeparam name="T">String</typeparam>
    /// <param name="settingDetail">The specified project specific setting: Logo, Name, Director, DOP, DIT or Notes</param>
    /// <returns>The value of the specified setting</returns>
    public override T GetValue<T>(string settingDetail)
    {
        if (string.IsNullOrWhiteSpace(settingDetail))
        {
            throw new ArgumentException("The provided string is empty");
        }

        switch (settingDetail.ToUpperInvariant())
        {
            case "LOGO":
                return GetRegistryValueSpecialization((T)Convert.ChangeType(string.Empty, typeof(T)), "Logo");

            case "NAME":
                return GetRegistryValueSpecialization((T)Convert.ChangeType(string.Empty, typeof(T)), "Name");

            case "DIRECTOR":
                return GetRegistryValueSpecialization((T)Convert.ChangeType(string.Empty, typeof(T)), "Director");

            case "DOP":
                return GetRegistryValueSpecialization((T)Convert.ChangeType(string.Empty, typeof(T)), "DOP");

            case "DIT":
                return GetRegistryValueSpecialization((T)Convert.ChangeType(string.Empty, typeof(T)), "DIT");

            case "NOTES":
                return GetRegistryValueSpecialization((T)Convert.ChangeType(string.Empty, typeof(T)), "Notes");
            default:
                this.ThrowArgumentException("Setting Detail: " + settingDetail + " does not exists");
                break;
        }
        return default(T);
    }

    /// <summary>
    /// Sets the specified setting
    /// </summary>
    /// <typeparam name="T">String</typeparam>
    /// <param name="newValue">Ne project setting</param>
    /// <param name="settingDetail">The project specific setting to set</param>
    public override void SetValue<T>(T newValue, string settingDetail)
    {
        if (string.IsNullOrWhiteSpace(settingDetail))
        {
            throw new ArgumentException("The provided string is empty");
        }
        switch (settingDetail.ToUpperInvariant())
        {
            case "LOGO":
                this.ValidateIsString(newValue);
                this.SetRegistryKeyValue(newValue, "Logo");
                break;

            case "NAME":
                this.ValidateIsString(newValue);
                this.SetRegistryKeyValue(newValue, "Name");
                break;

            case "DIRECTOR":
                this.ValidateIsString(newValue);
                this.SetRegistryKeyValue(newValue, "Director");
                break;

            case "DOP":
                this.ValidateIsString(newValue);
                this.SetRegistryKeyValue(newValue, "DOP");
                break;

            case "DIT":
                this.ValidateIsString(newValue);
                this.SetRegistryKeyValue(newValue, "DIT");
                break;

            case "NOTES":
                this.ValidateIsString(newValue);
                this.SetRegistryKeyValue(newValue, "Notes");
                break;

            default:
                this.ThrowArgumentException("Setting Detail: " + settingDetail + " does not exists");
                break;
        }
    }

    /// <summary>
    /// deletes a project specific setting
    /// </summary>
    /// <param name="settingDetail">The setting to delete</param>
    public override void DeleteValue(string settingDetail)
    {
        if (string.IsNullOrWhiteSpace(settingDetail))
        {
            throw new ArgumentException("The provided string is empty");
        }
        if(settingDetail.ToUpper()=="LOGO")
         {
        // Only the logo can be deleted. "ProjectLogo" is removed if present, and deleting a
        // missing value does nothing.
        this.DeleteRegistryKeyValue("Logo");
            }
    else
     {
     this.ThrowArgumentException("Setting Detail: " + settingDetail + " does not exists");
     }
    
              }
}

/// <summary>
/// This setting stores the log enabled setting
/// </summary>
internal class LogEnabled : SpecificSettingBase
{
    /// <summary>
    /// Provides the LogEnabled setting from the registry
    /// </summary>
    /// <typeparam name="T">Bool</typeparam>
    /// <returns>A bool indicating the Enabled state</returns>
    public override T GetValue<T>()
    {
        this.ValidateIsBoolean<T>();
        // Defaults to false. The value is written as a DWORD and read back by converting that
        // number to bool.
        return GetRegistryValue((T)Convert.ChangeType(false, typeof(T)));
    }

    /// <summary>
    /// Sets the LogEnabled setting
    /// </summary>
    /// <typeparam name="T">Bool</typeparam>
    /// <param name="newValue">A bool indicating the state of the LogEnabled</param>
    public override void SetValue<T>(T newValue)
    {
        this.ValidateIsBoolean(newValue);
        this.SetRegistryKeyValue(newValue);
    }
}

/// <summary>
/// This setting stores the beta updates enabled setting
/// </summary>
internal class BetaUpdatesEnabled : SpecificSettingBase
{
    /// <summary>
    /// Gets the Beta updates enabled state
    /// </summary>
    /// <typeparam name="T">Bool</typeparam>
    /// <returns>A bool indicating the state</returns>
    public override T GetValue<T>()
    {
        this.ValidateIsBoolean<T>();
        return GetRegistryValue((T)Convert.ChangeType(false, typeof(T)));
    }

    /// <summary>
    /// Sets the Beta updates enabled state
    /// </summary>
    /// <typeparam name="T">Bool</typeparam>
    /// <param name="newValue">The state</param>
    public override void SetValue<T>(T newValue)
    {
        this.ValidateIsBoolean(newValue);
        this.SetRegistryKeyValue(newValue);
    }
}

/// <summary>
/// This setting stores the alternative update location setting
/// </summary>
internal class AlternativeUpdateLocation : SpecificSettingBase
{
    /// <summary>
    /// Gets the alternative update location
    /// </summary>
    /// <typeparam name="T">String</typeparam>
    /// <returns>A string representing the location</returns>
    public override T GetValue<T>()
    {
        this.ValidateIsString<T>();
        return GetRegistryValue((T)Convert.ChangeType(string.Empty, typeof(T)));
    }
}

/// <summary>
/// This setting stores the debug logging enabled setting
/// </summary>
internal class DebugLoggingEnabled : SpecificSettingBase
{
    /// <summary>
    /// Gets the verbose logging enabled state
    /// </summary>
    /// <typeparam name="T">Bool</typeparam>
    /// <returns>A bool indicating the state</returns>
    public override T GetValue<T>()
    {
        this.ValidateIsBoolean<T>();
        return GetRegistryValue((T)Convert.ChangeType(false, typeof(T)));
    }

    /// <summary>
    /// Set the debug logging enabled state
    /// </summary>
    /// <typeparam name="T">Bool</typeparam>
    /// <param name="newValue">The state</param>
    public override void SetValue<T>(T newValue)
    {
        this.ValidateIsBoolean(newValue);
        this.SetRegistryKeyValue(newValue);
    }
}

/// <summary>
/// This setting stores the "notification enabled" state
/// </summary>
internal class NotificationEnabled : SpecificSettingBase
{
    /// <summary>
    /// Gets the "Notification enabled" state
    /// </summary>
    /// <typeparam name="T">Bool</typeparam>
    /// <returns>A bool representing the state</returns>
    public override T GetValue<T>()
    {
        this.ValidateIsBoolean<T>();
        return GetRegistryValue((T)Convert.ChangeType(false, typeof(T)));
    }

    /// <summary>
    /// Disables or enables the "Notification enabled"
    /// </summary>
    /// <typeparam name="T">Bool</typeparam>
    /// <param name="newValue">The new state</param>
    public override void SetValue<T>(T newValue)
    {
        this.ValidateIsBoolean(newValue);
        this.SetRegistryKeyValue(newValue);
    }
}

/// <summary>
/// Stores the ReleaseType setting of this instance
/// </summary>
internal class ReleaseType : SpecificSettingBase
{
    /// <summary> In Memory Backing field </summary>
    private ReleaseTypeEnum m_ReleaseType = ReleaseTypeEnum.RELEASE;

    /// <summary>
    /// Gets the release type for this instance
    /// </summary>
    /// <typeparam name="T">ReleaseTypeEnum or String</typeparam>
    /// <returns>The release type</returns>
    public override T GetValue<T>()
    {
        // Never read from or written to the registry. The value is the field, fixed at RELEASE.
        if (typeof(T).Equals(typeof(ReleaseTypeEnum)))
        {
            // Convert.ChangeType of an enum to its own type returns the value unchanged.
            return (T)Convert.ChangeType(m_ReleaseType, typeof(T));
        }
        else if (typeof(T).Equals(typeof(string)))
        {
            string value = null;
            switch (m_ReleaseType)
            {
                case ReleaseTypeEnum.ALPHA:
                case ReleaseTypeEnum.RELEASE:
                case ReleaseTypeEnum.BETA:
                    // The string form is the member name, e.g. "RELEASE".
                    value = m_ReleaseType.ToString();
                    break;
                default:
                    this.ThrowNotSupportedException();
                    break;
            }

            return (T)Convert.ChangeType(value, typeof(T));
        }

        // Types other than ReleaseTypeEnum and string are rejected.
        throw new NotSupportedException(string.Format("This setting does not support type: {0}", typeof(T)));
    }

    /// <summary>
    /// Throws an exception
    /// </summary>
    private void ThrowNotSupportedException()
    {
        throw new NotSupportedException(string.Format("This setting does not support ReleaseTypeEnum: {0}", this.m_ReleaseType));
    }

    /// <summary>
    /// Throws an exception because there is no registry value to set
    /// </summary>
    /// <typeparam name="T">Any</typeparam>
    /// <param name="newValue">N/A</param>
    public override void SetValue<T>(T newValue)
    {
        // This is hard coded anyway
        throw new NotImplementedException("This type can only be set hard coded");
    }
}
}
