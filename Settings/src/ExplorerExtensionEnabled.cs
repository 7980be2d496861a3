/*
 * Boolean setting kept through the base class's registry helpers; reads and writes are
 * type-checked, and reads pass false as the default.
 */
using System;
using Settings.Interfaces;
using Settings.Setting;

namespace Settings;
internal class ExplorerExtensionEnabled: SpecificSettingBase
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
