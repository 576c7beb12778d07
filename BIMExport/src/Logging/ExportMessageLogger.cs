/*
 * Collects export messages in process-wide static lists and renders them as text grouped by
 * category. addExportMessage formats a preset's template with its parameters and can drop the
 * message in two cases: when the preset is unique and its template was seen before, or when the
 * preset is unique per element reference and the same formatted text is already stored. The list
 * of templates seen also supplies each message's subcategory number, which is the template's
 * position in first-seen order. reset clears both lists, so messages build up across calls until
 * it is invoked.
 */
using System;
using BIMExport.Common;
using BIMExport.Resources;
using BIMExport.UI;
using System.Collections.Generic;
using System.Linq;

namespace BIMExport.Logging
{
    public class ExportMessage
    {
        private readonly MessageCategory m_category;
        private readonly MessageSeverity m_severity;
        private readonly string m_message;
        private readonly int m_subcategory;
        /// <summary>
        /// Defaults to −1 when the caller passes no element id.
        /// </summary>
        private long m_modelElementId;
        public ExportMessage(MessageCategory category, MessageSeverity severity, int subcategory, string message, long modelElementId = -1)
        {
            m_category = category;
            m_severity = severity;
            m_message = message;
            m_subcategory = subcategory;
            m_modelElementId = modelElementId;
        }

        public MessageCategory category => m_category;

        public MessageSeverity severity => m_severity;

        public string message => m_message;

        public int subCategory => m_subcategory;

        public long referredElementID { get { return this.m_modelElementId; } }

    }

    public static class ExportMessageLogger
    {
        /// <summary>
        /// Shared by all callers of this static class. It holds the formatted messages in the order
        /// they were added.
        /// </summary>
        private static readonly List<ExportMessage> m_exportMessages = new List<ExportMessage>();
        /// <summary>
        /// Each distinct template appears once, in first-seen order. Its index is the subcategory
        /// number, and its presence triggers the isUnique filter.
        /// </summary>
        private static readonly List<string> m_unformattedMessages = new List<string>();

        /// <summary>
        /// True as soon as any stored message has Error severity.
        /// </summary>
        public static bool hasErrors => m_exportMessages.FirstOrDefault(a => a.severity == MessageSeverity.Error) != null;

        public static bool isEmpty => m_exportMessages.Count == 0;
        
        public static void reset()
        {
            m_exportMessages.Clear();
            m_unformattedMessages.Clear();
        }
        public static List<MessageCategory> getCategories()
        {
            // Each category appears once, ordered by its integer enum value, not by when it was
            // first logged.
            return m_exportMessages.Select(msg => msg.category).Distinct().OrderBy(cat => (int)cat).ToList();
        }

        public static List<ExportMessage> getCategoryMessages(MessageCategory messageCategory)
        {
            return m_exportMessages.Where(msg => msg.category == messageCategory).ToList();
        }

        public static void addExportMessage(ExportMessagePreset messagePreset, long referredElementId = -1, params string[] messageParameters)
        {
            // Filter duplicate unique messages
            if (messagePreset.isUnique && m_unformattedMessages.FirstOrDefault(a => a ==(messagePreset.unformattedMessage)) != null)
            {
                return;
            }

            // Registers the template if it is new. For example, with templates A and B already
            // seen, a new template C gets subcategory 2, and a repeat of A gets 0.
            int messageSubCategory = getSubcategoryForMessage(messagePreset);

            // The parameters fill the template's placeholders by position. A template with fewer
            // placeholders simply ignores extra parameters.
            string formattedNewMessage = string.Format(messagePreset.unformattedMessage, messageParameters);
            
            // Filter duplicates per element reference (i.e., important for element specific messages)
            if (messagePreset.isUniquePerElementReference && m_exportMessages.FirstOrDefault(a => a.message == (formattedNewMessage)) != null)
            {
                return; // This "exact" message already exists 
            }

            ExportMessage newMessage = new ExportMessage(messagePreset.category, messagePreset.severity, messageSubCategory, formattedNewMessage, referredElementId);
            m_exportMessages.Add(newMessage);
        }

