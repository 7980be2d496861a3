/*
 * Marker for white-list entries; it adds nothing to the inherited Value.
 */
namespace BusinessLogic.Interfaces
{
    public interface IWhiteList : IBlackWhiteList
    {
    }
}
