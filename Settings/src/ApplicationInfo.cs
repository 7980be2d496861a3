/*
 * Finds the assembly that supplies the application's version and file location, caching it on
 * first use, and separately reports the path of the running process's main module. Both cached
 * properties share one lookup, so whichever is read first fixes the assembly for the rest of the
 * process.
 */
using System;
using System.Reflection;
using log4net;

namespace Settings;

internal static class ApplicationInfo {
    private static readonly ILog m_Logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
    private static Assembly m_Assembly = null;

    public static Version ApplicationVersion {
        get {
            if (m_Assembly == null)
                m_Assembly = GetAssembly();

            return m_Assembly.GetName().Version;
        }
    }

    public static string ExecutingAssemblyFileLocation {
        get {
            if (m_Assembly == null)
                m_Assembly = GetAssembly();

            return m_Assembly.Location;
        }
    }

    public static string EntryAssemblyFileLocation => System.Diagnostics.Process.GetCurrentProcess().MainModule.FileName;

    /// <summary>
    /// Prefers the entry assembly, which can be null when managed code is started from an unmanaged
    /// host, and logs which assembly was chosen.
    /// </summary>
    private static Assembly GetAssembly() {
        Assembly asm = null;
        if (Assembly.GetEntryAssembly() != null)
            asm = Assembly.GetEntryAssembly();
        else if (Assembly.GetExecutingAssembly() != null)
            asm = Assembly.GetExecutingAssembly();
        else
            asm = Assembly.GetCallingAssembly();

        m_Logger.DebugFormat($"Using Assembly: {asm.GetName()} for version information");
        return asm;
    }
}
