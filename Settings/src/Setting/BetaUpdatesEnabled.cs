/*
 * Boolean setting stored through the base class's registry helpers; both directions reject
 * non-boolean types, and reads pass false as the default.
 */
using System;
using Settings.Interfaces;

namespace Settings.Setting;

internal class BetaUpdatesEnabled : SpecificSettingBase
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
