/*
 * Writes timestamped text lines to a per-run log file, and separately builds two-color diagonal
 * gradient brushes. Logger is created once, on first request: setup reads the log folder from a
 * key in a config file beside the assembly, falls back to a default folder, creates it, and
 * empties a file named after the current minute. Each log call then reopens, appends to and closes
 * that file. Exceptions during setup and writing are caught and dropped, so callers see no logging
 * errors.
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.IO;
using System.Reflection;

namespace IxteNor
{
    public class Logger
    {
        private const bool LOGALL_ENABLED = true;
        private const string CONFIG_FILE = "Wellarex.config";
        private const string LOG_FOLDER_STR = "Log folder path";
        // On a machine whose paths are not Windows paths, the logs go to the temp folder instead.
        private static readonly string DEFAULT_LOG_PATH = Path.DirectorySeparatorChar == '\\' ? "c:\\Wellarex\\Logs" : Path.Combine(Path.GetTempPath(), "Wellarex", "Logs");
        private StreamWriter writer;
        private static Logger logger;
        private string logFileName;
        private string logFolderPath;

        private Logger()
        {
            try
            {
                initializeLogFileName();
                // Writing empty text creates or truncates the file. Because the name only resolves
                // to the minute, runs started in the same minute share and clear one file.
                File.WriteAllText(Path.Combine(logFolderPath, logFileName), "");
            }
            catch (UnauthorizedAccessException ex)
            {
                return;
            }
            catch (Exception ex)
            {
                return;
            }
        }

        private void initializeLogFileName()
        {
            // This local shadows the field, which is only assigned after any fallback to the
            // default folder.
            string logFolderPath = getLogFolderPath();
            try {
                if (!Directory.Exists(logFolderPath))
                {
                    Directory.CreateDirectory(logFolderPath);
                }
            } catch(Exception e)
            {
                // If the default folder itself cannot be created, the failed path is kept and
                // later writes fail silently.
                if (!logFolderPath.Equals(DEFAULT_LOG_PATH)) {
                    Directory.CreateDirectory(DEFAULT_LOG_PATH);
                    logFolderPath = DEFAULT_LOG_PATH;
                }
            }
            this.logFolderPath = logFolderPath;

            DateTime now = DateTime.Now;
            // The month part is an abbreviated month name from the current culture.
            logFileName = "log_" + now.ToString("dMMMyyyyHHmm") + ".txt";
        }

        private string getLogFolderPath()
        {
            try {
                string configPath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
                if (configPath != null) {
                    using (StreamReader reader = File.OpenText(Path.Combine(configPath, CONFIG_FILE)))
                    {
                        while (!reader.EndOfStream)
                        {
                            string line = reader.ReadLine();
                            // A line such as "Log folder path=D:\Logs" yields two parts and
                            // returns "D:\Logs". A value containing '=' gives more than two parts
                            // and is skipped, and the key must match exactly, including spaces.
                            string[] split = line.Split(new Char[] { '=' });
                            if ((split.Length == 2) && (split[0].Equals(LOG_FOLDER_STR)))
                            {
                                return split[1].Trim();
                            }
                        }
                        reader.Close();
                    }
                    return DEFAULT_LOG_PATH;
                } else {
                    return DEFAULT_LOG_PATH;
                }
            }
            catch (Exception e)
            {
                return DEFAULT_LOG_PATH;
            }
        }

        public static Logger getInstance()
        {
            // The first call runs setup; later calls reuse the same instance.
            if (logger == null)
            {
                logger = new Logger();
            }
            return logger;
        }

        public void log(String logText)
        {
            try
            {
                writer = File.AppendText(Path.Combine(logFolderPath, logFileName));
                // WriteLine adds its own line end after the appended "\r\n", so each entry is
                // followed by a blank line.
                writer.WriteLine(DateTime.Now.ToString() + " - " + logText + "\r\n");
                writer.Close();
            }
            catch (UnauthorizedAccessException ex)
            {
                return;
            }
            catch (Exception ex)
            {
                return;
            }

        }

        // Should be invoked instead 'log' if many events occur quickly
        public void logAll(String logText)
        {
            // The flag is a constant set to true, so this currently behaves the same as log.
            if (LOGALL_ENABLED)
                log(logText);
        }

        public String getFileName()
        {
            // Both fields stay null if setup threw before assigning them.
            if (logFolderPath != null && logFileName != null)
                return Path.Combine(logFolderPath, logFileName);
            else
                return "log.txt";
        }
    }

    public class BrushUtils
    {
        /// <summary>
        /// The gradient runs from the top-left to the bottom-right corner in relative coordinates,
        /// and both colors share the same alpha.
        /// </summary>
        public static LinearGradientBrush getBrush(byte alpha, byte r1, byte g1, byte b1, byte r2, byte g2, byte b2)
        {
            LinearGradientBrush brush = new LinearGradientBrush();
            brush.StartPoint = new Point(0, 0);
            brush.EndPoint = new Point(1, 1);
            GradientStop g1Stop = new GradientStop();
            g1Stop.Color = Color.FromArgb(alpha, r1, g1, b1);
            g1Stop.Offset = 0.0;
            GradientStop g2Stop = new GradientStop();
            g2Stop.Color = Color.FromArgb(alpha, r2, g2, b2);
            g2Stop.Offset = 1.0;
            brush.GradientStops.Add(g1Stop);
            brush.GradientStops.Add(g2Stop);


            return brush;
        }
    }
}
