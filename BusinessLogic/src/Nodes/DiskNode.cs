namespace BusinessLogic.Nodes
{
    /// <summary>
    /// A dropped disk or card: the root of a drive, named by its volume label.
    /// </summary>
    public class DiskNode : NodeBase
    {
        public DiskNode(string path) : base(new[] { path })
        {
        }

        public override string Name
        {
            get
            {
                try
                {
                    var label = new DriveInfo(Paths[0]).VolumeLabel;
                    return string.IsNullOrEmpty(label) ? Paths[0] : label;
                }
                catch (Exception)
                {
                    return Paths[0];
                }
            }
        }
    }
}
