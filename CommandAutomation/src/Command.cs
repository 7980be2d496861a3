/*
 * Plain data classes for the commands the provider queues, where the subclass alone says which
 * action to run. The provider sets Processed once a command has run, so it can be removed. The
 * parameterless constructors allow creation without query parameters, as ToObject does for
 * CreateReport.
 */
namespace CommandAutomation
{
    public class Command
    {
        public bool Processed { get; set; }

        public bool token {  get; set; }
    }

    public class Restart : Command
    {
    }

    public class Quit : Command
    {
    }

    public class SentryCrash : Command
    { 
    }

    public class SentryException : Command
    {
    }

    public class CreateReport : Command
    {
        public string source { get; set; }
        public string destination { get; set; }
        public string name { get; set; }
        public string description { get; set; }

        public CreateReport()
        {
        }

        /// <summary>
        /// Get returns null for a missing name, so an absent query parameter leaves its field null.
        /// </summary>
        public CreateReport(System.Collections.Specialized.NameValueCollection parameters)
        {
            source = parameters.Get("source");
            destination = parameters.Get("destination");
            name = parameters.Get("name");
            description = parameters.Get("description");
        }
    }

    public class ActivateLicense : Command
    {
        public string key { get; set; }

        public ActivateLicense()
        {
        }

        public ActivateLicense(System.Collections.Specialized.NameValueCollection parameters)
        {
            key = parameters.Get("key");
        }
    }

    public class EnableDebugLogging : Command
    {
    }
}
