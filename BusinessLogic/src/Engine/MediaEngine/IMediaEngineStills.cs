/*
 * Holds a list of thumbnails, each described by its uri, MIME type, width, height and a stitched
 * flag.
 */
using System.Collections.Generic;

namespace BusinessLogic.Engine.MediaEngine
{
    public class MediaEngineStills
    {
        public List<Thumbnail> thumbnails { get; set; }
    }

    public class Thumbnail
    {
        public string uri { get; set; }
        public string mimeType { get; set; }
        public int width { get; set; }
        public int height { get; set; }
        public bool stitched { get; set; }
    }
}
