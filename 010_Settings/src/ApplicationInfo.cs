using System.Reflection;
using log4net;

namespace Settings
{
    /// <summary>
    /// Provides information about the current running Assembly
    /// </summary>
    internal static class ApplicationInfo
    {
        /// <summary> Reference to Logging Object </summary>
        private static readonly ILog m_Logger = LogManager.GetLogger(MethodInfo.GetCurrentMethod().DeclaringType);
        /// <summary> Provides a singleton instance </summary>
        private static Assembly m_Assembly = null;

        /// <summary> Gets the Version of the assembly </summary>
        public static System.Version ApplicationVersion
        {
            get
            {
                // Resolved on the first read of either property and then shared, so both
                // properties describe the same assembly.
                if (m_Assembly == null)
                {
                    m_Assembly = GetAssembly();
                }
                return m_Assembly.GetName().Version;
            }
        }

        /// <summary> Gets the Location of the assembly </summary>
        public static string ApplicationLocation
        {
            get
            {
                if (m_Assembly == null)
                {
                    m_Assembly = GetAssembly();
                }
                return m_Assembly.Location;
            }
        }

        /// <summary>
        /// Gets the assembly, preferring the Entry assembly over the executing assembly
        /// </summary>
        /// <returns>Preferred assembly</returns>
        private static Assembly GetAssembly()
        {
            Assembly asm = null;
            // The entry assembly is null when the code runs inside an unmanaged host. This
            // library's own assembly then supplies the version and location.
            if (Assembly.GetEntryAssembly() != null)
            {
                asm = Assembly.GetEntryAssembly();
            }
            else if (Assembly.GetExecutingAssembly() != null)
            {
                asm = Assembly.GetExecutingAssembly();
            }
            else
            {
                asm = Assembly.GetCallingAssembly();
            }

            // Logged so it is visible which assembly the version number came from.
            m_Logger.DebugFormat(string.Format("Using Assembly: {0} for version information", asm.GetName()));
            return asm;
        }
    }
}
