/*
 * Marker for black-list entries; it adds nothing to the inherited Value.
 */
namespace BusinessLogic.Interfaces
{
    public interface IBlackList : IBlackWhiteList
    {

    }
}
