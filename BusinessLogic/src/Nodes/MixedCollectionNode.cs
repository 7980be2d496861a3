namespace BusinessLogic.Nodes
{
    /// <summary>
    /// Dropped files and folders together.
    /// </summary>
    public class MixedCollectionNode : NodeBase
    {
        public MixedCollectionNode(string[] paths) : base(paths)
        {
        }
    }
}
