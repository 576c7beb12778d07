/*
 * Grasshopper component, marked Obsolete and hidden, that turns the model on its Model input into
 * LANRITOR script text. SolveInstance stores the model data and the Pre/App text on the instance
 * and outputs a size-capped preview. The Link button handler later reads those fields to save
 * either a script file or, in model mode, a temporary script that is then opened with LORVILOR.
 * The mode radios and the button are built in CreateAttributes. The chosen mode and the last
 * folder and filename are persisted through Write and Read, so the save dialog reopens where the
 * user left it.
 */
using System;
using System.Drawing;

using Grasshopper;
using Grasshopper.GUI;
using Grasshopper.GUI.Canvas;
using Grasshopper.Kernel;

using BIMExport.Common;
using BIMExport.LANRITORModelObjects;
using BIMExport.LANRITORWrite;
using BIMExport.ModellerLink;

using pelrora.Common;
using pelrora.CustomControls;
using pelrora.Goos;
using pelrora.Parameters;

namespace pelrora.Components
{
    [Obsolete]
    public class LinkComponent_OBSOLETE1002 : GH_Component
    {
        /// <summary>
        /// Passed to the writer settings as encryptionMagicNumber in exportToFile.
        /// </summary>
        public const uint ENCRYPTED_SCRIPT_FILE_HEADER = 0xE6E4CB9A;

        public static readonly string COMPONENT_LONG_NAME = "Link to LORVILOR";

        CustomButtonControl m_linkButton;

        CustomRadioControl m_radioModel;
        CustomRadioControl m_radioLvb;

        /// <summary>
        /// Model data from the last successful SolveInstance; it is null until then, and
        /// linkButtonClicked does nothing while it is null.
        /// </summary>
        LANRITORModelData m_lanritorModelData;

        /// <summary>
        /// Optional raw script text from the Pre and App inputs, wrapped around the generated
        /// script only on export, not in the preview output.
        /// </summary>
        string m_prependedScript;
        string m_appendedScript;
        /// <summary>
        /// Last folder and filename picked in the save dialog; Write persists them and Read
        /// restores them.
        /// </summary>
        string m_lastBrowsedDirectory;
        string m_lastExportFilename;

        /// <summary>
        /// Keys under which Write and Read store the mode and the last save location in the
        /// document archive.
        /// </summary>
        readonly string STORED_MODE_IS_MODEL = "Stored_ModeIsModel";
        readonly string STORED_LAST_DIR = "Stored_LastBrowsedDirectory";
        readonly string STORED_LAST_FILENAME = "Stored_LastExportFilename";

        public LinkComponent_OBSOLETE1002()
          : base(COMPONENT_LONG_NAME, "Link", "Link a LORVILOR model within the Grasshopper script with LORVILOR either by creating a model or a LVB script.", "LORVILOR", "4.Model")
        {
        }

        /// <summary>
        /// m_attributes cast to the custom type assigned in CreateAttributes; it is null if a
        /// different attributes object is set.
        /// </summary>
        private CustomControlsAttributes attributes
        {
            get
            {
                return m_attributes as CustomControlsAttributes;
            }
        }

        /// <summary>
        /// Hidden exposure keeps the component off the toolbar, while documents that contain it
        /// still load it.
        /// </summary>
        public override GH_Exposure Exposure
        {
            get { return GH_Exposure.hidden; }
        }

        protected override Bitmap Icon
        {
            get
            {
                return Properties.Resources.linktolusas;
            }
        }

        public override Guid ComponentGuid
        {
            // Same id as UpgradeFrom in Upgrade_LinkComponent and as the proxy id in
            // Helpers.tryGetPluginDirectory.
            get { return new Guid("1942adfd-e0de-4fbc-9d8f-c7b602102579"); }
        }

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            string tooltipStr = ComponentTooltips.buildInputParameterTooltipDescription("LORVILOR model to link with LORVILOR.", false, new string[] { ModelComponent.COMPONENT_LONG_NAME });
            pManager.AddParameter(new ModelParameter(), "Model", "Mdl", tooltipStr, GH_ParamAccess.item);

