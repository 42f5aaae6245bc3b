using System;
using System.IO;
using System.Web;

namespace FT.LogAndTrace
{
    /// <summary>
    /// Writes trace lines into App_Data/Trace.log of the site.
    /// </summary>
    public static class Logger
    {
        /// <summary>
        /// There is one lock per application domain, so it orders writes from concurrent requests
        /// in this process only.
        /// </summary>
        private static readonly object objLock = new object();

        #region Methods

        /// <summary>
        /// Logs that a method starts.
        /// </summary>
        public static void LogMethodEntry(string strModuleName, string strPageName, string strMethodName, string strUserName, string strSessionId)
        {
            // ModuleName ends in '/', so module and page join into a path such as
            // "~/LBS/OfflineFundTransM.aspx".
            WriteLine("ENTRY " + strModuleName + strPageName + " " + strMethodName + " user=" + strUserName + " session=" + strSessionId);
        }

        /// <summary>
        /// Logs that a method ends.
        /// </summary>
        public static void LogMethodExit(string strModuleName, string strPageName, string strMethodName, string strUserName, string strSessionId)
        {
            WriteLine("EXIT " + strModuleName + strPageName + " " + strMethodName + " user=" + strUserName + " session=" + strSessionId);
        }

        /// <summary>
        /// Logs an exception a method caught.
        /// </summary>
        public static void LogException(string strModuleName, string strPageName, string strMethodName, Exception ex, string strUserName, string strSessionId)
        {
            // The exception is written with its stack trace whatever EXCEPTION_STACKTRACE_STATUS
            // says.
            WriteLine("EXCEPTION " + strModuleName + strPageName + " " + strMethodName + " user=" + strUserName + " session=" + strSessionId + " " + ex);
        }

        /// <summary>
        /// Appends one time-stamped line to the log file; a failure to write is not the caller's.
        /// </summary>
        internal static void WriteLine(string strLine)
        {
            // Any failure to write is swallowed, so logging never breaks a request, and the line
            // is lost without notice.
            try
            {
                string strFolder = Path.Combine(HttpRuntime.AppDomainAppPath, "App_Data");
                lock (objLock)
                {
                    Directory.CreateDirectory(strFolder);
                    // The time is local, to the millisecond, with no offset.
                    File.AppendAllText(Path.Combine(strFolder, "Trace.log"), DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff ") + strLine + Environment.NewLine);
                }
            }
            catch (Exception)
            {
            }
        }

        #endregion
    }
}
