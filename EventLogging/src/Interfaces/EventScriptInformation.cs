namespace EventLogging.Interfaces
{
    /// <summary>
    /// One event a script can be set for. Setting is the detail name of the EventScript setting
    /// that holds the script's path.
    /// </summary>
    public class EventScriptInformation
    {
        public string Name { get; set; }
        public string Description { get; set; }
        public string Setting { get; set; }
        public string ScriptPath { get; set; }
    }
}