            pManager.AddTextParameter("Prepend", "Pre", "Supply raw LANRITOR script text to prepend to the link script.", GH_ParamAccess.item);
            pManager.AddTextParameter("Append", "App", "Supply raw LANRITOR script text to append to the link script.", GH_ParamAccess.item);

            // Prepend and Append are optional, so only the Model input is needed for a solution.
            pManager[1].Optional = true;
            pManager[2].Optional = true;
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddTextParameter("Output", "Out", "Export script output.", GH_ParamAccess.item);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            ModelGoo modelGoo = null;
            // Nothing is produced while no model is connected.
            if (!DA.GetData(0, ref modelGoo)) { return; }

            DA.GetData(1, ref m_prependedScript);
            DA.GetData(2, ref m_appendedScript);

            if (modelGoo == null)
            {
                // Something went wrong.
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Invalid model specified.");
                return;
            }

            // Stored for linkButtonClicked, which runs outside the solution and has no data access
            // of its own.
            m_lanritorModelData = modelGoo.Value.lanritorModelData;
            string textForPreview = getLanritorSciptForPreview(modelGoo.Value.lanritorModelData);
            string msg = "...\r\nOutput was trimmed due to its large size. Use the LVB output option to save the file directly to the disk.";
            // The kept text is cut so that text plus notice is exactly 60000 characters. For
            // example, a 70000-character script keeps its first 60000 minus msg.Length characters,
            // followed by the notice.
            int msgLength = 60000 - msg.Length;
            if (textForPreview.Length > msgLength)
            {
                string trimmed = textForPreview.Substring(0, msgLength);
                DA.SetData(0, trimmed + msg);
            }
            else
            {
                DA.SetData(0, textForPreview);
            }
        }

        public override bool Write(GH_IO.Serialization.GH_IWriter writer)
        {
            // Dereferences m_radioModel, so CreateAttributes must have run before the document is
            // written.
            writer.SetBoolean(STORED_MODE_IS_MODEL, m_radioModel.value);
            writer.SetString(STORED_LAST_DIR, m_lastBrowsedDirectory);
            writer.SetString(STORED_LAST_FILENAME, m_lastExportFilename);

            return base.Write(writer);
        }

        public override bool Read(GH_IO.Serialization.GH_IReader reader)
        {
            try
            {
                // Keys are read in order: boolean, folder, filename. A missing key jumps to the
                // catch at that point, so the radio state is applied only when all three were
                // found.
                bool modeIsModel = reader.GetBoolean(STORED_MODE_IS_MODEL);
                m_lastBrowsedDirectory = reader.GetString(STORED_LAST_DIR);
                m_lastExportFilename = reader.GetString(STORED_LAST_FILENAME);

                updateControls(modeIsModel);
            }
            catch
            {
                // It's okay if the stored variable doesn't exist, it just means
                //  props were not saved with this instance.
            }

            return base.Read(reader);
        }

        /// <summary>
        /// Sets only the radio that matches the stored mode; this method does not clear the other
        /// one.
        /// </summary>
        void updateControls(bool modeIsModel)
        {
            if (modeIsModel)
            {
                m_radioModel.value = true;
            }
            else
            {
                m_radioLvb.value = true;
            }
        }

