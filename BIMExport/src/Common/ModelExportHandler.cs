/*
 * Drives one interactive export run for a plugin model type T. startExportProcess obtains an
 * exporter from getModelExporter, then parses and converts the model behind a progress window.
 * When the exporter raises OperationsComplete, a messages dialog opens and the derived class
 * starts listening for document changes. Closing that dialog with continue does one of three
 * things: reruns the parse if the document changed and the user agrees, refuses when errors were
 * logged, or writes the script and, in NewModel mode, starts the modeller with it. A static flag
 * blocks a second run until the first finishes or fails. QA runs are synchronous and write their
 * results to text files.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using BIMExport.Common.PluginBase;
using BIMExport.LANRITORModelObjects;
using BIMExport.Logging;
using BIMExport.UI;
using Log = BIMExport.Logging.OperationLog;
using BIMExport.Resources;

namespace BIMExport.Common
{
    public abstract class ModelExportHandler<T> where T : CustomModelData
    {
        /// <summary>
        /// Static in a generic class, so it is shared by all handler instances of the same T; every
        /// finishing path below sets it back to true, otherwise later runs return Cancelled.
        /// </summary>
        private static bool m_previousCommandFinished = true;
        public static bool previousCommandFinished { get { return ModelExportHandler<T>.m_previousCommandFinished; } }
        private ModelExporter<T> m_modelExporter;
        private readonly ExternalApplicationWindow m_externalApplicationWindow;
        private readonly ExportSettings m_exportSettings;
        private readonly IExportMessagesDialogController m_exportMessagesDialogController;
        private readonly PluginTextsController m_pluginTextsController;
        private bool m_documentChangedAfterParse;

        protected ModelExportHandler(ExportSettings exportSettings, IExportMessagesDialogController exportMessagesDialogController, PluginTextsController pluginTextsController, ExternalApplicationWindow externalApplicationWindow)
        {
            m_exportSettings = exportSettings;
            m_exportMessagesDialogController = exportMessagesDialogController;
            m_pluginTextsController = pluginTextsController;
            m_externalApplicationWindow = externalApplicationWindow;
        }

        /// <summary>
        /// Exceptions thrown while handleExport runs, including those from operationsComplete, are
        /// caught here, and the busy flag is cleared so another export can start. In a QA run the
        /// log goes beside the target path with its extension swapped: C:\out\Bridge.mdl gives
        /// C:\out\Bridge.errors.txt. The dialog-closing handler runs later, outside this catch, so
        /// it clears the flag itself.
        /// </summary>
        public ModelExportResult startExportProcess()
        {
            try
            {
                return handleExport();
            }
            catch (Exception ex)
            {
                OperationProgressWindow.close();
                if (GlobalHelpers.isQArun())
                {
                    LogFile l = new LogFile(Path.ChangeExtension(Path.Combine(m_exportSettings.fullFilePath), "errors.txt"));
                    List<string> logData = OperationLog.flushMessages();
                    if (logData.Any())
                    {
                        l.appendLine("BIMExport operation log:");
                        foreach (string s in logData)
                            l.appendLine(s);
                        l.appendLine();
                    }
                    l.appendLine("Exception raised during model export: " + ex.Message);
                    l.appendLine("Stacktrace: " + ex.StackTrace);
                }
                ModelExportHandler<T>.m_previousCommandFinished = true;
                return ModelExportResult.Failed;
            }
        }
        /// <summary>
        /// Handlers are attached before parsing because the exporter raises its events
        /// synchronously, so operationsComplete runs before this method returns; the change flag is
        /// reset so that only edits made after this parse count.
        /// </summary>
        public void parseAndConvertModel()
        {
            OperationProgressWindow.showThreaded(m_externalApplicationWindow, true, true, false);
            m_modelExporter.CurrentOperationChanged += new EventHandler<CurrentOperationChangedEventArgs>(OperationProgressWindow.setMessage);
            m_modelExporter.OperationsComplete += new EventHandler(operationsComplete);
            m_documentChangedAfterParse = false;
            m_modelExporter.parseAndConvertModel();
        }

        /// <summary>
        /// Derived classes may replace how a rerun happens; by default it repeats the parse with
        /// the same exporter.
        /// </summary>
        protected virtual void rerunModelParseConvertPluginSpecific() { parseAndConvertModel(); }

        protected abstract void startListeningToModelChanges();
        protected abstract void stopListeningToModelChanges();
        protected abstract ModelExporter<T> getModelExporter(ExportSettings exportSettings);
        /// <summary>
        /// Derived change listeners call this; the flag is read when the messages dialog is closed
        /// with continue.
        /// </summary>
        protected void notifyModelChanged()
        {
            m_documentChangedAfterParse = true;
        }

        private ModelExportResult handleExport()
        {
            // While a run is still open, for example with its dialog showing, further calls return
            // Cancelled without creating an exporter.
            if (!ModelExportHandler<T>.m_previousCommandFinished) { return ModelExportResult.Cancelled; }
            ModelExportHandler<T>.m_previousCommandFinished = false;

            // A new exporter is built for each run from the same settings object.
            m_modelExporter = getModelExporter(m_exportSettings);

            // QA mode skips the progress window, the dialog and change listening, and writes its
            // outputs directly.
            if (GlobalHelpers.isQArun())
            {
                runModelExportInQAmode();
                return ModelExportResult.Success;
            }
            parseAndConvertModel();
            return ModelExportResult.Success;
        }

        private void updateLanritorModelDataAfterChanges()
        {
            // Listening is stopped before reparsing; operationsComplete starts it again once the
            // new parse has finished.
            stopListeningToModelChanges();
            rerunModelParseConvertPluginSpecific();
        }
        private void operationsComplete(object sender, EventArgs args)
        {
            // Removing via new delegate instances works because delegate equality compares target
            // and method, so a rerun does not end up with the handlers attached twice.
            m_modelExporter.CurrentOperationChanged -= new EventHandler<CurrentOperationChangedEventArgs>(OperationProgressWindow.setMessage);
            m_modelExporter.OperationsComplete -= new EventHandler(operationsComplete);
            OperationProgressWindow.close();
            ExportMessagesDialog messageDialog = new ExportMessagesDialog(
                m_exportMessagesDialogController,
                m_pluginTextsController,
                m_modelExporter.exportSettings
            );
            // FormClosing is used so that the handler can keep the dialog open through e.Cancel.
            messageDialog.FormClosing += new System.Windows.Forms.FormClosingEventHandler(exportMessagesDialog_Closed);
            messageDialog.Load += (object s, EventArgs ea) =>
            {
                m_externalApplicationWindow?.centerWinform(messageDialog);
                m_externalApplicationWindow?.setFormToShowOnTop(messageDialog);
            };
            // Show is modeless and returns at once, so the run stays unfinished until the dialog
            // is closed.
            messageDialog.Show();
            // Listening starts only now, so edits made while the user reads the messages set the
            // change flag.
            startListeningToModelChanges();
        }

        private void exportMessagesDialog_Closed(object sender, System.Windows.Forms.FormClosingEventArgs e)
        {
            ExportMessagesDialog dialog = sender as ExportMessagesDialog;
            if (!(sender is ExportMessagesDialog)) { throw new Exception("Unexpected callback object."); }
            stopListeningToModelChanges();
            // Closing without continue skips all of this and only clears the busy flag.
            if (dialog.continueClicked)
            {
                if (m_documentChangedAfterParse)
                {
                    System.Windows.Forms.DialogResult result = System.Windows.Forms.MessageBox.Show(
                        string.Format(PluginMessages.ChangesHaveBeenMadeToDocument, m_pluginTextsController.applicationName),
                        PluginMessages.ChangesHaveBeenMadeToDocument_Title,
                        System.Windows.Forms.MessageBoxButtons.YesNoCancel,
                        System.Windows.Forms.MessageBoxIcon.Asterisk);
                    // Yes reruns and returns without clearing the flag, because the rerun opens a
                    // new dialog whose closing finishes the run; No falls through to the checks
                    // below using the current results.
                    if (result == System.Windows.Forms.DialogResult.Yes)
                    {
                        try
                        {
                            updateLanritorModelDataAfterChanges();
                        }
                        catch (Exception)
                        {
                            // The flag must be cleared here because this runs from a UI event,
                            // outside startExportProcess's catch.
                            OperationProgressWindow.close();
                            ModelExportHandler<T>.m_previousCommandFinished = true;
                            throw;
                        }
                        return;
                    }
                    else if (result == System.Windows.Forms.DialogResult.Cancel)
                    {
                        e.Cancel = true;
                        return;
                    }
                }
                // Errors from the last parse block continuing, so the dialog stays open and the
                // listening stopped above is restarted.
                if (ExportMessageLogger.hasErrors)
                {
                    System.Windows.Forms.MessageBox.Show(PluginMessages.CannotContinueExportWhenErrorsExist, PluginMessages.CannotContinueExportWhenErrorsExist_Title, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation);
                    startListeningToModelChanges();
                    e.Cancel = true;
                    return;
                }
                continueWithExport();
            }
            // Reached after closing without continue, and after continuing, even when writing the
            // script failed.
            ModelExportHandler<T>.m_previousCommandFinished = true;
        }

        private void continueWithExport()
        {
            // Only NewModel mode launches the modeller; the other modes just leave the script at
            // the export path.
            if (!tryWriteLVBScriptToFile()) { return; }
            if (m_modelExporter.exportSettings.mode == ExportSettings.ExportMode.NewModel)
            {
                m_modelExporter.startLUSASWithScript();
            }
        }

        private bool tryWriteLVBScriptToFile()
        {
            if (!m_modelExporter.writeLVBScriptToFile())
            {
                System.Windows.Forms.MessageBox.Show(string.Format(PluginMessages.FileCouldNotBeSaved, m_modelExporter.exportSettings.fullFilePath),
                    PluginMessages.FileCouldNotBeSaved_Caption,
                    System.Windows.Forms.MessageBoxButtons.OK,
                    System.Windows.Forms.MessageBoxIcon.Exclamation);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Runs synchronously with no handlers attached, so no dialog appears. Messages go to
        /// &lt;name&gt;_messages.txt beside the target, for example C:\out\Bridge.mdl gives
        /// C:\out\Bridge_messages.txt.
        /// </summary>
        private void runModelExportInQAmode()
        {
            m_modelExporter.parseAndConvertModel();
            if (!m_modelExporter.writeLVBScriptToFile())
            {
                throw new Exception("Could not write LVB script to file.");
            }
            var logFile = new LogFile(Path.Combine(Path.GetDirectoryName(m_modelExporter.exportSettings.fullFilePath),
                Path.GetFileNameWithoutExtension(m_modelExporter.exportSettings.fullFilePath) + "_messages.txt"));
            logFile.appendLine(ExportMessageLogger.getExportMessagesAsText(m_modelExporter.exportSettings.modelTitle, m_pluginTextsController, false));
            ModelExportHandler<T>.m_previousCommandFinished = true;
        }
    }
}
