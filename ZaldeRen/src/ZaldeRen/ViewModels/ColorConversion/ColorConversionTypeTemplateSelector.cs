/*
 * Chooses a data template by the item's view model type. LUT and no-conversion items share
 * StandardTemplate, Rec709 items get RawToRec709Template, and any other item falls back to the
 * base selector.
 */
using System.Windows;
using System.Windows.Controls;
using ZaldeRen.ViewModels;
using ZaldeRen.ViewModels.ColorConversion;

namespace ZaldeRen.ViewModels.ColorConversion
{
    public class ColorConversionTypeTemplateSelector : DataTemplateSelector
    {
        public DataTemplate RawToRec709Template { get; set; }
        public DataTemplate StandardTemplate { get; set; }

        /// <summary>
        /// The base DataTemplateSelector returns null, so an unlisted item type gets no template
        /// from this selector.
        /// </summary>
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            if (item is LUTViewModel || item is NoColorConversionViewModel)
            {
                return StandardTemplate;
            }
            else if (item is Rec709ColorConversionViewModel)
            {
                return RawToRec709Template;
            }

            return base.SelectTemplate(item, container);
        }

    }
}
