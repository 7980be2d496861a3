/*
 * String setting stored through the base class's registry helpers; reads and writes require a
 * string type, and reads default to empty.
 */
using System;

namespace Settings.Setting;

internal class CurrentLanguage : SpecificSettingBase
{
    public override T GetValue<T>()
    {
        ValidateIsString<T>();
        return GetRegistryValue((T)Convert.ChangeType(string.Empty, typeof(T)));
    }

    public override void SetValue<T>(T newValue)
    {
        ValidateIsString(newValue);
        SetRegistryKeyValue(newValue);
    }
}
