/*
 * Builds a text preview of an exported model whenever a valid model is connected. When Run is on,
 * it writes the export to disk: in script mode the script goes straight to the target file, and in
 * model mode a temporary script is run by an external executable. SolveInstance reads the inputs,
 * sets the preview output, and then passes the Run toggle, the cancel latch and the installation
 * check before it resolves a filename and calls exportToFile. The two radio controls built in
 * CreateAttributes choose the mode. That mode, the last browsed directory and the last file name
 * are saved by Write and restored by Read. m_forceStop is a latch set by the progress window's
 * cancel event or by joining a disabled document, and only a false-to-true change of Run clears
 * it.
 */
using BIMExport.Common;
using BIMExport.LANRITORModelObjects;
using BIMExport.LANRITORWrite;
using BIMExport.UI;
using GH_IO.Serialization;
using Grasshopper;
using Grasshopper.GUI.Canvas;
using Grasshopper.Kernel;
using pelrora.Common;
using pelrora.CustomControls;
using pelrora.Goos;
using pelrora.Parameters;
using pelrora.Properties;
using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
namespace pelrora.Components {
	public class ExportComponent : GH_Component {
		public static readonly string COMPONENT_LONG_NAME = "Export";
		/// <summary>
		/// The mode is always read from this radio's value, never from m_radioLvb, which only
		/// exists as its partner in the pair.
		/// </summary>
		private CustomRadioControl m_radioModel;
		private CustomRadioControl m_radioLvb;
		/// <summary>
		/// Filled from the Prepend/Append inputs in SolveInstance and read later by exportToFile,
		/// so exportToFile depends on SolveInstance having set them during the same solution.
		/// </summary>
		private string m_prependedScript;
		private string m_appendedScript;
		/// <summary>
		/// Set only when the save dialog returns OK with a file name, and saved with the document,
		/// so later runs can reuse the same target without asking again.
		/// </summary>
		private string m_lastBrowsedDirectory;
		private string m_lastExportFilename;
		private bool m_forceStop;
		/// <summary>
		/// Run value from the previous solution, kept so a false-to-true transition can be told
		/// apart from Run simply staying true.
		/// </summary>
		private bool m_lastRun;

		/// <summary>
		/// Write and Read look values up by these keys, so both must keep using the same strings
		/// for saved documents to restore their settings.
		/// </summary>
		private readonly string STORED_EXPORT_MODE = "Stored_Mode";
		private readonly string STORED_LAST_DIR = "Stored_LastBrowsedDirectory";
		private readonly string STORED_LAST_FILENAME = "Stored_LastExportFilename";

		public ExportComponent() :
			base(COMPONENT_LONG_NAME, "Exp", "Export a LORVILOR model within the Grasshopper script either to a model file or LVB script.", "LORVILOR", "4.Model") { }

		#region Custom UI

		/// <summary>
		/// CreateAttributes assigns a CustomControlsAttributes to m_attributes; before that, or if
		/// another attributes type were assigned, this returns null.
		/// </summary>
		private CustomControlsAttributes attributes {
			get { return m_attributes as CustomControlsAttributes; }
		}

		#endregion

		#region Overrides

		public override GH_Exposure Exposure {
			get { return GH_Exposure.secondary; }
		}

		protected override Bitmap Icon {
			get { return Resources.linktolusas; }
		}

		public override Guid ComponentGuid {
			get { return new Guid("a3930d46-5dfb-4143-947e-1167e34e638a"); }
		}

		/// <summary>
		/// The input order fixes the indices 0 to 4 that SolveInstance passes to GetData, so
		/// reordering inputs means updating those calls.
		/// </summary>
		protected override void RegisterInputParams(GH_InputParamManager pManager) {
			string modelInputTooltipText = ComponentTooltips.buildInputParameterTooltipDescription("LORVILOR model to link with LORVILOR.", false, ModelComponent.COMPONENT_LONG_NAME);
			pManager.AddParameter(new ModelParameter(), "Model", "Mdl", modelInputTooltipText, GH_ParamAccess.item);
			pManager.AddTextParameter("Prepend", "Pre", "Supply raw LANRITOR script text to prepend to the link script.", GH_ParamAccess.item);
			pManager.AddTextParameter("Append", "App", "Supply raw LANRITOR script text to append to the link script.", GH_ParamAccess.item);
			pManager.AddTextParameter("Filename", "File", "Specify a full path and filename for the exported file. If unspecified, a file browse dialog will be shown.", GH_ParamAccess.item);
			pManager.AddBooleanParameter("Run", "Run", "When enabled, the model will be exported to a file with every solution of this component. Note that if a Button component is used to drive this parameter, any error messages that appear during the solution will be lost.", GH_ParamAccess.item, false);
			// Only the Model input at index 0 is required; Run also falls back to its registered
			// default of false.
			pManager[1].Optional = true;
			pManager[2].Optional = true;
			pManager[3].Optional = true;
			pManager[4].Optional = true;
		}

