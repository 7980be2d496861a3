/*
 * Exposes six free-text project details, such as name and notes, selected by a case-insensitive
 * detail name and each kept under its own stored value name. Reads pass an empty string converted
 * to T as the default, and writes require a string value. Only the logo can be deleted;
 * DeleteValue rejects any other detail name.
 */
using System;
using Settings.Interfaces;

namespace Settings.Setting;

internal class Project : SpecificSettingBase
{
    public override T GetValue<T>(string settingDetail)
    {
        if (string.IsNullOrWhiteSpace(settingDetail))
            throw new ArgumentException("The provided string is empty");

        switch (settingDetail.ToUpperInvariant())
        {
            // No type check happens on reads, so T must be convertible from an empty string: with
            // T as int, Convert.ChangeType("", typeof(int)) throws a FormatException before any
            // lookup.
            case "LOGO":
                return GetRegistryValueSpecialization((T)Convert.ChangeType(string.Empty, typeof(T)), "Logo");
            case "NAME":
                return GetRegistryValueSpecialization((T)Convert.ChangeType(string.Empty, typeof(T)), "Name");
            case "DIRECTOR":
                return GetRegistryValueSpecialization((T)Convert.ChangeType(string.Empty, typeof(T)), "Director");
            case "DOP":
                return GetRegistryValueSpecialization((T)Convert.ChangeType(string.Empty, typeof(T)), "DOP");
            case "DIT":
                return GetRegistryValueSpecialization((T)Convert.ChangeType(string.Empty, typeof(T)), "DIT");
            case "NOTES":
                return GetRegistryValueSpecialization((T)Convert.ChangeType(string.Empty, typeof(T)), "Notes");
            default:
                {
                    // The return after this call runs only if ThrowArgumentException returns.
                    ThrowArgumentException($"Setting Detail: {settingDetail} does not exists");
                    return (T)Convert.ChangeType(string.Empty, typeof(T));
                }
        }
    }

    public override void SetValue<T>(T newValue, string settingDetail)
    {
        if (string.IsNullOrWhiteSpace(settingDetail))
            throw new ArgumentException("The provided string is empty");

        switch (settingDetail.ToUpperInvariant())
        {
            case "LOGO":
                // Detail names map one to one onto stored value names, so "dop" and "DOP" both
                // write "DOP".
                ValidateIsString(newValue);
                SetRegistryKeyValue(newValue, "Logo");
                break;
            case "NAME":
                ValidateIsString(newValue);
                SetRegistryKeyValue(newValue, "Name");
                break;
            case "DIRECTOR":
                ValidateIsString(newValue);
                SetRegistryKeyValue(newValue, "Director");
                break;
            case "DOP":
                ValidateIsString(newValue);
                SetRegistryKeyValue(newValue, "DOP");
                break;
            case "DIT":
                ValidateIsString(newValue);
                SetRegistryKeyValue(newValue, "DIT");
                break;
            case "NOTES":
                ValidateIsString(newValue);
                SetRegistryKeyValue(newValue, "Notes");
                break;
            default:
                {
                    ThrowArgumentException($"Setting Detail: {settingDetail} does not exists");
                    break;
                }
        }
    }

    public override void DeleteValue(string settingDetail)
    {
        if (string.IsNullOrWhiteSpace(settingDetail))
            throw new ArgumentException("The provided string is empty");

        // Any detail other than the logo goes to ThrowArgumentException, and the early return
        // keeps the delete from running if that call returns.
        if (settingDetail.ToUpper() != "LOGO")
        {
            ThrowArgumentException($"Setting Detail: {settingDetail} does not exists");
            return;
        }
        
        DeleteRegistryKeyValue("Logo");
    }
}
