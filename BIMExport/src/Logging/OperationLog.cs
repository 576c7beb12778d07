/*
 * Collects operation messages in one static list shared by every caller. flushMessages returns a
 * copy of the list and then empties it.
 */
using System.Collections.Generic;

namespace BIMExport.Logging
{
    public static class OperationLog
    {
        private static readonly List<string> m_operationMessages = new List<string>();

        public static void addMessage(string message)
        {
            m_operationMessages.Add(message);
        }

        public static List<string> flushMessages()
        {
            List<string> messages = new List<string>(m_operationMessages);
            m_operationMessages.Clear();
            return messages;
        }
    }
}
