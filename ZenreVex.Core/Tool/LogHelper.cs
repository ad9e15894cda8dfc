using System;
using System.IO;

namespace ZenreVex.Core.Tool
{
    /// <summary>
    /// Writes timestamped lines into one file a day in the log folder under the application's base
    /// folder, the folder that ToolClass cleans up.
    /// </summary>
    public static class LogHelper
    {
        private static readonly object _lock = new object();

        /// <summary>
        /// Callers pass strings or exceptions; either is written through ToString.
        /// </summary>
        public static void Trace(object message) => Write("TRACE", message);
        public static void Debug(object message) => Write("DEBUG", message);
        public static void Info(object message) => Write("INFO", message);
        public static void Error(object message) => Write("ERROR", message);

        private static void Write(string level, object message)
        {
            try
            {
                string folder = $"{AppDomain.CurrentDomain.BaseDirectory}log";
                lock (_lock)
                {
                    Directory.CreateDirectory(folder);
                    File.AppendAllText(Path.Combine(folder, $"{DateTime.Now:yyyy-MM-dd}.log"),
                        $"{DateTime.Now:yyyy-MM-dd HH:mm:ss.fff} [{level}] {message}{Environment.NewLine}");
                }
            }
            catch (IOException)
            {
            }
        }
    }
}