		protected override void RegisterOutputParams(GH_OutputParamManager pManager) {
			pManager.AddTextParameter("Output", "Out", "Export script output.", GH_ParamAccess.item);
		}

		/// <summary>
		/// The finally block runs on every exit, including the early returns that happen before the
		/// progress window is shown or the cancel handler is attached.
		/// </summary>
		protected override void SolveInstance(IGH_DataAccess DA) {
			try {
				//Get ingredients.
				ModelGoo modelGoo = null;
				string filename = null;
				// With no model data, nothing is output and no export runs.
				if (DA.GetData(0, ref modelGoo)) {
					//Optional.
					m_prependedScript = null;
					m_appendedScript = null;
					DA.GetData(1, ref m_prependedScript);
					DA.GetData(2, ref m_appendedScript);
					DA.GetData(3, ref filename);

					if (modelGoo == null || modelGoo.Value == null) {
						AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Invalid model specified.");
						return;
					}

					ExportSettings.ExportMode exportMode = m_radioModel.value ? ExportSettings.ExportMode.NewModel : ExportSettings.ExportMode.OnlyLvb;

					//Generate preview.
					string scriptText = getLanritorSciptForPreview(modelGoo.Value.lanritorModelData);
					// The preview is capped at 60000 characters in total, suffix included. A
					// 70000-character script keeps its first 60000 minus the suffix length, then
					// the suffix is added, giving exactly 60000.
					string suffix = "...\r\nOutput was trimmed due to its large size. Use the LVB output option to save the file directly to the disk.";
					string scriptPreview;
					int trimLength = 60000 - suffix.Length;
					if (scriptText.Length > trimLength) {
						scriptPreview = scriptText.Substring(0, trimLength);
						DA.SetData(0, scriptPreview + suffix);
					}
					else {
						DA.SetData(0, scriptText);
					}

					//Run?
					bool run = false;
					DA.GetData(4, ref run);
					// firstRun is true only when Run goes from false to true. Two solutions in a
					// row with Run true give true for the first and false for the second.
					bool firstRun = run && !m_lastRun;
					m_lastRun = run;
					// While latched, a Run that stays true only reports a remark; the user must
					// switch Run off and on again to clear the latch.
					if (m_forceStop) {
						if (!firstRun) {
							AddRuntimeMessage(GH_RuntimeMessageLevel.Remark, "Component was forcefully disabled from running. Toggle the run state to reset it.");
							return;
						}
						m_forceStop = false;
					}

					//Checks.
					if (!run) {
						AddRuntimeMessage(GH_RuntimeMessageLevel.Remark, "Component is disabled from automatically running a solution.");
						return;
					}

					// Only model mode starts the external executable, so the installation is
					// checked only in that mode.
					if (exportMode == ExportSettings.ExportMode.NewModel && !LusasInstallation.existsValidInstalledLUSASPath()) {
						AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Could not locate a valid LORVILOR installation.");
						return;
					}

					string actualFilename = filename;
					// With no Filename input, an existing file from the last browse is overwritten
					// without asking. Cancelling the dialog ends the solution with no export, but
					// the preview output has already been set.
					if (string.IsNullOrEmpty(filename)) {
						// browseForFilename stores only the file name without its directory, so
						// it is combined with the last browsed directory before checking.
						string lastExportPath = string.IsNullOrEmpty(m_lastBrowsedDirectory) || string.IsNullOrEmpty(m_lastExportFilename) ? m_lastExportFilename : Path.Combine(m_lastBrowsedDirectory, m_lastExportFilename);
						if (!string.IsNullOrEmpty(lastExportPath) && File.Exists(lastExportPath)) {
							actualFilename = lastExportPath;
						}
						else if(browseForFilename(out actualFilename) != DialogResult.OK)
							return;
					}

					//Create busy indicator window

					OperationProgressWindow.CancelClicked += progressWindowCancelled;
					// The cancel handler attached just above sets m_forceStop. The finally block
					// detaches it again, so handlers do not pile up over repeated solutions.
					OperationProgressWindow.showThreaded(new ExternalApplicationWindow(Grasshopper.Instances.DocumentEditor.Handle), true, true, true);

					string modeString = exportMode == ExportSettings.ExportMode.NewModel ? "model" : "LVB script";
					OperationProgressWindow.setMessage(this, "Exporting " + modeString + " file");

					//Export the model.
					exportToFile(actualFilename, modelGoo.Value.lanritorModelData, exportMode);

					// exportToFile never reads m_forceStop, so a cancel during the export is only
					// noticed here after it returns. It then latches the component until Run is
					// toggled.
					if (m_forceStop) {
						AddRuntimeMessage(GH_RuntimeMessageLevel.Remark, "Component was forcefully disabled from running. Toggle the run state to reset it.");
						return;
					}
				}
			}
			finally {
				OperationProgressWindow.CancelClicked -= progressWindowCancelled;
				OperationProgressWindow.close();
			}
		}

