/*
 * Two page orientations, each tagged with a readable Description attribute.
 */
using System.ComponentModel;

namespace Settings.Interfaces
{
    public enum PDFOrientation
    {
        [Description("Portrait")]
        PORTRAIT,

        [Description("Landscape")]
        LANDSCAPE
    }
}
