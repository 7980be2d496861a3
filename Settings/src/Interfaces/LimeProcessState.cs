/*
 * Three process states, where the zero value NONE is neither activating nor deactivating.
 */
namespace Settings.Interfaces
{
    public enum LimeProcessState
    {
        NONE = 0,
        ACTIVATING = 1,
        DEACTIVATING = 2
    }
}