		/// <summary>
		/// Runs when Cancel is clicked in the progress window. It only sets the latch that
		/// SolveInstance checks.
		/// </summary>
		private void progressWindowCancelled(object sender, System.Windows.RoutedEventArgs e) {
			OperationProgressWindow.setMessage(this, "Cancelling");
			m_forceStop = true;
		}

		/// <summary>
		/// Stores the mode as the integer value of ExportMode, derived from the model radio, so
		/// Read can cast it back.
		/// </summary>
		public override bool Write(GH_IWriter writer) {
			ExportSettings.ExportMode mode = m_radioModel.value ? ExportSettings.ExportMode.NewModel : ExportSettings.ExportMode.OnlyLvb;
			writer.SetInt32(STORED_EXPORT_MODE, (int)mode);
			writer.SetString(STORED_LAST_DIR, m_lastBrowsedDirectory);
			writer.SetString(STORED_LAST_FILENAME, m_lastExportFilename);
			return base.Write(writer);
		}

		/// <summary>
		/// Any exception while reading the stored values is swallowed and base.Read still runs. A
		/// failure partway keeps the values read before it and skips updateControls, so the radios
		/// keep the defaults from CreateAttributes.
		/// </summary>
		public override bool Read(GH_IReader reader) {
			try {
				ExportSettings.ExportMode mode = (ExportSettings.ExportMode)reader.GetInt32(STORED_EXPORT_MODE);
				m_lastBrowsedDirectory = reader.GetString(STORED_LAST_DIR);
				m_lastExportFilename = reader.GetString(STORED_LAST_FILENAME);
				updateControls(mode);
			}
			catch { }
			return base.Read(reader);
		}

		/// <summary>
		/// Only the chosen radio is set true here; nothing in this method clears the other one.
		/// </summary>
		private void updateControls(ExportSettings.ExportMode mode) {
			if (mode == ExportSettings.ExportMode.NewModel)
				m_radioModel.value = true;
			else
				m_radioLvb.value = true;
		}

		#endregion

		#region Custom UI methods

