/*
 * Dark and light themes, each tagged with a readable Description attribute.
 */
using System.ComponentModel;

namespace Settings.Interfaces
{
    public enum PDFTheme
    {
        [Description("Dark")]
        DARKMODE,

        [Description("Light")]
        LIGHTMODE
    }
}
