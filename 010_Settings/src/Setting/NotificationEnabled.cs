/*
 * Checks that the requested or supplied type is boolean, then reads or writes the registry value
 * through the base class, with reads defaulting to true.
 */
using System;

namespace Settings.Setting
{
    internal class NotificationEnabled : SpecificSettingBase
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
