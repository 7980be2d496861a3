/*
 * A colour conversion choice backed by a LUT file path. Its group starts as null in the base
 * constructor and is then set to the localized LUT group header, so every LUT item falls under
 * that header.
 */
using Localization;

namespace ZaldeRen.ViewModels.ColorConversion
{
    public class LUTViewModel : ColorConversionViewModel
    {
        public string Path { get; set; }

        public LUTViewModel(string path, string displayName, bool isDisabledByStandardLicense)
            : base(displayName: displayName, isDisabledByStandardLicense: isDisabledByStandardLicense, group: null)
        {
            this.Path = path;
            Group = Zalderen.SettingsColorConversionMenuLUTsGroupHeader;
        }
    }
}
