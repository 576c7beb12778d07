/*
 * Builds one tab per message category, each listing that category's messages as read from
 * ExportMessageLogger when the form is constructed. Selecting messages passes the ids of their
 * elements to the controller. Continue and Cancel both close the form; continueClicked tells the
 * caller which was used.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using BIMExport.Common;
using BIMExport.Logging;

namespace BIMExport.UI
{
    /// <summary>
    /// Lists the messages of the export, a tab for each category. Selecting messages selects
    /// their elements in the host; Continue goes on with the export.
    /// </summary>
    public class ExportMessagesDialog : Form
    {
        private readonly IExportMessagesDialogController m_controller;
        private readonly TabControl m_categories = new TabControl { Dock = DockStyle.Fill };

        public ExportMessagesDialog(IExportMessagesDialogController controller, PluginTextsController textsController, ExportSettings exportSettings)
        {
            m_controller = controller;
            Text = "Export messages - " + exportSettings.modelTitle;
            Width = 600;
            Height = 400;

            foreach (MessageCategory category in ExportMessageLogger.getCategories())
            {
                var messages = new ListBox { Dock = DockStyle.Fill, SelectionMode = SelectionMode.MultiExtended, HorizontalScrollbar = true, FormattingEnabled = true };
                // Items stay ExportMessage objects and only their shown text is formatted, so the
                // selection handler can cast them back.
                messages.Format += (s, e) => e.Value = ((ExportMessage)e.ListItem).severity + ": " + ((ExportMessage)e.ListItem).message;
                messages.Items.AddRange(ExportMessageLogger.getCategoryMessages(category).ToArray());
                messages.SelectedIndexChanged += (s, e) => selectElementsOf(messages.SelectedItems.Cast<ExportMessage>());
                var page = new TabPage(textsController.getMessageCategoryName(category));
                page.Controls.Add(messages);
                m_categories.TabPages.Add(page);
            }

            var continueButton = new Button { Text = "Continue", AutoSize = true };
            continueButton.Click += (s, e) => { continueClicked = true; Close(); };
            var cancelButton = new Button { Text = "Cancel", AutoSize = true };
            cancelButton.Click += (s, e) => Close();
            var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, AutoSize = true, FlowDirection = FlowDirection.RightToLeft };
            // With right-to-left flow, Cancel, added first, sits at the right edge and Continue to
            // its left.
            buttons.Controls.AddRange(new Control[] { cancelButton, continueButton });

            // WinForms docks the last-added control first, so the tab control fills only the space
            // the bottom button panel leaves.
            Controls.Add(m_categories);
            Controls.Add(buttons);
        }

        /// <summary>
        /// Stays false when the form is closed with Cancel or the window's close box.
        /// </summary>
        public bool continueClicked { get; private set; }

        private void selectElementsOf(IEnumerable<ExportMessage> messages)
        {
            // Negative ids are dropped; duplicates are kept. With no id left, the host selection
            // is untouched; one id uses the single-object call, several the list call.
            List<long> ids = messages.Select(m => m.referredElementID).Where(id => id >= 0).ToList();
            if (ids.Count == 1) m_controller.selectObjectWithId(ids[0]);
            else if (ids.Count > 1) m_controller.selectObjectsWithIds(ids);
        }
    }
}
