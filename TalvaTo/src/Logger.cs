using System;
using System.Linq;
using System.IO;
using System.Reflection;

namespace TalvaTo
{
    /// <summary>
    /// Quick implementation of a logger class with basic ability to control log level.
    /// The logger also has the the capability of managing the log file.  You can set a
    /// maximum size before it backs up the existing log and you can also control the 
    /// maximum age of log files.
    /// </summary>
    public class Logger
    {
        /// <summary>
        /// Order matters: a message is written when its level is at or below LogLevel, so higher
        /// means more output. Info sits below Warn, so level Info hides warnings. Aliases share
        /// values, so Enum.GetName may print any alias, for example DBG for Debug.
        /// </summary>
        public enum Level { None = 0, Fatal = 1, Error = 2, Info = 3, Warn = 4, Debug = 5, Trace = 6,
            FATAL = Fatal, INFO = Info, DEBUG = Debug, DBG = Debug, FINE = Debug, Dump = Debug, TRACE = Trace, TRC = Trace }
        /// <summary>Levels a message is written at; Optional messages show only at Trace.</summary>
        public enum WriteLevel { Fatal = 1, Error = 2, Info = 3, Warn = 4, Debug = 5, Optional = 6 }

        private Level LogLevel;
        private StreamWriter SWLogFile;
        private string LogFilename;
        private int LogMaxSize;
        public int MaxAge { get; set; }
        private bool LogBackupOriginal;
        private bool LogWriteToConsole;
        private bool IncludeThreadId = true;
        private bool IncludeLogLevel = true;

        /// <summary>Basic constructor does nothing.</summary>
        public Logger()
        {
            // Level None makes every Write return at once.
            LogLevel = Level.None;
            SWLogFile = null;
        }
        /// <summary>
        /// Standard constructor with filename and logging level specifications.
        /// </summary>
        public Logger(string Filename, string LoggingLevel, int MaxSize = -1)
        {
            Initialize(Filename, LogLevelFromString(LoggingLevel), MaxSize);
        }
        /// <summary>
        /// Standard constructor with filename and logging level specifications.
        /// </summary>
        public Logger(string Filename, Level LoggingLevel = Level.Fatal, int maxSize = -1)
        {
            Initialize(Filename, LoggingLevel, maxSize, true); 
        }
        /// <summary>
        /// Standard constructor with filename and logging level specifications.
        /// </summary>
        public Logger(string Filename, Level LoggingLevel, int MaxSize, bool BackupOriginal = true)
        {
            Initialize(Filename, LoggingLevel, MaxSize, BackupOriginal);
        }

        /// <summary>
        /// Standard constructor with filename and logging level specifications.
        /// </summary>
        public Logger(string Filename, Level LoggingLevel, int MaxSize, bool BackupOriginal = true, bool WriteToConsole = true)
        {
            Initialize(Filename, LoggingLevel, MaxSize, BackupOriginal, WriteToConsole);
        }

        /// <summary>
        /// Level accessor.
        /// </summary>
        /// <returns>Returns logging level.</returns>
        public Logger.Level GetLevel()
        {
            return LogLevel;
        }

        public string GetFilename()
        {
            return LogFilename;
        }

        /// <summary>
        /// Description:  Takes a string level and returns a Level.  
        /// </summary>
        /// <param name="LogLevel">Level name</param>
        /// <returns>Level</returns>
        public Level LogLevelFromString(string LogLevel)
        {
            // Sets the first letter upper and the rest lower before a case-sensitive Enum.Parse,
            // so "DEBUG" and "debug" both give Debug. Null throws; empty or unknown names throw
            // ArgumentException.
            if (LogLevel.Length > 0) LogLevel = LogLevel.Substring(0, 1).ToUpper() + LogLevel.Substring(1).ToLower();
            return (Level)Enum.Parse(typeof(Level), LogLevel);
        }

