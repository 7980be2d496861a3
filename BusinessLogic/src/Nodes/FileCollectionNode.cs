namespace BusinessLogic.Nodes
{
    /// <summary>
    /// Several dropped media files.
    /// </summary>
    public class FileCollectionNode : NodeBase
    {
        public FileCollectionNode(string[] paths) : base(paths)
        {
        }

        public override string Name => Paths.Length == 0 ? string.Empty : Path.GetFileNameWithoutExtension(Paths[0]);
    }
}
