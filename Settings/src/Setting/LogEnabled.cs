/*
 * Boolean setting handled like the other flags, except that reads pass true as the default rather
 * than false.
 */
using System;
using Settings.Interfaces;

namespace Settings.Setting;

internal class LogEnabled : SpecificSettingBase
{
    public override T GetValue<T>()
    {
        ValidateIsBoolean<T>();
        return GetRegistryValue((T)Convert.ChangeType(true, typeof(T)));
    }

    public override void SetValue<T>(T newValue)
    {
        ValidateIsBoolean(newValue);
        SetRegistryKeyValue(newValue);
    }
}
