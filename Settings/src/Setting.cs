/*
 * Stores per-user settings as named values under one registry key in the current user's hive. Each
 * value name is the concrete class name, optionally followed by a detail suffix.
 * SpecificSettingBase implements ISpecificSetting with virtual members that throw by default, so
 * each subclass overrides only the overloads it supports. Subclasses map a case-insensitive detail
 * string to a value name and a default, validate the generic type before writing, and read through
 * GetRegistryValueSpecialization, which converts the stored object with Convert.ChangeType.
 * Booleans and ints are written as DWORD and strings as REG_SZ, while ReleaseType returns a value
 * fixed in code.
 */
using Settings.Setting;
using Settings.Interfaces;
using System;
using System.Collections.Generic;
using System.IO;

namespace Settings
{
    public enum LicenseType
    {
        STANDARD,
        PRO
    }
}

namespace Settings.Interfaces
{
    public interface ISetting
    {
        IReadOnlyList<ISpecificSetting> Settings { get; }

        ISpecificSetting GetSetting(string settingName);
    }

    public interface ISpecificSetting
    {
        /// <summary>
        /// For every SpecificSettingBase subclass this is the runtime class name, such as "Report"
        /// or "Settings".
        /// </summary>
        string SettingName { get; }

        T GetValue<T>();
        /// <summary>
        /// The overloads without a detail address one value for the whole setting, and those with a
        /// detail address one of several values. The base class messages follow that split.
        /// </summary>
        T GetValue<T>(string settingDetail);

        void SetValue<T>(T newValue);
        void SetValue<T>(T newValue, string settingDetail);

        void DeleteValue();
        void DeleteValue(string settingDetail);
    }

    public enum LimeProcessState
    {
        NONE,
        ACTIVATING,
        DEACTIVATING
    }

    public enum PDFOrientation
    {
        /// <summary>
        /// The Description attributes give display text that differs from the member names. For
        /// example, LANDSCAPE carries "Landscape".
        /// </summary>
        [System.ComponentModel.Description("Portrait")]
        PORTRAIT,
        [System.ComponentModel.Description("Landscape")]
        LANDSCAPE
    }

    public enum PDFTheme
    {
        [System.ComponentModel.Description("Dark")]
        DARKMODE,
        [System.ComponentModel.Description("Light")]
        LIGHTMODE
    }

    public enum ProgressIndicationType
    {
        BYTESPROCESSED,
        SPEED,
        ETA
    }
}

namespace Settings.Setting
{
    /// <summary>
    /// A read-only setting whose value comes from the field initializer, never from the registry.
    /// Both SetValue overloads end in an exception.
    /// </summary>
    internal class ReleaseType : SpecificSettingBase
    {
        private readonly FenleNex.Win.SharedDependencies.UpdateController.Types.ReleaseTypeEnum _releaseType = FenleNex.Win.SharedDependencies.UpdateController.Types.ReleaseTypeEnum.Beta;

        public override T GetValue<T>()
        {
            // Asking for the enum type returns the field itself. Asking for string returns its
            // enum name, for example "Beta".
            if (typeof(T).Equals(typeof(FenleNex.Win.SharedDependencies.UpdateController.Types.ReleaseTypeEnum)))
                return (T)Convert.ChangeType(_releaseType, typeof(T));

            else if (typeof(T).Equals(typeof(string)))
            {
                // Stays null only in the default branch, which throws before the conversion below
                // is reached.
                string value = null;

                switch (_releaseType)
                {
                    case FenleNex.Win.SharedDependencies.UpdateController.Types.ReleaseTypeEnum.NONE:
                    case FenleNex.Win.SharedDependencies.UpdateController.Types.ReleaseTypeEnum.Beta:
                    case FenleNex.Win.SharedDependencies.UpdateController.Types.ReleaseTypeEnum.RC:
                        value = _releaseType.ToString();
                        break;
                    // Any channel other than NONE, Beta or RC is refused rather than converted to
                    // a string.
                    default:
                        ThrowNotSupportedException();
                        // The compiler does not know the helper always throws, so the section
                        // still needs break to avoid falling through.
                        break;
                }

                return (T)Convert.ChangeType(value, typeof(T));
            }

            // Any T other than the enum or string is refused, including int.
            throw new NotSupportedException($"This setting does not support type: {typeof(T)}");
        }

