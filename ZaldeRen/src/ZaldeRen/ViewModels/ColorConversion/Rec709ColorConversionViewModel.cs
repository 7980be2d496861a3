/*
 * The Rec709 choice adds only a distinct type, which the template selector matches to pick
 * RawToRec709Template; its group stays null.
 */
namespace ZaldeRen.ViewModels.ColorConversion
{
    public class Rec709ColorConversionViewModel : ColorConversionViewModel
    {
        public Rec709ColorConversionViewModel(string displayName, bool isDisabledByStandardLicense) 
            : base(displayName: displayName, isDisabledByStandardLicense: isDisabledByStandardLicense, group: null)
        {
        }
    }
}
