// Stand-in for the maker's build constants (Resources.Constants). No secrets: an empty SENTRY_URL
// turns Sentry off, and the appcasts point at this machine.
namespace Resources
{
    public static class Constants
    {
        public const string SENTRY_URL = "";
        public const string SPARKLE_APPCAST = "http://localhost:8765/zalderen/appcast.xml";
        public const string SPARKLE_APPCAST_BETA = "http://localhost:8765/zalderen/appcast-beta.xml";
        public const string SPARKLE_PUB_KEY = "";
    }
}