        private void ThrowNotSupportedException() => throw new NotSupportedException($"This setting does not support ReleaseTypeEnum: {_releaseType}");

        public override void SetValue<T>(T newValue)
        {
            throw new NotImplementedException("This type can only be set hard coded");
        }
    }
    
    /// <summary>
    /// Value names are "Settings" plus the detail, because SettingName is the class name. For
    /// example, detail "numberofstills" reads and writes "SettingsNumberOfStills".
    /// </summary>
    internal class Settings : SpecificSettingBase
    {
        public override T GetValue<T>(string settingDetail)
        {
            // Null and whitespace are rejected first, since ToUpperInvariant on null would throw
            // NullReferenceException instead of ArgumentException.
            if (string.IsNullOrWhiteSpace(settingDetail))
                throw new ArgumentException("The provided string is empty");

            // Matching ignores case, but the registry name always uses the fixed casing passed in
            // each case.
            switch (settingDetail.ToUpperInvariant())
            {
                case "NUMBEROFSTILLS":
                    // Each default is converted to T before the lookup, so T must be convertible
                    // from the default's type. GetValue<int> yields 3 and GetValue<string> yields
                    // "3", while a bool request for StillFormat fails because "jpg" cannot become
                    // bool.
                    return this.GetRegistryValueSpecialization<T>((T)Convert.ChangeType(3, typeof(T)), "NumberOfStills");
                case "OFFSETFIRSTSTILL":
                    return this.GetRegistryValueSpecialization<T>((T)Convert.ChangeType(0, typeof(T)), "OffsetFirstStill");
                case "STILLRESOLUTION":
                    return this.GetRegistryValueSpecialization<T>((T)Convert.ChangeType(512, typeof(T)), "StillResolution");
                case "STILLFORMAT":
                    return this.GetRegistryValueSpecialization<T>((T)Convert.ChangeType("jpg", typeof(T)), "StillFormat");
                case "REPORTLOCATION":
                    // The default is a ZaldeRen folder inside the user's Documents folder,
                    // computed on each call.
                    return this.GetRegistryValueSpecialization<T>((T)Convert.ChangeType(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), "ZaldeRen"), typeof(T)), "ReportLocation");
                case "IGNOREPROXIES":
                    return this.GetRegistryValueSpecialization<T>((T)Convert.ChangeType(true, typeof(T)), "IgnoreProxies");
                case "GROUPREPORTS":
                    return this.GetRegistryValueSpecialization<T>((T)Convert.ChangeType(true, typeof(T)), "GroupReports");
                case "SAVEREPORTONSOURCE":
                    return this.GetRegistryValueSpecialization<T>((T)Convert.ChangeType(false, typeof(T)), "SaveReportOnSource");
                case "CLEARCACHE":
                    return this.GetRegistryValueSpecialization<T>((T)Convert.ChangeType(true, typeof(T)), "ClearCache");
                case "LUTFILE":
                    return this.GetRegistryValueSpecialization<T>((T)Convert.ChangeType(string.Empty, typeof(T)), "LutFile");
                case "REC709COLORCONVERSIONENABLED":
                    return this.GetRegistryValueSpecialization<T>((T)Convert.ChangeType(true, typeof(T)), "Rec709ColorConversionEnabled");
            }

