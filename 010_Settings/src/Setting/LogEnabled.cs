/*
 * Reads and writes a boolean setting through the base class's registry helpers, checking the type
 * first and using true as the read default.
 */
using System;

namespace Settings.Setting
{
    internal class LogEnabled : SpecificSettingBase
    {
        public override T GetValue<T>()
        {
            ValidateIsBoolean<T>();

            return GetRegistryValue(
                defaultValue: (T)Convert.ChangeType(true, typeof(T)));
        }

        public override void SetValue<T>(T newValue)
        {
            ValidateIsBoolean(newValue);

            SetRegistryKeyValue(newValue);
        }
    }
}
