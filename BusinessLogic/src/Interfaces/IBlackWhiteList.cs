/*
 * Common base for list entries, each exposing one string Value; WhiteListComparer compares entries
 * by it.
 */
namespace BusinessLogic.Interfaces
{
    public interface IBlackWhiteList
    {
        string Value { get; }
    }
}
