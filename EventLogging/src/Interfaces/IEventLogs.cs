/*
 * Contract for raising script-backed application events and listing the events that accept
 * scripts.
 */
using System.Collections.Generic;

namespace EventLogging.Interfaces
{
    public interface IEventLogs
    {
        void AppStarted();
        void ReportCreated(bool result, string[] sourcePaths, string htmlPath, string pdfPath, string error = null);
        List<EventScriptInformation> GetSupportedEvents();
    }
} 
