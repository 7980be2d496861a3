/*
 * Groups the clips of a report under one folder path.
 */
using System.Collections.Generic;

namespace BusinessLogic.Interfaces
{
    public interface IFolder
    {
        string Path { get; set; }
        List<IClip> Media { get; set; }
    }
}
