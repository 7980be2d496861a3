/*
 * Holds the properties of one audio stream: its index, codec identifiers, timing values, bit rate,
 * sample rate and layout.
 */
namespace BusinessLogic.Engine.MediaEngine
{
    public class Audiostream
    {
        public int index { get; set; }
        public string fourCC { get; set; }
        public Timebase timeBase { get; set; }
        public Starttime startTime { get; set; }
        public Duration duration { get; set; }
        public long bitRate { get; set; }
        public string codec { get; set; }
        public int sampleRate { get; set; }
        public string layout { get; set; }
    }
}
