/*
 * Base item for a colour conversion choice: a display name, an optional group, and IsEnabled,
 * which is the inverse of the licence flag fixed in the constructor. It raises no change
 * notifications, so IsEnabled does not change after creation.
 */
namespace ZaldeRen.ViewModels.ColorConversion
{
    public class ColorConversionViewModel
    {
        private bool _isDisabledByStandardLicense;

        public string DisplayName { get; set; }
        public string Group { get; set; }
        public bool IsEnabled
        {
            get { return !_isDisabledByStandardLicense; }
        }

        public ColorConversionViewModel(string displayName, bool isDisabledByStandardLicense, string group = null)
        {
            _isDisabledByStandardLicense = isDisabledByStandardLicense;
            DisplayName = displayName;
            Group = group;
        }

    }
}