        private void Initialize(string Filename, Level LoggingLevel = Level.Fatal, int MaxSize = -1, bool BackupOriginal = true, bool WriteToConsole = true)
        {
            // Stored before the None check so GetLevel reports None.
            LogLevel = LoggingLevel;

            //If the log level is none, no logging will be done
            if (LogLevel == Level.None) return;

            //Use the calling assembly's directory as the default log directory
            var Arr = Assembly.GetCallingAssembly();

            //Change the file to be placed in a converted filename if no filepath has been provided
            string TempDirectory = Path.GetDirectoryName(Filename);
            // A bare file name goes beside Arr.Location. A path with a directory has that
            // directory created.
            if (StringTools.NullOrEmpty(TempDirectory))
                Filename = Path.Combine(Path.GetDirectoryName(Arr.Location), Filename);
            else
                Directory.CreateDirectory(Path.GetDirectoryName(Filename));

            // Every Initialize resets MaxAge to 180 days; set it afterward to change pruning.
            MaxAge = 180;
            LogMaxSize = MaxSize;
            LogBackupOriginal = BackupOriginal;
            LogWriteToConsole = WriteToConsole;
            LogFilename = Filename;
            
            //Open up the logfile and ready it for appending.  If not, create it first.
            SWLogFile = new StreamWriter(File.Open(LogFilename, FileMode.Append, FileAccess.Write, FileShare.Read|FileShare.Write|FileShare.Delete));
            SWLogFile.AutoFlush = true;

            //Mark any startup information to follow
            Write("".PadRight(80, '<'), false);
            // The banner goes through the level-free overload, so it appears at every level except
            // None.
            Write(Environment.CommandLine + "(" + Arr.FullName + ") started.\n\t" + "Logging level set to " + Enum.GetName(typeof(Level), LogLevel).ToUpper(), true);
        }

        /// <summary>
        /// Closes the log file.
        /// </summary>
        public void Close()
        {
            Write("".PadRight(80, '>'), false);
            if (SWLogFile != null) SWLogFile.Close();
        }

        private void Write(string LogText, Level LoggingLevel = Level.Fatal, bool IncludePrefix = true)
        {
            //Some things don't get logged based on log level
            if (LogLevel == Level.None || SWLogFile == null) return; //None = 0 - nothing gets logged;
            if (LogLevel >= LoggingLevel || LoggingLevel == Level.Fatal) {
                //Check that the file object is valid and it still exists.  If missing, reset the StreamWriter class to rewrite the file
                if (!File.Exists(LogFilename)) {
                    SWLogFile.Close();
                    SWLogFile = new StreamWriter(File.Open(LogFilename, FileMode.Append, FileAccess.Write, FileShare.Read | FileShare.Write | FileShare.Delete));
                    SWLogFile.AutoFlush = true;
                }

                //Backup the logfile, if necessary
                BackupLogFile();

                string LeadText = "";
                if (IncludePrefix) {
                    LeadText += DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff") + "\t";
                    if (IncludeThreadId) {
                        // Prefix layout: time, tab, [process id:managed thread id], tab, level
                        // name, tab.
                        LeadText += String.Format("[{0}:{1}]\t", System.Diagnostics.Process.GetCurrentProcess().Id, System.Threading.Thread.CurrentThread.ManagedThreadId);
                    }
                    if (IncludeLogLevel) LeadText += String.Format("{0}\t", Enum.GetName(typeof(Level), LoggingLevel).ToUpper());
                }
                LogText = String.Format("{0}{1}", LeadText, LogText);
                if (LogWriteToConsole) Console.WriteLine(LogText);
                SWLogFile.WriteLine(LogText);
            }
        }
        /// <summary>
        /// Ignores levels and never rotates the file; the prefix reads ALL.
        /// </summary>
        private void Write(string LogText, bool IncludePrefix = true)
        {
            //Some things don't get logged based on log level
            if (LogLevel == Level.None || SWLogFile == null) return; //None = 0 - nothing gets logged;

            //Check that the file object is valid and it still exists.  If missing, reset the StreamWriter class to rewrite the file
            if (!File.Exists(LogFilename)) {
                SWLogFile.Close();
                SWLogFile = new StreamWriter(File.Open(LogFilename, FileMode.Append, FileAccess.Write, FileShare.Read | FileShare.Write | FileShare.Delete));
                SWLogFile.AutoFlush = true;
            }

            if (IncludePrefix) {
                LogText = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff") + "\tALL\t" + LogText;
            }
            if (LogWriteToConsole) Console.WriteLine(LogText);
            SWLogFile.WriteLine(LogText);
        }

