namespace BusinessLogic.Nodes
{
    /// <summary>
    /// A single dropped folder, indexed with all its sub folders.
    /// </summary>
    public class FolderNode : NodeBase
    {
        public FolderNode(string path) : base(new[] { path })
        {
        }
    }
}
