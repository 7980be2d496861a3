/*
 * Builds a Sentry attachment from a given file name or, with no arguments, by writing the buffered
 * log4net memory events to a timestamped file in the application data folder and using that file
 * as the attachment.
 */
using System;
using System.IO;
using System.Linq;
using log4net.Appender;
using log4net.Repository.Hierarchy;
using Settings;
using FenleNex.Win.SharedDependencies.Utilities.SentryHelper;

namespace ZaldeRen
{
    public class SentryZalderenAttachment : SentryAttachment
    {
        public SentryZalderenAttachment(string fileName) : base(fileName)
        {
        }

        public SentryZalderenAttachment()
        {
            // Append the memory log
            try
            {
                // Only an appender named "MemoryAppender" that is a MemoryAppender is used;
                // otherwise nothing is written and FileName is not set here.
                if (((Hierarchy)log4net.LogManager.GetRepository()).GetAppenders()
                        .Where(appender => appender.Name.Equals("MemoryAppender"))
                        .FirstOrDefault() is MemoryAppender memoryAppender)
                {
                    // The timestamp has one-second resolution, so attachments created within the
                    // same second get the same path.
                    FileName =
                        $"{Path.Combine(SettingProvider.Instance.ApplicationDataFolder, $"Zalderen_Sentry_{DateTime.Now:yyyyMMddHHmmss}.log")}";
                    if (File.Exists(FileName))
                        File.Delete(FileName);

                    var events = memoryAppender.GetEvents();

                    using (FileStream stream = new FileStream(FileName, FileMode.Create))
                    using (TextWriter textWriter = new StreamWriter(stream))
                    {
                        foreach (var loggingEvent in events)
                        {
                            // Each event is written with the appender's own layout, so the file
                            // matches the configured log format.
                            memoryAppender.Layout.Format(textWriter, loggingEvent);
                        }
                    }
                }
            }
            catch
            {

            }
        }
    }
}
