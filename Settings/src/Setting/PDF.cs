/*
 * Handles two enum-valued details of the PDF output, theme and orientation, chosen by a
 * case-insensitive detail name. Values are stored as integers: writes turn the enum into its
 * underlying number with Convert.ToInt32, and reads cast the stored integer back to the enum
 * before converting it to T.
 */
using System;
using Settings.Interfaces;

namespace Settings.Setting;

internal class PDF : SpecificSettingBase
{
    public override T GetValue<T>(string settingDetail)
    {
        if (string.IsNullOrWhiteSpace(settingDetail))
            throw new ArgumentException("The provided string is empty");

        switch (settingDetail.ToUpperInvariant())
        {
            case "THEME":
                ValidateIsOfType<T>(typeof(PDFTheme));
                // Falls back to dark or portrait when nothing is stored. The cast accepts any
                // stored integer, even one that matches no enum member.
                return (T)Convert.ChangeType((PDFTheme)GetRegistryValueSpecialization((int)PDFTheme.DARKMODE, "Theme"), typeof(T));
            case "ORIENTATION":
                ValidateIsOfType<T>(typeof(PDFOrientation));
                // Orientation follows the same stored-integer round trip as theme, with portrait
                // passed as the default.
                return (T)Convert.ChangeType((PDFOrientation)GetRegistryValueSpecialization((int)PDFOrientation.PORTRAIT, "Orientation"), typeof(T));
            default:
                {
                    // The following return runs only if ThrowArgumentException returns without
                    // throwing.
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
            case "THEME":
                ValidateIsOfType<T>(typeof(PDFTheme));
                // For example, a theme whose underlying value is 1 is stored as 1 and turned back
                // into that member by the cast in GetValue.
                SetRegistryKeyValue(Convert.ToInt32(newValue), "Theme");
                break;
            case "ORIENTATION":
                ValidateIsOfType<T>(typeof(PDFOrientation));
                SetRegistryKeyValue(Convert.ToInt32(newValue), "Orientation");
                break;
            default:
                {
                    ThrowArgumentException($"Setting Detail: {settingDetail} does not exists");
                    break;
                }
        }
    }
}
