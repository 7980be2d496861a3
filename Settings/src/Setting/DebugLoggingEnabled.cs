/*
 * Boolean setting read and written through the base class's registry helpers, type-checked both
 * ways, with false as the read default.
 */
using System;

namespace Settings.Setting;

internal class DebugLoggingEnabled : SpecificSettingBase
{
    public override T GetValue<T>()
    {
        ValidateIsBoolean<T>();
        return GetRegistryValue((T)Convert.ChangeType(false, typeof(T)));
    }

    public override void SetValue<T>(T newValue)
    {
        ValidateIsBoolean(newValue);
        SetRegistryKeyValue(newValue);
    }
}
