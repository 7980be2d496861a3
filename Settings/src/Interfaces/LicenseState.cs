/*
 * Two license states, with unlicensed as the zero value.
 */
namespace Settings.Interfaces
{
    public enum LicenseState
    {
        UNLICENSED = 0,
        LICENSED = 1,
    }
}
