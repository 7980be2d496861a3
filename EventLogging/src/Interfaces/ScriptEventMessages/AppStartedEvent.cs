/*
 * Event with no fields, sent to scripts when the application starts.
 */
namespace EventLogging.Interfaces.ScriptEventMessages
{
    internal class AppStartedEvent : EventBase
    {
    }
}