            // ThrowArgumentException always throws. The return after it only satisfies the
            // compiler's requirement that every path returns a value.
            this.ThrowArgumentException("Setting Detail: " + settingDetail + " does not exists");
            return (T)Convert.ChangeType(string.Empty, typeof(T));
        }

        /// <summary>
        /// Each case validates T before writing, so a wrong type throws NotSupportedException and
        /// leaves the registry untouched. ClearCache has a read default above but no case here, so
        /// setting it ends in ArgumentException.
        /// </summary>
        public override void SetValue<T>(T newValue, string settingDetail)
        {
            if (string.IsNullOrWhiteSpace(settingDetail))
                throw new ArgumentException("The provided string is empty");

            switch (settingDetail.ToUpperInvariant())
            {
                case "NUMBEROFSTILLS":
                    // The check is exact type equality, so a long or short value is refused even
                    // when it would fit in an int.
                    ValidateIsOfType<T>(typeof(int));
                    this.SetRegistryKeyValue<T>(newValue, "NumberOfStills");
                    return;
                case "OFFSETFIRSTSTILL":
                    ValidateIsOfType<T>(typeof(int));
                    this.SetRegistryKeyValue<T>(newValue, "OffsetFirstStill");
                    return;
                case "STILLRESOLUTION":
                    ValidateIsOfType<T>(typeof(int));
                    this.SetRegistryKeyValue<T>(newValue, "StillResolution");
                    return;
                case "STILLFORMAT":
                    // Only the type is checked here, whereas ReportLocation and LutFile also
                    // reject a null value.
                    this.ValidateIsString<T>();
                    this.SetRegistryKeyValue<T>(newValue, "StillFormat");
                    return;
                case "REPORTLOCATION":
                    this.ValidateIsString(newValue);
                    this.SetRegistryKeyValue<T>(newValue, "ReportLocation");
                    return;
                case "IGNOREPROXIES":
                    this.ValidateIsBoolean<T>();
                    this.SetRegistryKeyValue<T>(newValue, "IgnoreProxies");
                    return;
                case "GROUPREPORTS":
                    this.ValidateIsBoolean<T>();
                    this.SetRegistryKeyValue<T>(newValue, "GroupReports");
                    return;
                case "SAVEREPORTONSOURCE":
                    this.ValidateIsBoolean<T>();
                    this.SetRegistryKeyValue<T>(newValue, "SaveReportOnSource");
                    return;
                case "LUTFILE":
                    this.ValidateIsString(newValue);
                    this.SetRegistryKeyValue<T>(newValue, "LutFile");
                    return;
                case "REC709COLORCONVERSIONENABLED":
                    this.ValidateIsBoolean<T>();
                    this.SetRegistryKeyValue<T>(newValue, "Rec709ColorConversionEnabled");
                    return;
            }

            this.ThrowArgumentException("Setting Detail: " + settingDetail + " does not exists");
        }

        /// <summary>
        /// Only these two details can be deleted. Once a value is gone, GetValue falls back to its
        /// default again, an empty string for LutFile and true for Rec709ColorConversionEnabled.
        /// </summary>
        public override void DeleteValue(string settingDetail)
        {
            if (string.IsNullOrWhiteSpace(settingDetail))
                throw new ArgumentException("The provided string is empty");

            switch (settingDetail.ToUpperInvariant())
            {
                case "LUTFILE":
                    this.DeleteRegistryKeyValue("LutFile");
                    return;
                case "REC709COLORCONVERSIONENABLED":
                    this.DeleteRegistryKeyValue("Rec709ColorConversionEnabled");
                    return;
            }

            this.ThrowArgumentException("Setting Detail: " + settingDetail + " does not exists");
        }
    }

    /// <summary>
    /// Stores "ReportName" and "ReportDescription", both read with an empty-string default and
    /// written only as non-null strings.
    /// </summary>
    internal class Report : SpecificSettingBase
    {
        public override T GetValue<T>(string settingDetail)
        {
            if (string.IsNullOrWhiteSpace(settingDetail))
                throw new ArgumentException("The provided string is empty");

            switch (settingDetail.ToUpperInvariant())
            {
                case "NAME":
                    return GetRegistryValueSpecialization<T>((T)Convert.ChangeType(string.Empty, typeof(T)), "Name");
                case "DESCRIPTION":
                    return GetRegistryValueSpecialization<T>((T)Convert.ChangeType(string.Empty, typeof(T)), "Description");
            }

            ThrowArgumentException("Setting Detail: " + settingDetail + " does not exists");
            return (T)Convert.ChangeType(string.Empty, typeof(T));
        }

        public override void SetValue<T>(T newValue, string settingDetail)
        {
            if (string.IsNullOrWhiteSpace(settingDetail))
                throw new ArgumentException("The provided string is empty");

            switch (settingDetail.ToUpperInvariant())
            {
                case "NAME":
                    ValidateIsString(newValue);
                    this.SetRegistryKeyValue<T>(newValue, "Name");
                    return;
                case "DESCRIPTION":
                    ValidateIsString(newValue);
                    this.SetRegistryKeyValue<T>(newValue, "Description");
                    return;
            }

            ThrowArgumentException("Setting Detail: " + settingDetail + " does not exists");
        }
    }

    /// <summary>
    /// Default bodies throw NotImplementedException, so an ISpecificSetting call that the subclass
    /// does not override fails at runtime, not at compile time.
    /// </summary>
    public abstract class SpecificSettingBase : ISpecificSetting
    {
        /// <summary>
        /// A single static logger is shared by all subclasses and named after SpecificSettingBase,
        /// not after each subclass.
        /// </summary>
        protected static readonly log4net.ILog m_Logger =
    log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// The same key in two forms: relative to the current user's hive for OpenSubKey, and as a
        /// full path for Registry.GetValue and SetValue. Both must change together.
        /// </summary>
        private const string m_SubKey = "Software\\ZaldeRen";

        private const string m_RegistryKey = "HKEY_CURRENT_USER\\Software\\ZaldeRen";

        public string SettingName => GetType().Name;

        public virtual T GetValue<T>()
        {
            throw new NotImplementedException("This Setting does not support retrieval of a single value");
        }

        public virtual T GetValue<T>(string settingDetail)
        {
            throw new NotImplementedException("This Setting does not support retrieval of a multiple values");
        }

        public virtual void SetValue<T>(T newValue)
        {
            throw new NotImplementedException("This value cannot be set");
        }

        public virtual void SetValue<T>(T newValue, string settingDetail)
        {
            throw new NotImplementedException("This value cannot be set");
        }

        public virtual void DeleteValue()
        {
            throw new NotImplementedException("This value can not be deleted");
        }

        public virtual void DeleteValue(string settingDetail)
        {
            throw new NotImplementedException("This value can not be deleted");
        }

        /// <summary>
        /// Without a suffix, the value name is the class name alone.
        /// </summary>
        protected T GetRegistryValue<T>(T defaultValue) => GetRegistryValueSpecialization(defaultValue, string.Empty);

        protected T GetRegistryValueSpecialization<T>(T defaultValue, string specialization)
        {
            // Registry.GetValue returns defaultValue when the value name is missing under the
            // ZaldeRen key, and null when the key itself is missing. Because booleans are stored
            // as DWORD, a stored 1 comes back as an int and Convert.ChangeType turns it into true.
            var value = Microsoft.Win32.Registry.GetValue(m_RegistryKey, SettingName + specialization, defaultValue) ?? defaultValue;

            // If the stored object cannot be converted to T, for example a non-numeric string
            // requested as int, Convert.ChangeType throws.
            return (T)Convert.ChangeType(value, typeof(T));
        }

        protected bool RegistryKeyExists() => this.RegistryKeyExists(string.Empty);

        /// <summary>
        /// Reading with a null default makes a missing key and a missing value both yield null, so
        /// either case returns false.
        /// </summary>
        protected bool RegistryKeyExists(string specialization)
        {
            var registryValue = Microsoft.Win32.Registry.GetValue(m_RegistryKey, SettingName + specialization, null);

            return registryValue != null;

        }

        protected void SetRegistryKeyValue<T>(T registryValue) => this.SetRegistryKeyValue(registryValue, string.Empty);

        /// <summary>
        /// Dispatch uses the exact type of T, not the runtime value, so a bool passed as object is
        /// refused. Registry.SetValue creates the key if it is absent.
        /// </summary>
        protected void SetRegistryKeyValue<T>(T registryValue, string specialization)
        {
            var key = SettingName + specialization;

            if (typeof(T).Equals(typeof(bool)) || typeof(T).Equals(typeof(int)))
            {
                m_Logger.Debug($"Updating {key} to value {registryValue}");

                // With the DWord kind, true is stored as 1 and false as 0, which
                // GetRegistryValueSpecialization later converts back.
                Microsoft.Win32.Registry.SetValue(m_RegistryKey, key, registryValue, Microsoft.Win32.RegistryValueKind.DWord);
                return;
            }
            else if (typeof(T).Equals(typeof(string)))
            {
                m_Logger.Debug($"Updating {key} to value {registryValue}");

                Microsoft.Win32.Registry.SetValue(m_RegistryKey, key, registryValue, Microsoft.Win32.RegistryValueKind.String);
                return;
            }

            // Reached for every other T before any registry write happens.
            throw new NotSupportedException($"This setting does not support type: {typeof(T)}");
        }

        protected void DeleteRegistryKeyValue()
        {
            // The existence check runs first because RegistryKey.DeleteValue(name) throws when the
            // value is absent. Deleting a missing value therefore does nothing.
            if (this.RegistryKeyExists())
            {
                // The key is opened writable so the value can be removed, and the null-conditional
                // call covers a key that vanished after the check.
                using (Microsoft.Win32.RegistryKey key = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(m_SubKey, true))
                {
                    key?.DeleteValue(SettingName);
                }
            }
        }

        /// <summary>
        /// Deletes "SettingName + specialization", for example "SettingsLutFile". Being virtual, it
        /// lets a subclass change how deletion is done.
        /// </summary>
        protected virtual void DeleteRegistryKeyValue(string specialization)
        {
            var key = SettingName + specialization;

            if (this.RegistryKeyExists(specialization))
            {
                using (Microsoft.Win32.RegistryKey keySettings = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(m_SubKey, true))
                {
                    keySettings?.DeleteValue(key);
                }
            }
        }

        /// <summary>
        /// Rejects a null value before checking the type, so a null reaching here throws
        /// ArgumentNullException instead of NotSupportedException.
        /// </summary>
        protected void ValidateIsBoolean<T>(T value)
        {
            ValidateNotNull(value);
            ValidateIsBoolean<T>();
        }

        protected void ValidateIsBoolean<T>()
        {
            if (!typeof(T).Equals(typeof(bool)))
                throw new NotSupportedException("This setting does not support Boolean");
        }

        protected void ValidateIsString<T>()
        {
            if (!typeof(T).Equals(typeof(string)))
                throw new NotSupportedException("This setting does not support String");
        }

        protected void ValidateIsString<T>(T value)
        {
            ValidateNotNull(value);
            ValidateIsString<T>();
        }

        /// <summary>
        /// The emptiness check applies to the detail string, not to the setting's value.
        /// </summary>
        protected void ValidateIsStringAndNotNullOrEmpty<T>(string detail)
        {
            this.ValidateIsString<T>();

            if (string.IsNullOrWhiteSpace(detail))
                throw new ArgumentException("The provided string is empty");
        }

        /// <summary>
        /// Always throws, so callers place a dummy return after it to satisfy the compiler.
        /// </summary>
        protected void ThrowArgumentException(string message)
        {
            throw new ArgumentException(message);
        }

        protected void ValidateNotNull<T>(T value)
        {
            // For a non-nullable value type T this comparison is always false, so only null
            // references and empty nullables are rejected.
            if (value == null)
                throw new ArgumentNullException("The provided type is null");
        }

        /// <summary>
        /// Only T is inspected; the passed value plays no part in the check.
        /// </summary>
        protected void ValidateIsEnum<T>(T value)
        {
            if (!typeof(T).IsEnum)
                throw new NotSupportedException("This setting does not support Enum");
        }

        /// <summary>
        /// Requires exact equality, so derived or convertible types are refused.
        /// </summary>
        protected void ValidateIsOfType<T>(Type type)
        {
            if (typeof(T) != type)
                throw new NotSupportedException("This setting does not support Type '" + type + "'");
        }
    }
}
