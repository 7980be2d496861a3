/*
 * Holds a single status string in a public field.
 */
namespace BusinessLogic.Engine.MediaEngine
{
    public class MediaEngineStatus
    {
        public string status;
    }
}
