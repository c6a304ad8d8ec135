/*
 * Appends error, warning and information entries to text log files. With no path, entries go to a
 * Logs folder beside the executable, in a file named once per process from the time of first use.
 * With a path, they go to a company file in that folder, whose name SetCompanyLogFileName must set
 * first. The static text set by SetDefaultLogInfo goes into the header of every new entry, so
 * callers set it before logging a step.
 */
using System.IO;

namespace RoseExporter.Services
{
    public static class LoggerService
    {
        private const string LogFileFormatName = "RoseExporter_{0}.log";
        private const string CompanyLogFileFormatName = "{0}_{1}_{2}.log";
        private const string LogFolder = "Logs";
        /// <summary>
        /// Fixed on first read, so all general entries of one run share one file even as minutes
        /// pass.
        /// </summary>
        private static string logFileName;
        private static string companyLogFileName;
        private static string defaultLogInfo = string.Empty;

        internal static string LogFileName
        {
            get
            {
                if (string.IsNullOrWhiteSpace(logFileName))
                {
                    // The timestamp has day-month-year and hour-minute, so runs started in the
                    // same minute share a file.
                    logFileName = string.Format(LogFileFormatName, DateTime.Now.ToString("dd-MM-yyyy_HH-mm"));
                }

                return logFileName;
            }
        }

        internal static string LogPath => Path.Combine(Path.GetDirectoryName(Application.ExecutablePath), LogFolder);

        /// <summary>
        /// Sets the default log info, usually this will contain the name of the XLSX file, SAFT Year and Company
        /// </summary>
        /// <param name="message"></param>
        public static void SetDefaultLogInfo(string message)
        {
            defaultLogInfo = message;
        }

        /// <summary>
        /// Log an error message to the log file
        /// </summary>
        /// <param name="message">The error message</param>
        public static void LogError(string message, string filePath = "", bool isNewLog = true)
        {
            Log("Error: " + message, filePath, isNewLog);
        }

        /// <summary>
        /// Log an warning message to the log file
        /// </summary>
        /// <param name="message">The warning message</param>
        public static void LogWarning(string message, string filePath = "", bool isNewLog = true)
        {
            Log("Warning: " + message, filePath, isNewLog);
        }

        /// <summary>
        /// Log an information message to the log file
        /// </summary>
        /// <param name="message">The information message</param>
        public static void LogInfo(string message, string filePath = "", bool isNewLog = true)
        {
            Log("Information: " + message, filePath, isNewLog);
        }

        /// <summary>
        /// The name includes the current minute, so a later call in another minute starts a new
        /// company file.
        /// </summary>
        public static void SetCompanyLogFileName(string appInstance, string subscription)
        {
            companyLogFileName = string.Format(CompanyLogFileFormatName, appInstance, subscription, DateTime.Now.ToString("dd-MM-yyyy_HH-mm"));
        }

        public static string LogFilePath(string path, bool isCompany)
        {
            // If the company name was never set, Path.Combine throws on the null name; Log catches
            // that and shows it in a message box.
            var filePath = isCompany ? Path.Combine(path, companyLogFileName) : Path.Combine(path, LogFileName);

            return filePath;
        }

        private static void Log(string message, string logPath, bool isNewLog)
        {
            try
            {
                var isCompany = false;
                // Any non-blank path counts as a company log, whatever folder it points to.
                if (string.IsNullOrWhiteSpace(logPath))
                {
                    logPath = LogPath;
                }
                else
                {
                    isCompany = true;
                }

                if (!Directory.Exists(logPath))
                {
                    Directory.CreateDirectory(logPath);
                }

                // Opens in append mode, creating the file if needed; disposal at the end of Log
                // flushes each entry immediately.
                using var streamWriter = new StreamWriter(LogFilePath(logPath, isCompany), true);

                // A new entry writes separator lines, a timestamp with the default info, then the
                // message; otherwise only the message line is appended to the previous entry.
                if (isNewLog)
                {
                    streamWriter.WriteLine(new string('_', 100));
                    streamWriter.WriteLine(new string('*', 100));
                    streamWriter.WriteLine();
                    if (!string.IsNullOrWhiteSpace(defaultLogInfo))
                    {
                        streamWriter.WriteLine($"{DateTime.Now} | {defaultLogInfo}");
                    }
                    else
                    {
                        streamWriter.WriteLine($"{DateTime.Now}");
                    }
                    streamWriter.WriteLine();
                    streamWriter.WriteLine(message);
                }
                else
                {
                    streamWriter.WriteLine(message);
                }
            }
            catch (Exception ex)
            {
                // Logging failures never propagate to the caller; the user sees a message box
                // instead.
                MessageBox.Show("Error writing message: " + message + " to the log. Error: " + ex.Message);
            }
        }
    }
}
