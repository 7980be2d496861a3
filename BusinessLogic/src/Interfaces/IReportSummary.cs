/*
 * Totals for a report: clip count, frames, duration and size. The distinct clip types are kept in
 * a HashSet, which holds each type only once.
 */
using System.Collections.Generic;

namespace BusinessLogic.Interfaces
{
    public interface IReportSummary
    {
        long ClipCount { get; set; }
        HashSet<string> ClipTypes { get; }
        long Frames { get; set; }
        double Duration { get; set; }
        long Size { get; set; }
        string ColorConversion { get; set; }
    }
}
