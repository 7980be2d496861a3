namespace BusinessLogic.Nodes
{
    /// <summary>
    /// Several dropped folders.
    /// </summary>
    public class FolderCollectionNode : NodeBase
    {
        public FolderCollectionNode(string[] paths) : base(paths)
        {
        }
    }
}
