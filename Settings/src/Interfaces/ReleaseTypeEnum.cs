/*
 * Release stages ordered alpha, beta, release with values 0 to 2.
 */
namespace Settings.Interfaces
{
    public enum ReleaseTypeEnum
    {
        ALPHA = 0,
        BETA = 1,
        RELEASE = 2
    }
}
