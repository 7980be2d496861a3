/*
 * Common base type that lets RunScript accept any script event message.
 */
namespace EventLogging.Interfaces.ScriptEventMessages
{
    internal abstract class EventBase
    {
    }
}
