/*
 * Appends timestamped lines tagged INFO or ERROR to XManager.log in UserConfig.DataFolder; both
 * public methods go through Write, whose lock keeps threads of this process from interleaving
 * their lines.
 */
using System;
using System.IO;

namespace XManager.Common
{
    /// <summary>
    /// 日志：writes lines to XManager.log in the data folder.
    /// </summary>
    public static class XLog
    {
        private static readonly object _sync = new object();

        public static void WriteLog(string message)
        {
            Write("INFO", message);
        }

        public static void WriteError(string message, Exception exception)
        {
            Write("ERROR", exception == null ? message : message + Environment.NewLine + exception);
        }

        private static void Write(string level, string message)
        {
            lock (_sync)
            {
                // CreateDirectory does nothing for an existing folder and keeps the append from
                // failing when the folder is missing.
                Directory.CreateDirectory(UserConfig.DataFolder);
                File.AppendAllText(Path.Combine(UserConfig.DataFolder, "XManager.log"),
                    DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff") + " " + level + " " + message + Environment.NewLine);
            }
        }
    }
}