		/// <summary>
		/// Builds three rows: a title, a Model label with its radio, and an LVB label with its
		/// radio. The model radio is the default.
		/// </summary>
		public override void CreateAttributes() {
			m_attributes = new CustomControlsAttributes(this);
			attributes.layoutControl.addRow();

			CustomLabelControl lblMode = CustomLabelControl.getStandardTitleLabel("lblMode", "Export mode");
			lblMode.tooltip = new CustomControlToolip("Mode menu", "Export mode settings.");
			attributes.layoutControl.addControl(0, 0, lblMode, TableLayoutJustify.Center);

			attributes.layoutControl.addRow(2, 3, 1);
			CustomLabelControl lblModel = new CustomLabelControl("lblModel", 80, 20, "Model") { fillParent = true };
			lblModel.horizontalAlign = StringAlignment.Near;
			CustomControlToolip modelBtnToolTip = new CustomControlToolip("Model radio button", "Select to export a model file.");
			lblModel.tooltip = modelBtnToolTip;
			m_radioModel = new CustomRadioControl("optModel") { tooltip = modelBtnToolTip };
			attributes.layoutControl.addControl(1, 0, lblModel, TableLayoutJustify.Left);
			attributes.layoutControl.addControl(1, 1, m_radioModel, TableLayoutJustify.Right);
			// This default is set before the ValueChanged handlers are attached below, so it does
			// not trigger exportModeChanged or a forced solution.
			m_radioModel.value = true;

			attributes.layoutControl.addRow(2, 3, 1);
			CustomLabelControl lblLvb = new CustomLabelControl("lblLVB", 80, 20, "LVB") { fillParent = true };
			lblLvb.horizontalAlign = StringAlignment.Near;
			CustomControlToolip lvbBtnToolTip = new CustomControlToolip("Lvb radio button", "Select to export a LORVILOR script which can be run to create the model.");
			lblLvb.tooltip = lvbBtnToolTip;
			m_radioLvb = new CustomRadioControl("optLvb") { tooltip = lvbBtnToolTip };
			attributes.layoutControl.addControl(2, 0, lblLvb, TableLayoutJustify.Left);
			attributes.layoutControl.addControl(2, 1, m_radioLvb, TableLayoutJustify.Right);

			m_radioModel.ValueChanged += exportModeChanged;
			m_radioLvb.ValueChanged += exportModeChanged;
		}

		/// <summary>
		/// Acts only when a radio turns on. If switching the partner off raises ValueChanged again,
		/// e.value is false and the handler does nothing, so it does not recurse. The forced
		/// solution rebuilds the output with the new mode.
		/// </summary>
		private void exportModeChanged(object sender, CustomRadioValueChangedEventArgs e) {
			if (e.value) {
				// The two radios are one group: switching one on switches the other off.
				(sender == m_radioModel ? m_radioLvb : m_radioModel).value = false;
				Extensions.forceSolution(this);
			}
		}

		public override void AddedToDocument(GH_Document document) {
			if (Grasshopper.Instances.ActiveCanvas != null) {
				CustomControlGraphics.initScaleFactor(Instances.ActiveCanvas);
			}

			// A component added to a disabled document starts latched, so it will not export until
			// Run is toggled.
			if (document.Enabled != true)
				m_forceStop = true;

			base.AddedToDocument(document);
		}

		public override void RemovedFromDocument(GH_Document document) {
			// Disposes the layout control created through CreateAttributes when the component
			// leaves the document.
			attributes.layoutControl.Dispose();
			base.RemovedFromDocument(document);
		}

		#endregion

		#region Component logic

		/// <summary>
		/// Picks the initial directory in this order: the last browsed directory, then the folder
		/// of the saved Grasshopper file, then the dialog's own default. filename stays null unless
		/// OK comes back with a non-empty name, and only then are the last directory and name
		/// recorded.
		/// </summary>
		private DialogResult browseForFilename(out string filename) {
			filename = null;
			SaveFileDialog saveFileDialog = new SaveFileDialog();
			saveFileDialog.Filter = m_radioModel.value ? "Model files|*.mdl" : "Script files|*.lvb";
			saveFileDialog.Title = "Export LORVILOR file";

			string gh_filepath = Grasshopper.Instances.ActiveDocument.FilePath;
			string initialDir = m_lastBrowsedDirectory;

			if (string.IsNullOrEmpty(initialDir) && !string.IsNullOrEmpty(gh_filepath)) {
				//The root dir of the GH canvas makes a nice initial dir.
				initialDir = Path.GetDirectoryName(gh_filepath);
			}

			if (!string.IsNullOrEmpty(initialDir))
				saveFileDialog.InitialDirectory = initialDir;

			string initialFilename = getSaveFilename();
			saveFileDialog.FileName = initialFilename;

			DialogResult result = saveFileDialog.ShowDialog();
			if (result == DialogResult.OK && !string.IsNullOrEmpty(saveFileDialog.FileName)) {
				m_lastBrowsedDirectory = Path.GetDirectoryName(saveFileDialog.FileName);
				m_lastExportFilename = Path.GetFileName(saveFileDialog.FileName);
				filename = saveFileDialog.FileName;
			}

			return result;
		}

