/*
 * Three progress indication kinds with fixed values 0 to 2.
 */
namespace Settings.Interfaces
{
    public enum ProgressIndicationType
    {
        BYTESPROCESSED = 0,
        SPEED = 1,
        ETA = 2
    }
}
