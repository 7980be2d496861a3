/*
 * String setting whose read default is "20.1 (9)"; SettingProvider parses the text before '(' as a
 * Version to decide whether older data needs migrating.
 */
using System;

namespace Settings.Setting;
internal class BuildVersion : SpecificSettingBase
{
    public override T GetValue<T>()
    {
        ValidateIsString<T>();
        return GetRegistryValue((T)Convert.ChangeType("20.1 (9)", typeof(T)));
    }

    public override void SetValue<T>(T newValue)
    {
        ValidateIsString(newValue);
        SetRegistryKeyValue(newValue);
    }
}
