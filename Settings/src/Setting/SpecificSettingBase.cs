namespace Settings.Setting
{
    using log4net;
    using Microsoft.Win32;
    using Settings.Interfaces;
    using System;
    using System.Reflection;

    /// <summary>
    /// Basic implementation of the ISpecificSetting interface, provides typical implementations for registry based settings, not all settings are derived from this class
    /// </summary>
    public abstract class SpecificSettingBase : ISpecificSetting
    {
        /// <summary> A Sub key of HKEY_CURRENT_USER where the setting is stored </summary>
        private const string m_SubKey = @"Software\Zalderen";
        /// <summary> A Key under HKEY_CURRENT_USER where the settings are stored </summary>
        private const string m_RegistryKey = @"HKEY_CURRENT_USER\Software\Zalderen";
        /// <summary> A Logging instance </summary>
        protected static readonly ILog m_Logger = LogManager.GetLogger(MethodInfo.GetCurrentMethod().DeclaringType);

        /// <summary> Gets the type of the setting </summary>
        public string SettingName
        {
            get
            {
                // Also the prefix of every registry value name. For example, "Settings" plus
                // "NumberOfStills" gives "SettingsNumberOfStills". As this is the runtime type
                // name, renaming a subclass leaves its stored values behind under the old name.
                return this.GetType().Name;
            }
        }

        /// <summary> Returns the value of this setting </summary>
        /// <typeparam name="T">Generic Type</typeparam>
        /// <returns>Returns the setting value</returns>
        public virtual T GetValue<T>()
        {
            // Subclasses override only the overloads they support. The rest throw here.
            throw new NotImplementedException("This Setting does not support retrieval of a single value");
        }

        /// <summary> Returns the value of this setting </summary>
        /// <typeparam name="T">Generic Type</typeparam>
        /// <param name="settingDetail">The detail about the setting to return</param>
        /// <returns>Generic type of value set within the setting</returns>
        public virtual T GetValue<T>(string settingDetail)
        {
            throw new NotImplementedException("This Setting does not support retrieval of a multiple values");
        }

        /// <summary> Sets the value of this setting </summary>
        /// <typeparam name="T">Generic Type</typeparam>
        /// <param name="newValue">The value to set the setting to</param>
        public virtual void SetValue<T>(T newValue)
        {
            throw new NotImplementedException("This value cannot be set");
        }

        /// <summary> Sets the value of this setting </summary>
        /// <typeparam name="T">Generic Type</typeparam>
        /// <param name="newValue">The value to set the setting to</param>
        /// <param name="settingDetail">The detail about the setting to set</param>
        public virtual void SetValue<T>(T newValue, string settingDetail)
        {
            throw new NotImplementedException("This value cannot be set");
        }

        /// <summary> Deletes the setting from the store </summary>
        public virtual void DeleteValue()
        {
            throw new NotImplementedException("This value can not be deleted");
        }

        /// <summary> Deletes the setting from the store </summary>
        public virtual void DeleteValue(string settingDetail)
        {
            throw new NotImplementedException("This value can not be deleted");
        }

        /// <summary>
        /// Fetches the request setup value from the Registry
        /// </summary>
        /// <typeparam name="T">Setting Type</typeparam>
        /// <param name="defaultValue">A default value for the setting</param>
        /// <returns>The setting or the default value</returns>
        protected T GetRegistryValue<T>(T defaultValue)
        {
            // An empty specialization reads the value named exactly after the class, e.g.
            // "LogEnabled".
            return this.GetRegistryValueSpecialization(defaultValue, string.Empty);
        }

        /// <summary>
        /// Fetches the request setup value from the Registry
        /// </summary>
        /// <typeparam name="T">Setting Type</typeparam>
        /// <param name="defaultValue">A default value for the setting</param>
        /// <param name="specialization">Specific directive indicating the setting</param>
        /// <returns>The setting or the default value</returns>
        protected T GetRegistryValueSpecialization<T>(T defaultValue, string specialization)
        {
           // Registry.GetValue returns null when the key itself is missing and the default when
           // only the value is missing. "??" covers the first case. The stored object is then
           // converted to T, so a DWORD 1 read with T = bool gives true. A stored string that
           // cannot convert to T throws.
           return (T)Convert.ChangeType(Registry.GetValue(m_RegistryKey, this.SettingName + specialization, defaultValue) ?? defaultValue, typeof(T));
        }

        /// <summary>
        /// This method returns the value indicating if the registry content for the SettingName value exists
        /// </summary>
        /// <returns>The value indicating if the registry content for the SettingName value exists</returns>
        protected bool RegistryKeyExists()
        {
            return this.RegistryKeyExists(string.Empty);
        }

        /// <summary>
        /// This method returns the value indicating if the registry content for the SettingName value exists
        /// </summary>
        /// <param name="specialization">Specific directive indicating the setting</param>
        /// <returns>The value indicating if the registry content for the SettingName value exists</returns>
        protected bool RegistryKeyExists(string specialization)
        {
            // A null default makes a missing value detectable, because an existing value is never
            // returned as null.
            return  Registry.GetValue(m_RegistryKey, this.SettingName + specialization, null) != null;
        }

        /// <summary>
        /// Fetches the request setup value from the Registry
        /// </summary>
        /// <typeparam name="T">Setting Type</typeparam>
        /// <param name="registryValue">the new value to set in the registry</param>
        protected void SetRegistryKeyValue<T>(T registryValue)
        {
            this.SetRegistryKeyValue(registryValue, string.Empty);
        }

        /// <summary>
        /// Fetches the request setup value from the Registry
        /// </summary>
        /// <typeparam name="T">Setting Type</typeparam>
        /// <param name="registryValue">the new value to set in the registry</param>
        /// <param name="specialization">Specific directive indicating the setting</param>
        protected void SetRegistryKeyValue<T>(T registryValue, string specialization)
        {
            string registryValueName = this.SettingName + specialization;
            // Both bool and int are stored as DWORD, so true is written as 1. Registry.SetValue
            // creates the key when it does not exist. Enums and other types must be converted
            // before the call, as PDF does.
            if (typeof(T).Equals(typeof(bool)) || typeof(T).Equals(typeof(int)))
            {            
                m_Logger.Debug(string.Format("Updating {0} to value {1}", registryValueName, registryValue));
                Microsoft.Win32.Registry.SetValue(m_RegistryKey, registryValueName, registryValue, Microsoft.Win32.RegistryValueKind.DWord);
            }
            else if (typeof(T).Equals(typeof(string)))
            {
                m_Logger.Debug(string.Format("Updating {0} to value {1}", registryValueName, registryValue));
                Microsoft.Win32.Registry.SetValue(m_RegistryKey, registryValueName, registryValue, Microsoft.Win32.RegistryValueKind.String);
            }
            else
            {
                throw new NotSupportedException(string.Format("This setting does not support type: {0}", typeof(T)));
            }
        }

        protected void DeleteRegistryKeyValue()
        {
            // RegistryKey.DeleteValue with only a name throws when the value is missing, hence the
            // existence check first. The null test covers the key being gone by the time it is
            // opened.
            if (this.RegistryKeyExists() == true)
            {
                using (RegistryKey rk = Registry.CurrentUser.OpenSubKey(m_SubKey, true))
                {
                    if (rk != null)
                    {
                        rk.DeleteValue(this.SettingName);
                    }
                }
            }
        }

        protected virtual void DeleteRegistryKeyValue(string specialization)
        {
            string registryValueName = this.SettingName + specialization;
            if (this.RegistryKeyExists(specialization) == true)
            {
                using (RegistryKey rk = Registry.CurrentUser.OpenSubKey(m_SubKey, true))
                {
                    if (rk != null)
                    {
                        rk.DeleteValue(registryValueName);
                    }
                }
            }
        }

        /// <summary>
        /// Validates if the value is Boolean and if it is not null
        /// </summary>
        /// <typeparam name="T">Generic Type</typeparam>
        /// <param name="value">The value to check</param>
        protected void ValidateIsBoolean<T>(T value)
        {
            // The null check runs first, so a null string raises ArgumentNullException rather than
            // a type error.
            this.ValidateNotNull(value);
            this.ValidateIsBoolean<T>();
        }

        /// <summary>
        /// Validates if the value is Boolean
        /// </summary>
        /// <typeparam name="T">Generic Type</typeparam>
        protected void ValidateIsBoolean<T>()
        {
            if (!typeof(T).Equals(typeof(bool)))
            {
                throw new NotSupportedException("This setting does not support Boolean");
            }
        }

        /// <summary>
        /// Validates if the value is String
        /// </summary>
        /// <typeparam name="T">Generic Type</typeparam>
        protected void ValidateIsString<T>()
        {
            if (!typeof(T).Equals(typeof(string)))
            {
                throw new NotSupportedException("This setting does not support String");
            }
        }

        /// <summary>
        /// Validates if the value is String
        /// </summary>
        /// <typeparam name="T">Generic Type</typeparam>
        /// <param name="value">The value to check</param>
        protected void ValidateIsString<T>(T value)
        {
            this.ValidateNotNull(value);
            this.ValidateIsString<T>();
        }

        /// <summary>
        /// Validates if the value is String and if it is null or empty
        /// </summary>
        /// <typeparam name="T">Generic Type</typeparam>
        /// <param name="detail">The type to check</param>
        protected void ValidateIsStringAndNotNullOrEmpty<T>(string detail)
        {
            this.ValidateIsString<T>();
            // The type of T is checked before the detail string.
            if (string.IsNullOrWhiteSpace(detail))
            {
                throw new ArgumentException("The provided string is empty");
            }
        }

        /// <summary>
        /// Throws an exception to indicate invalid input
        /// </summary>
        /// <param name="message">Exception Message</param>
        protected void ThrowArgumentException(string message)
        {
            throw new ArgumentException(message);
        }

        /// <summary>
        /// Throws an exception to indicate invalid input
        /// </summary>
        /// <typeparam name="T">Generic Type</typeparam>
        /// <param name="value">The value to check</param>
        protected void ValidateNotNull<T>(T value)
        {
            // For a non-nullable value type T this comparison is always false. Only null
            // references and empty nullables throw.
            if (value == null)
            {
                throw new ArgumentNullException("The provided type is null");
            }
        }

        /// <summary>
        /// Throws an exception to indicate invalid input
        /// </summary>
        /// <typeparam name="T">Generic Type</typeparam>
        /// <param name="value">The value to check</param>
        protected void ValidateIsEnum<T>(T value)
        {
            if (!typeof(T).IsEnum)
            {
                throw new NotSupportedException("This setting does not support Enum");
            }
        }

        /// <summary>
        /// Throws an exception to indicate invalid input
        /// </summary>
        /// <typeparam name="T">Generic Type</typeparam>
        /// <param name="type">The type to check</param>
        protected void ValidateIsOfType<T>(Type type)
        {
            // Exact match only. A derived type, or int? checked against Int32, is rejected.
            if (typeof(T) != type)
            {
                throw new NotSupportedException("This setting does not support Type '" + type.ToString() +"'");
            }
        }
    }
}
