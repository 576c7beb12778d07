/*
 * Writes lines to a log file in a directory, with log rolling based on file size. startLogging
 * opens a file only if none is open. Each append first checks the file's size on disk, and once it
 * exceeds the limit, closes the file and opens a new one. Appends made before startLogging, or
 * after stopLogging, are dropped. Filenames come from the provider and are made unique by
 * appending a counter.
 */
using System;
using System.IO;

namespace BIMExport.Logging
{
    /// <summary>
    /// Logger supporting log rolling.
    /// </summary>
    public class Logger
    {
        private const long DEFAULT_MAX_LOG_FILE_SIZE_B = 10 * 1024 * 1024; // 10 MB
        private LogFile m_logFile;
        private bool m_isLogging;
        private long m_maxLogSize;
        private readonly string m_logDirectory;
        private readonly Func<string> m_filenameProvider;

        public Logger(string logDirectory, Func<string> filenameProvider, long maxLogSize = DEFAULT_MAX_LOG_FILE_SIZE_B)
        {
            m_logDirectory = logDirectory;
            m_filenameProvider = filenameProvider;
            m_maxLogSize = maxLogSize;
        }

        public void startLogging()
        {
            if (m_logFile == null)
            {
                ensureLogDirectory();
                string logFilename = getLogFilename();
                string safeFilename = getSafeFilename(logFilename);
                // Opened only when no file is open, so calling startLogging again keeps writing to
                // the same file.
                m_logFile = new LogFile(safeFilename);
            }

            m_isLogging = true;
        }

        public void appendLineWithTimestamp(string content)
        {
            if (m_isLogging)
            {
                // The check happens before the line is written, so the file can end up larger than
                // the limit by the last line written.
                checkForRollingLog();
                m_logFile.appendLineWithTimestamp(content);
            }
        }

        public void appendLine(string content)
        {
            if (m_isLogging)
            {
                checkForRollingLog();
                m_logFile.appendLine(content);
            }
        }

        public void stopLogging()
        {
            m_logFile?.Dispose();
            m_logFile = null;
            m_isLogging = false;
        }

        private void checkForRollingLog()
        {
            // If the file has been removed from disk, no roll happens and writing goes on through
            // the open writer.
            if (File.Exists(m_logFile.filename))
            {
                var size = new FileInfo(m_logFile.filename).Length;
                if (size > m_maxLogSize)
                {
                    // stopLogging clears m_logFile, so startLogging opens a new file. Because the
                    // old file still exists, getSafeFilename gives it a new name.
                    stopLogging();
                    startLogging();
                }
            }
        }

        private string getLogFilename()
        {
            return Path.Combine(m_logDirectory, m_filenameProvider());
        }

        private void ensureLogDirectory()
        {
            if (!Directory.Exists(m_logDirectory))
            {
                Directory.CreateDirectory(m_logDirectory);
            }
        }

        private string getSafeFilename(string originalFilename)
        {
            int safeCounter = 1;
            string newFilename = originalFilename;
            while (true)
            {
                if (!File.Exists(newFilename))
                {
                    break;
                }

                // The counter is appended to the previous candidate. For example, if "x.log" and
                // "x.log_1" both exist, the result is "x.log_1_2".
                newFilename = $"{newFilename}_{safeCounter++}";
            }

            return newFilename;
        }
    }
}
