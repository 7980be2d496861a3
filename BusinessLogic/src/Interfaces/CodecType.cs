namespace BusinessLogic.Interfaces
{
    /// <summary>
    /// Chooses which metadata key set is applied when a clip is mapped.
    /// </summary>
    public enum CodecType
    {
        RED, // Standard RedCode Metadata, and standard Prores metadata
        ARRI, // Standard Arriraw metadata
        GENERAL // for other codec formats
    }
}
