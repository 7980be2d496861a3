namespace BusinessLogic.Nodes
{
    /// <summary>
    /// A single dropped media file.
    /// </summary>
    public class FileNode : NodeBase
    {
        public FileNode(string path) : base(new[] { path })
        {
        }

        public override string Name => Path.GetFileNameWithoutExtension(Paths[0]);
    }
}
