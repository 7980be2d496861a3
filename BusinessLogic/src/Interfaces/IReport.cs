/*
 * Holds a report's name, description, project details, summary and per-folder clip lists. The
 * summary is the only part that cannot be replaced.
 */
using System.Collections.Generic;

namespace BusinessLogic.Interfaces
{
    public interface IReport
    {
        string ReportName { get; set; }
        string ReportDescription { get; set; }
        IProjectInformation ProjectInformation { get; set; }
        IReportSummary Summary { get; }
        List<IFolder> Folders { get; set; }
    }
}
