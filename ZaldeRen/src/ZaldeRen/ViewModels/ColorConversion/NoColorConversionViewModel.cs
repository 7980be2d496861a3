/*
 * The no-conversion choice: it passes false as the licence flag, so it is always enabled, and it
 * has no group.
 */
namespace ZaldeRen.ViewModels.ColorConversion
{
    public class NoColorConversionViewModel : ColorConversionViewModel
    {
        public NoColorConversionViewModel(string displayName) 
            : base(displayName: displayName, isDisabledByStandardLicense: false, group: null)
        {
        }
    }
}