        public override void CreateAttributes()
        {
            // Four rows are added in order: title label, Model label and radio, LVB label and
            // radio, then the Link button. The row index passed to addControl must match the order
            // of the addRow calls.
            m_attributes = new CustomControlsAttributes(this);
            attributes.layoutControl.addRow(1);
            CustomLabelControl labelControl = CustomLabelControl.getStandardTitleLabel("lblMode", "Link mode");
            labelControl.tooltip = new CustomControlToolip("Mode menu", "Link mode settings.");
            attributes.layoutControl.addControl(0, 0, labelControl, TableLayoutJustify.Center);

            // Two columns weighted 3 to 1 put the label on the left and its radio on the right.
            attributes.layoutControl.addRow(2, new double[] { 3, 1 });
            CustomLabelControl labelPerent = new CustomLabelControl("lblModel", 80, 20, "Model") { fillParent = true };
            labelPerent.horizontalAlign = StringAlignment.Near;
            labelPerent.tooltip = new CustomControlToolip("Model radio button", "Select to launch LORVILOR and automatically create the model.");
            m_radioModel = new CustomRadioControl("optModel");
            m_radioModel.tooltip = new CustomControlToolip("Model radio button", "Select to launch LORVILOR and automatically create the model.");
            attributes.layoutControl.addControl(1, 0, labelPerent, TableLayoutJustify.Left);
            attributes.layoutControl.addControl(1, 1, m_radioModel, TableLayoutJustify.Right);
            // Model mode is the default until Read restores a stored mode.
            m_radioModel.value = true;

            attributes.layoutControl.addRow(2, new double[] { 3, 1 });
            CustomLabelControl labelChild = new CustomLabelControl("lblLVB", 80, 20, "Only LVB") { fillParent = true };
            labelChild.horizontalAlign = StringAlignment.Near;
            labelChild.tooltip = new CustomControlToolip("Lvb radio button", "Select to create a LORVILOR script which can be run to create the model.");
            m_radioLvb = new CustomRadioControl("optLvb");
            m_radioLvb.tooltip = new CustomControlToolip("Lvb radio button", "Select to create a LORVILOR script which can be run to create the model.");
            attributes.layoutControl.addControl(2, 0, labelChild, TableLayoutJustify.Left);
            attributes.layoutControl.addControl(2, 1, m_radioLvb, TableLayoutJustify.Right);

            attributes.layoutControl.addRow(1);
            m_linkButton = new CustomButtonControl("btnLink", 20, 20) { fillParent = true };
            m_linkButton.text = "Link";
            m_linkButton.tooltip = new CustomControlToolip("Link button", "Click to select a file location to initiate the link with LORVILOR.");
            // The click handler works from fields set by SolveInstance rather than solving again.
            m_linkButton.Clicked += linkButtonClicked;
            attributes.layoutControl.addControl(3, 0, m_linkButton, TableLayoutJustify.Center);
        }

        public override void AddedToDocument(GH_Document document)
        {
            // Handle UI Scaling.
            if (Instances.ActiveCanvas != null)
            {
                // The scale factor is taken from the active canvas when one exists; with no canvas
                // this step is skipped.
                CustomControlGraphics.initScaleFactor(Instances.ActiveCanvas);
            }

            base.AddedToDocument(document);
        }

        public override void RemovedFromDocument(GH_Document document)
        {
            // Disposes the custom control layout built in CreateAttributes.
            attributes.layoutControl.Dispose();

            base.RemovedFromDocument(document);
        }