        /// <summary>
        /// Writes data to the log file with a fatal logging level.
        /// </summary>
        public void LogFatal(string LogTxt, bool IncludePrefix = true)
        {
            Write(LogTxt, Level.Fatal, IncludePrefix);
        }
        /// <summary>
        /// Writes data to the log file with an error logging level.
        /// </summary>
        public void LogError(string LogTxt, bool IncludePrefix = true)
        {
            Write(LogTxt, Level.Error, IncludePrefix);
        }
        /// <summary>
        /// Writes data to the log file with an info logging level.
        /// </summary>
        public void LogInfo(string LogTxt, bool IncludePrefix = true)
        {
            Write(LogTxt, Level.Info, IncludePrefix);
        }
        /// <summary>
        /// Writes data to the log file with an warn logging level.
        /// </summary>
        public void LogWarn(string LogTxt, bool IncludePrefix = true)
        {
            Write(LogTxt, Level.Warn, IncludePrefix);
        }
        /// <summary>
        /// Writes data to the log file with an debug logging level.
        /// </summary>
        public void LogDebug(string LogTxt, bool IncludePrefix = true)
        {
            Write(LogTxt, Level.Debug, IncludePrefix);
        }
        /// <summary>
        /// Writes data to the log file with a trace logging level.
        /// </summary>
        public void LogTrace(string LogTxt, bool IncludePrefix = true)
        {
            Write(LogTxt, Level.Trace, IncludePrefix);
        }
        /// <summary>
        /// Writes data to the log file at the given write level.
        /// </summary>
        public void Log(string LogTxt, WriteLevel LoggingLevel, bool IncludePrefix = true)
        {
            // WriteLevel values match Level, so the cast keeps them; Optional becomes Trace.
            Write(LogTxt, (Level)LoggingLevel, IncludePrefix);
        }
        /// <summary>
        /// Writes data to the log file with no logging level.  Forces log to appear under all logging levels.
        /// </summary>
        public void LogAll(string LogTxt, bool IncludePrefix = true)
        {
            Write(LogTxt, IncludePrefix);
        }

        /// <summary>
        /// Backup logic for the logfile based on the maximum size and maximum age that the logger has been configured for.
        /// </summary>
        public void BackupLogFile()
        {
            //Check to see if the original log is larger than the max size and
            //if so, rename the original log to include the timestamp of its last write prior
            //to creating a new log file.
            if (File.Exists(LogFilename) && LogMaxSize >= 0 && LogBackupOriginal) {
                // LogMaxSize below zero, the -1 default, turns off both rotation and pruning. The
                // flag is cleared because the LogFatal calls below re-enter Write, which calls
                // back here; it is set again at the end.
                LogBackupOriginal = false;
                FileInfo fiOriginalLogFile = new FileInfo(LogFilename);
                // A LogMaxSize of 0 rotates any non-empty log.
                if (fiOriginalLogFile.Length > LogMaxSize) {
                    try {
                        // yyyyMMddhhmmssfff is 17 characters, so "app.log" becomes "app_" plus 17
                        // digits plus ".log", which the 17 '?' wildcards below match.
                        String NewLogFilename = String.Format("{0}_{1}.log", Path.GetFileNameWithoutExtension(LogFilename), fiOriginalLogFile.LastWriteTime.ToString("yyyyMMddhhmmssfff"));
                        // Logged at Fatal so it shows at every level. This line goes to the old
                        // file; the line after the move goes to a new one.
                        LogFatal(String.Format("Renaming to {0}...", NewLogFilename), true);
                        fiOriginalLogFile.MoveTo(Path.Combine(fiOriginalLogFile.DirectoryName, String.Format("{0}_{1}.log", Path.GetFileNameWithoutExtension(LogFilename), fiOriginalLogFile.LastWriteTime.ToString("yyyyMMddhhmmssfff"))));
                        LogFatal(String.Format("Log file renamed to {0}...", NewLogFilename), true);
                    } catch (Exception ex) {
                        LogFatal(ex.Message, true);
                    }
                }
                foreach (String x in Directory.GetFiles(Path.GetDirectoryName(LogFilename), String.Format("{0}_?????????????????.log", Path.GetFileNameWithoutExtension(LogFilename)))) {
                    // Deletes backups last written more than MaxAge days before today's midnight.
                    if (File.GetLastWriteTime(x) < DateTime.Today.AddDays(MaxAge * -1)) {
                        try {
                            LogFatal(String.Format("Deleting {0}.", x), true);
                            File.Delete(x);
                        } catch (Exception ex) {
                            LogFatal(ex.Message, true);
                        }
                    }
                }
                LogBackupOriginal = true;
            }
        }
    }
}