        private static int getSubcategoryForMessage(ExportMessagePreset messagePreset)
        {
            for (int i = 0; i < m_unformattedMessages.Count; i++)
            {
                if (m_unformattedMessages[i] == messagePreset.unformattedMessage)
                {
                    return i; // Subcategory found
                }
            }
            m_unformattedMessages.Add(messagePreset.unformattedMessage);
            return m_unformattedMessages.Count - 1; // New subcategory added
        }

        /// <summary>
        /// Produces one block per category: the bracketed category name, then its messages.
        /// Everything is joined with CRLF. For example, category "Loads" with messages m1 and m2
        /// gives "[Loads]\r\nm1\r\nm2\r\n\r\n".
        /// </summary>
        public static string getExportMessagesAsText(string modelTitle, PluginTextsController textsController, bool writeHeader = true)
        {
            List<string> textLines = new List<string>();

            if (writeHeader)
            {
                // The model title, the current local time and the application name are passed as
                // the header's format arguments, in that order.
                textLines.Add(string.Format(CommonExportMessages.ExportMessagesToTextFile_Header + "\r\n", modelTitle, DateTime.Now.ToString(), textsController.applicationName));
            }

            foreach (MessageCategory category in getCategories())
            {
                string categoryName = textsController.getMessageCategoryName(category);
                textLines.Add("[" + categoryName + "]");
                var catMessages = getCategoryMessages(category).Select(x => x.message).ToList<string>();
                textLines.AddRange(catMessages);
                // Adding "\r\n" as its own element, then joining with "\r\n", leaves a blank line
                // after each category block.
                textLines.Add("\r\n");
            }

            return string.Join("\r\n", textLines);
        }
    }

    public class ExportMessagePreset
    {
        private readonly string m_unformattedMessage;
        private readonly MessageSeverity m_severity;
        private readonly MessageCategory m_category;
        private readonly bool m_unique;
        private readonly bool m_uniqueElementReference;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="unformattedMessage">Unformatted message to pass to String.Format() with parameters</param>
        /// <param name="category">Displayed as a separate tab in the message dialog</param>
        /// <param name="unique">If true, the message won't be logged if it already exists</param>
        public ExportMessagePreset(string unformattedMessage, MessageSeverity severity, MessageCategory category, bool unique=false, bool uniqueElementReference = true)
        {
            m_unformattedMessage = unformattedMessage;
            m_category = category;
            m_severity = severity;
            m_unique = unique;
            m_uniqueElementReference = uniqueElementReference;
        }

        public string unformattedMessage => m_unformattedMessage;

        public MessageSeverity severity => m_severity;

        public MessageCategory category => m_category;

        public bool isUnique => m_unique;

        public bool isUniquePerElementReference => m_uniqueElementReference;
    }

    /// <summary>
    /// Each property returns a new preset each time. All three are warnings marked unique, so each
    /// of these messages is logged at most once until reset.
    /// </summary>
    public static class CommonExportMessagePresets
    {
        public static ExportMessagePreset internalBeamDistributedLoadIgnoredOnSplittableLine => new ExportMessagePreset(CommonExportMessages.InternalBeamDistributedLoadIgnoredOnSplittableLine, MessageSeverity.Warning, MessageCategory.Loads, true);

        public static ExportMessagePreset cantCalculateRigidLinkMaterialProperties => new ExportMessagePreset(CommonExportMessages.CantCalculateRigidLinkMaterialProperties, MessageSeverity.Warning, MessageCategory.RigidLinks, true);
        public static ExportMessagePreset rigidLinksDoNotHaveUniquePrimaryPoints => new ExportMessagePreset(CommonExportMessages.RigidLinksDoNotHaveUniquePrimaryPoints, MessageSeverity.Warning, MessageCategory.RigidLinks, true);
    }
}
