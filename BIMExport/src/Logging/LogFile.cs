/*
 * Appends text lines to one file through a single StreamWriter. Writes are serialized with a lock,
 * and any exception a write throws is caught, so a failed write returns normally.
 */
using System;
using System.IO;

namespace BIMExport.Logging
{
    public class LogFile : IDisposable
    {
        private readonly StreamWriter m_writer;
        private readonly object m_lock = new object();
        private string m_filename;


        public LogFile(string filename)
        {
            m_filename = filename;
            // Append mode adds to an existing file instead of truncating it. FileShare.Read lets
            // other readers open the file while it is held.
            FileStream stream = new FileStream(filename, FileMode.Append, FileAccess.Write, FileShare.Read);
            // AutoFlush pushes each line to the file straight away, so the file's size on disk
            // reflects every line written.
            m_writer = new StreamWriter(stream) {AutoFlush = true};
        }

        public string filename => m_filename;

        private void writeLine(string message)
        {
            lock (m_lock)
            {
                m_writer.WriteLine(message);
            }
        }

        public void appendLine()
        {
            appendLine(string.Empty);
        }

        public void appendLine(string text)
        {
            try
            {
                writeLine(text);
            }
            catch (Exception)
            {
            }
        }

        public void appendLineWithTimestamp(string text)
        {
            // Prefixes the local time, for example "[2000-01-31 13:05:09] text".
            string formattedText = "[" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "] " + text;
            appendLine(formattedText);
        }
        public void Dispose()
        {
            m_writer?.Close();
            m_writer?.Dispose();
        }
    }
}
