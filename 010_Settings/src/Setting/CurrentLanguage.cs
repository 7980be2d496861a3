/*
 * Reads and writes a string-only setting through the base class's registry helpers, checking the
 * type first and using an empty string as the read default.
 */
using System;
namespace Settings.Setting
{
    internal class CurrentLanguage : SpecificSettingBase
    {
        public override T GetValue<T>()
        {
            ValidateIsString<T>();

            return GetRegistryValue(
                defaultValue: (T)Convert.ChangeType(string.Empty, typeof(T)));
        }

        public override void SetValue<T>(T newValue)
        {
            ValidateIsString(newValue);

            SetRegistryKeyValue(newValue);
        }
    }
}
