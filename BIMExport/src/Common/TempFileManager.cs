/*
 * Hands out file names inside a bimexport_tmp subfolder of the user's temporary folder and deletes
 * old files from it. The folder is resolved on every access and created on demand. It is looked up
 * in order from the user-level TMP variable, then TEMP, then the process temp path.
 */
using System;
using System.IO;

namespace BIMExport.Common
{
    public static class TempFileManager
    {
        static readonly string TEMP_SUBFOLDER = "bimexport_tmp";

        static string directory => Path.Combine(getTempFolder(), TEMP_SUBFOLDER);

        private static void ensureDirectory()
        {
            if (!Directory.Exists(directory))
            {
                Directory.CreateDirectory(directory);
            }
        }

        public static string getTempFilename(string sessionId = null, string extension = null)
        {
            ensureDirectory();
            // Without a session id, only the base name of a Path.GetTempFileName result is reused;
            // the returned path inside the subfolder is not created here.
            string filename = string.IsNullOrEmpty(sessionId) ? Path.GetFileNameWithoutExtension(Path.GetTempFileName()) : sessionId;
            if (!string.IsNullOrEmpty(extension))
            {
                filename = Path.ChangeExtension(filename, extension);
            }
            return Path.Combine(directory, filename);
        }

        internal static void cleanupTempFiles(double minElapsedHours = 0)
        {
            ensureDirectory();
            foreach (string fileName in Directory.GetFiles(directory))
            {
                try
                {
                    FileInfo fileInfo = new FileInfo(fileName);
                    // Deletes files whose creation time is more than minElapsedHours old, so the
                    // default of 0 removes every file; files that can't be read or deleted are
                    // skipped.
                    if (DateTime.Now.Subtract(fileInfo.CreationTime).TotalHours > minElapsedHours)
                    {
                        File.Delete(fileName);
                    }
                }
                catch { }
            }
        }

        private static string getTempFolder()
        {
            // EnvironmentVariableTarget.User reads the user's registered variables rather than the
            // current process's environment.
            string folder = Environment.GetEnvironmentVariable("TMP", EnvironmentVariableTarget.User);
            if (!string.IsNullOrEmpty(folder))
            {
                return folder;
            }
            folder = Environment.GetEnvironmentVariable("TEMP", EnvironmentVariableTarget.User);
            if (!string.IsNullOrEmpty(folder))
            {
                return folder;
            }
            return Path.GetTempPath();
        }

    }
}