		/// <summary>
		/// Keeps the last exported name or the Grasshopper file's name, but forces the extension to
		/// match the mode. A last name of "bridge.lvb" with the model radio selected gives
		/// "bridge.mdl", and a document "deck.gh" with no last name gives "deck.mdl" or "deck.lvb".
		/// </summary>
		private string getSaveFilename() {
			string ext = m_radioModel.value ? "mdl" : "lvb";

			string gh_filepath = Grasshopper.Instances.ActiveDocument?.FilePath;
			//Base filename on the last used filename, or the GH script name, if none.
			string baseName = !string.IsNullOrEmpty(m_lastExportFilename) ? m_lastExportFilename :
				!string.IsNullOrEmpty(gh_filepath) ? Path.GetFileNameWithoutExtension(gh_filepath) : "lorvilor_grasshopper_model";

			return Path.ChangeExtension(baseName, ext);
		}

		/// <summary>
		/// Writer settings follow m_radioModel, while the branches below use exportMode;
		/// SolveInstance derives both from the same radio, so they agree. Model mode writes a
		/// temporary script and runs the external executable on it. Script mode writes directly to
		/// filepath.
		/// </summary>
		private void exportToFile(string filepath, LANRITORModelData modelData, ExportSettings.ExportMode exportMode) {
			LANRITORWriter lanritorWriter = new LANRITORWriter(m_radioModel.value ? LANRITORWriterSettings.getDefaultNewModelSettings(filepath) : LANRITORWriterSettings.getDefaultOnlyLvbSettings(Path.GetFileNameWithoutExtension(filepath)));
			string output = lanritorWriter.getLANRITORForModel(modelData, m_prependedScript, m_appendedScript);
			
			// The save call is added only in model mode, so that running the script leaves a saved
			// model.
			if(exportMode == ExportSettings.ExportMode.NewModel) {
				//Add database save commmmand to end.
				output += "\r\ncall db.save()";
			}

			GH_Canvas gh_canvas = Instances.ActiveCanvas;

			//Write the LANRITOR out to a temp file.
			string lvbFilePath = m_radioModel.value ? BIMExport.Common.TempFileManager.getTempFilename(Extensions.toFlattenedString(InstanceGuid), "lvb") : filepath;
			if (lanritorWriter.writeLANRITORToFile(output, lvbFilePath)) {

				if (exportMode == ExportSettings.ExportMode.NewModel) {
					//If exporting directly to a .mdl file, run LORVILOR on the script.
					try {
						gh_canvas.Cursor = System.Windows.Forms.Cursors.WaitCursor;
						Process process = null;
						// The script path and the target directory are wrapped in quotes so paths
						// containing spaces stay intact as single arguments.
						string command = "run=\"" + lvbFilePath + "\" FEACWD=\"" + Path.GetDirectoryName(filepath) + "\" INTERACT=NO VISIBLE=NO SKIPSCRIPTS=TRUE";
						try {
							process = LusasInstallation.tryRunLatestLusasM(command);
						}
						catch {
							AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Could not run LORVILOR executable. Please make sure LORVILOR is installed and try again.");
							gh_canvas.Cursor = System.Windows.Forms.Cursors.Default;
							return;
						}
						// The return value of WaitForExit is ignored, so after 180 seconds the
						// method carries on even if the process is still running.
						process.WaitForExit(180000); //Wait no more than 3 minutes.
						gh_canvas.Cursor = System.Windows.Forms.Cursors.Default;
					}
					catch {
						AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Could not export file.");
					}
				}
			}
			else {
				AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Could not export file.");
			}
			// Resets the cursor on every path except the early return above, which resets it
			// itself.
			gh_canvas.Cursor = Cursors.Default;
		}

		/// <summary>
		/// The preview always uses script-only settings with no Prepend or Append text, so it never
		/// shows those inputs or the save call added in model mode.
		/// </summary>
		private string getLanritorSciptForPreview(LANRITORModelData lanritorModelData) {
			LANRITORWriter writer = new LANRITORWriter(LANRITORWriterSettings.getDefaultOnlyLvbSettings(null));
			return writer.getLANRITORForModel(lanritorModelData, null, null);
		}

		#endregion
	}
}
