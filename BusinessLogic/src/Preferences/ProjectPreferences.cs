/*
 * Plain bag of fields with the options a report job works from: still count and offset, colour
 * conversion, PDF look, project details and where the report is written. The job fills in an empty
 * ReportName itself.
 */
using Settings;
using Settings.Interfaces;

namespace BusinessLogic.Preferences
{
	public class ProjectPreferences
	{
        public int NumberOfStills;
		public int OffsetFirstStill;
		
		public string LUTFile;
		public bool Rec709ColorConversion;
		public PDFTheme PDFTheme;
		public PDFOrientation PDFOrientation;
		public int StillResolution;
		public string StillFormat;
		
        //  Project settings
        public string ReportName;
        public string ReportDescription;
        public string ProjectLogo;
        public string ProjectName;
        public string Director;
        public string DOP;
        public string DIT;
        public string Notes;
        
        public string ReportPath;
        /// <summary>
        /// When set, the HTML folder, the PDF and a shortcut go under shared "Reports - HTML" and
        /// "Reports - PDF" folders below ReportPath. When not set, each report gets its own folder.
        /// </summary>
        public bool GroupReports;
        public bool SaveReportOnSource;
        public string SaveReportOnSourcePath; // used if SaveReportOnSource = true, and this is the source path
	}
}
