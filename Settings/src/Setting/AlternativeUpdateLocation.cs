/*
 * String setting that is only read here, with an empty string passed as the default.
 */
using System;
using log4net;
using Settings.Interfaces;

namespace Settings.Setting;
internal class AlternativeUpdateLocation : SpecificSettingBase
{
    public override T GetValue<T>()
    {
        ValidateIsString<T>();
        return GetRegistryValue((T)Convert.ChangeType(string.Empty, typeof(T)));
    }
}