        void linkButtonClicked(object sender, GH_CanvasMouseEvent e)
        {
            // No export until SolveInstance has stored model data.
            if (m_lanritorModelData == null) { return; }

            if (m_radioModel.value)
            {
                // Determine if LORVILOR is installed.
                if(!LusasInstallation.existsValidInstalledLUSASPath())
                {
                    AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Could not locate a valid LORVILOR installation.");
                    return;
                }
            }

            System.Windows.Forms.SaveFileDialog dialog = new System.Windows.Forms.SaveFileDialog();
            // Both the filter and the suggested extension follow the selected mode.
            dialog.Filter = m_radioModel.value ? "Model files|*.mdl" : "Script files|*.lvb";
            dialog.Title = "Link to LORVILOR";

            // Determine browsing path.
            string docFilePath = Instances.ActiveDocument.FilePath;
            // Folder choice order: the last browsed folder, then the folder of the saved
            // Grasshopper document, otherwise the dialog's own default.
            string browsingPath = m_lastBrowsedDirectory;

            if (string.IsNullOrEmpty(browsingPath))
            {
                if (!string.IsNullOrEmpty(docFilePath))
                {
                    browsingPath = System.IO.Path.GetDirectoryName(docFilePath);
                }
            }

            if (!string.IsNullOrEmpty(browsingPath))
            {
                dialog.InitialDirectory = browsingPath;
            }

            // Determine default filename.
            string suggestedFilename = getSaveFilename();
            dialog.FileName = suggestedFilename;

            if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK && !string.IsNullOrEmpty(dialog.FileName))
            {
                // Both parts of the chosen path are kept for the next dialog and for Write.
                m_lastBrowsedDirectory = System.IO.Path.GetDirectoryName(dialog.FileName);
                m_lastExportFilename = System.IO.Path.GetFileName(dialog.FileName);

                exportToFile(dialog.FileName);
            }
        }

        string getSaveFilename()
        {
            // Null-conditional here, so a missing active document just skips the document-name
            // fallback.
            string docFilePath = Instances.ActiveDocument?.FilePath;
            string fileExtension = m_radioModel.value ? "mdl" : "lvb";
            string suggestedFilename;
            // Name choice order: the last exported filename, then the document's name, then a
            // fixed default. ChangeExtension then applies the mode's extension, e.g. a last name
            // of bridge.mdl in LVB mode gives bridge.lvb.
            if (string.IsNullOrEmpty(m_lastExportFilename))
            {
                if (!string.IsNullOrEmpty(docFilePath))
                {
                    // Use the current document name.
                    suggestedFilename = System.IO.Path.GetFileNameWithoutExtension(docFilePath);
                }
                else
                {
                    suggestedFilename = "lorvilor_grasshopper_model";
                }
            }
            else
            {
                suggestedFilename = m_lastExportFilename;
            }
            return System.IO.Path.ChangeExtension(suggestedFilename, fileExtension);
        }

        void exportToFile(string filepath)
        {
            ExportSettings.ExportMode runMode = m_radioModel.value ? ExportSettings.ExportMode.NewModel : ExportSettings.ExportMode.OnlyLvb;

            // Determine script file save location.
            string outputFilename = m_radioModel.value ? TempFileManager.getTempFilename(InstanceGuid.toFlattenedString(), "elvb") : filepath;
            var settings = LANRITORWriterSettings.fromExportSettings(new ExportSettings(runMode, filepath, m_lanritorModelData.unitSet.LORVILORUnitSetName, m_radioModel.value));
            settings.encryptionMagicNumber = ENCRYPTED_SCRIPT_FILE_HEADER;
            LANRITORWriter writer = new LANRITORWriter(settings);
            // Unlike the preview, the export includes the Prepend and Append text.
            var lines = writer.getLANRITORForModel(m_lanritorModelData, m_prependedScript, m_appendedScript);
            bool success = writer.writeLANRITORToFile(lines, outputFilename);
            // On a write failure an error is shown and LORVILOR is not started.
            if (!success)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Could not write script file.");
                return;
            }

            if (runMode == ExportSettings.ExportMode.NewModel)
            {
                // Starts LORVILOR with the temp script, not with the .mdl path the user chose.
                LusasInstallation.startLusasWithFile(outputFilename);
            }
        }

        string getLanritorSciptForPreview(LANRITORModelData lanritorModelData)
        {
            // Uses default LVB-only settings and no Pre/App text, so the preview can differ from
            // the exported script.
            var settings = LANRITORWriterSettings.getDefaultOnlyLvbSettings();
            // Ensure that no effects are taking place when scrolling over the script to determine the text.
            settings.createNewDatabase = false;
            settings.checkIfDatabaseExistsAlready = false;
            LANRITORWriter writer = new LANRITORWriter(settings);
            var retLines = writer.getLANRITORForModel(lanritorModelData);
            return retLines;
        }
    }
}
