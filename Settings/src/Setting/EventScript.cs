/*
 * Groups three values under one setting, picked by a case-insensitive detail name: two script
 * strings and a scripting flag. The two strings are cached in fields after their first read, so
 * later reads skip the base class lookup; the flag is looked up on every read. Writing a null or
 * empty string deletes the stored value and clears the cache instead of storing an empty string.
 */
using System;
using Settings.Interfaces;

namespace Settings.Setting;
internal class EventScript : SpecificSettingBase
{
    /// <summary>
    /// Null means not loaded yet; each write sets the field again, and a delete resets it to null
    /// so the next read fetches it anew.
    /// </summary>
    private string _reportCreated;
    private string _appStarted;
    private bool _allowScripting;

    public override T GetValue<T>(string settingDetail)
    {
        if (string.IsNullOrWhiteSpace(settingDetail)) 
            throw new ArgumentException("The provided string is empty");

        // Upper-casing with the invariant culture makes "appStarted" and "APPSTARTED" select the
        // same case.
        switch (settingDetail.ToUpperInvariant())
        {
            case "REPORTCREATED":
                {
                    
                    ValidateIsString<T>();
                    if (_reportCreated == null)
                        _reportCreated = GetRegistryValueSpecialization(string.Empty, "ReportCreated");
                    return (T)Convert.ChangeType(_reportCreated, typeof(T));
                }
            case "APPSTARTED":
                {

                    ValidateIsString<T>();
                    if (_appStarted == null)
                        _appStarted = GetRegistryValueSpecialization(string.Empty, "AppStarted");
                    return (T)Convert.ChangeType(_appStarted, typeof(T));
                }
            case "ALLOWSCRIPTING":
                {
                    ValidateIsBoolean<T>();
                    return GetRegistryValueSpecialization((T)Convert.ChangeType(false, typeof(T)), "AllowScripting");
                }
            default:
                {
                    // The return after this call is reached only if ThrowArgumentException returns
                    // without throwing, and it yields an empty string converted to T.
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
            case "REPORTCREATED":
                {
                    ValidateIsOfType<T>(typeof(string));
                    if (newValue == null || string.IsNullOrEmpty(newValue.ToString()))
                    {
                        DeleteRegistryKeyValue("ReportCreated");
                        _reportCreated = null;
                    }
                    else
                    {
                        SetRegistryKeyValue(newValue.ToString(), "ReportCreated");
                        // The cache takes the same text that was just written, so a following
                        // GetValue returns it without a lookup.
                        _reportCreated = newValue.ToString();
                    }
                    break;
                }
            case "APPSTARTED":
                {
                    ValidateIsOfType<T>(typeof(string));
                    if (newValue == null || string.IsNullOrEmpty(newValue.ToString()))
                    {
                        DeleteRegistryKeyValue("AppStarted");
                        _appStarted = null;
                    }
                    else
                    {
                        SetRegistryKeyValue(newValue.ToString(), "AppStarted");
                        _appStarted = newValue.ToString();
                    }
                    break;
                }
            case "ALLOWSCRIPTING":
                {
                    ValidateIsOfType<T>(typeof(bool));
                    // Unlike the strings, the flag has no cache field, so nothing else needs
                    // updating here.
                    SetRegistryKeyValue(newValue, "AllowScripting");
                    break;
                }
            default:
                {
                    ThrowArgumentException($"Setting Detail: {settingDetail} does not exists");
                    break;
                }
        }
    }
}
