/*
 * Describes a stills request: an input with a uri, a time and optional frames, and an output with
 * size, format, uri and filename.
 */
namespace BusinessLogic.Engine.MediaEngine
{
    public class MediaEngineStillsInput
    {
        public Input input { get; set; }
        public Output output { get; set; }

        /// <summary>
        /// Creating both parts here lets callers set their fields directly without null checks.
        /// </summary>
        public MediaEngineStillsInput()
        {
            input = new Input();
            output = new Output();
        }
    }

    public class Input
    {
        public string uri { get; set; }
        public string time { get; set; }
        /// <summary>
        /// Null when no frame count is given.
        /// </summary>
        public int? frames { get; set; }
    }

    public class Output
    {
        public int size { get; set; }
        public string format { get; set; }
        public string uri { get; set; }
        public string filename { get; set; }
    }
}
