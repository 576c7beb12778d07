/*
 * Turns a model input into a preview object for the Rhino viewport, with on-canvas controls for
 * which analysis and loadcase are active, which assignment kinds are drawn, and the preview scale.
 * Each solution reloads both dropdowns from the model's analyses and restores the earlier choice
 * by name, falling back to the first item. The names of the remembered analysis and loadcase are
 * held in two fields. These fields carry the choice across solutions, across changes of model, and
 * across saving and reopening a document. Every control change calls forceSolution, which runs
 * SolveInstance again. Messages produced while building the preview are passed on as the
 * component's runtime messages.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;
using BIMExport;
using GH_IO.Serialization;
using pelrora.CustomControls;
using pelrora.Common;
using pelrora.Goos;
using pelrora.Parameters;

using GH = Grasshopper;
using GHK = Grasshopper.Kernel;
using DA = Grasshopper.Kernel.IGH_DataAccess;

using BIMAnalysis = BIMExport.LANRITORModelObjects.LANRITORAnalysis;

namespace pelrora.Components
{
	public class ModelPreviewComponent : GH.Kernel.GH_Component
	{

		/// <summary>
		/// Keys for the archive entries written by Write and read by Read, so a rename breaks
		/// restoring documents saved with the old key.
		/// </summary>
		private const string STORED_ANALYSIS = "Stored_Analysis";
		private const string STORED_LOADCASE = "Stored_Loadcase";
		private const string STORED_PREVIEW_LOADS = "Stored_PreviewLoads";
		private const string STORED_PREVIEW_SUPPORTS = "Stored_PreviewSupports";
		private const string STORED_PREVIEW_SECTIONS = "Stored_PreviewSections";
		private const string STORED_SCALE = "Stored_Scale";

		public static readonly string COMPONENT_LONG_NAME = "Model preview";

		private CustomDropdownListControl m_activeAnalysisList;
		private CustomDropdownListControl m_activeLoadcaseList;
		
		private CustomCheckboxControl m_chkPreviewLoads;
		private CustomCheckboxControl m_chkPreviewSupports;
		private CustomCheckboxControl m_chkPreviewSections;

		private CustomValueSliderControl m_valueSlider;

		/// <summary>
		/// Remembered selections, kept apart from the dropdowns because the dropdowns are emptied
		/// at the start of every solution; null means there is nothing to restore.
		/// </summary>
		private string m_lastActiveLoadcase;
		private string m_lastActiveAnalysis;


		public ModelPreviewComponent()
			: base(COMPONENT_LONG_NAME, "MdlPrvw", "Preview the sections, loads and supports for a LORVILOR model in Rhino's viewport.", "LORVILOR", "4.Model")
		{
		}

		CustomControlsAttributes attributes
		{
			get { return m_attributes as CustomControlsAttributes; }
		}

		public override GHK.GH_Exposure Exposure
		{
			get { return GHK.GH_Exposure.primary; }
		}

		protected override Bitmap Icon
		{
			get { return Properties.Resources.model_preview_top_left; }
		}

		public override Guid ComponentGuid
		{
			get { return new Guid("ae816942-5626-4d1b-884f-3e9901fe2093"); }
		}


		public override void AddedToDocument(GHK.GH_Document document)
		{
			if (GH.Instances.ActiveCanvas!= null)
			{ 
				CustomControlGraphics.initScaleFactor(GH.Instances.ActiveCanvas); 
			}
			base.AddedToDocument(document);
		}

		public override void RemovedFromDocument(GHK.GH_Document document)
		{
			this.attributes.layoutControl.Dispose();
			base.RemovedFromDocument(document);
		}


		protected override void RegisterInputParams(GHK.GH_Component.GH_InputParamManager pManager)
		{
			string csvNamingTooltip = ComponentTooltips.buildInputParameterTooltipDescription("LORVILOR model to preview.", false, new string[] { ModelComponent.COMPONENT_LONG_NAME });
			pManager.AddParameter(new ModelParameter(), "Model", "Mdl", csvNamingTooltip, GHK.GH_ParamAccess.item);
		}

		protected override void RegisterOutputParams(GHK.GH_Component.GH_OutputParamManager pManager)
		{
			pManager.AddParameter(new ModelPreviewParameter(), "Model", "Mdl", "LORVILOR model.", GHK.GH_ParamAccess.item);
		}

		protected override void SolveInstance(DA DA)
		{

			ModelGoo model = null;
			// The return value is ignored, so a missing input leaves model null and is handled by
			// the check below.
			DA.GetData<ModelGoo>("Model", ref model);

			// Both lists are cleared before the null check, so a missing model leaves no items
			// from an earlier model behind.
			m_activeAnalysisList.clearItems();
			m_activeLoadcaseList.clearItems();

			if (model == null)
			{
				AddRuntimeMessage(GHK.GH_RuntimeMessageLevel.Warning, "Valid model required.");
				return;
			}

			// The handlers are detached while the lists are refilled, so selections made here do
			// not overwrite the remembered names or request another solution during this one.
			m_activeLoadcaseList.SelectedIndexChanged -= activeLoadcaseSelectionChanged;
			m_activeAnalysisList.SelectedIndexChanged -= activeAnalysisSelectionChanged;

			foreach (string analysisName in model.Value.lanritorModelData.analyses.Select(a => a.name))
			{
				m_activeAnalysisList.addItem(analysisName);
			}

			// The earlier analysis is restored only if the new model still has one of that name;
			// otherwise the first analysis is picked, and with no analyses nothing is selected.
			if (!string.IsNullOrEmpty(m_lastActiveAnalysis) && m_activeAnalysisList.items.Contains(m_lastActiveAnalysis))
			{
				m_activeAnalysisList.selectItem(m_lastActiveAnalysis);
			}
			else if (m_activeAnalysisList.items.Any())
			{
				m_activeAnalysisList.selectedIndex = 0;
			}

			// Only loadcases of analyses whose name equals the selection are listed. For example,
			// with A holding LC1 and LC2 and B holding LC3, selecting B lists LC3 only; analyses
			// sharing a name would have their loadcases joined.
			foreach (string loadcaseName in model.Value.lanritorModelData.analyses.Where(a => string.Equals(a.name, m_activeAnalysisList.selectedItem)).SelectMany(a => a.loadcases).Select(lc => lc.name))
			{
				m_activeLoadcaseList.addItem(loadcaseName);
			}

			// A remembered loadcase survives a change of analysis only if the new analysis has one
			// of that name. Moving from LC2 in A to B in the example above selects LC3.
			if (!string.IsNullOrEmpty(m_lastActiveLoadcase) && m_activeLoadcaseList.items.Contains(m_lastActiveLoadcase))
			{
				m_activeLoadcaseList.selectItem(m_lastActiveLoadcase);
			}
			else if (m_activeLoadcaseList.items.Any())
			{
				m_activeLoadcaseList.selectedIndex = 0;
			}

			m_activeLoadcaseList.SelectedIndexChanged += activeLoadcaseSelectionChanged;
			m_activeAnalysisList.SelectedIndexChanged += activeAnalysisSelectionChanged;

			var previewLoads = m_chkPreviewLoads.value;
			var previewSupports = m_chkPreviewSupports.value;
			var previewSections = m_chkPreviewSections.value;
			// The actual selection is stored back, so that a fallback to the first item becomes
			// the remembered choice for the next solution.
			m_lastActiveAnalysis = string.IsNullOrEmpty(m_activeAnalysisList.selectedItem) ? null : m_activeAnalysisList.selectedItem;
			m_lastActiveLoadcase = string.IsNullOrEmpty(m_activeLoadcaseList.selectedItem) ? null : m_activeLoadcaseList.selectedItem;
			var scale = m_valueSlider.value;

			if (model == null)
			{
				AddRuntimeMessage(GHK.GH_RuntimeMessageLevel.Warning, "A valid LORVILOR model must be specified.");
				return;
			}

			// Only the loadcase name is handed to the preview object; the analysis choice matters
			// here only through the loadcase list it produces.
			ModelPreviewGoo previewGoo = new ModelPreviewGoo(model, scale, m_lastActiveLoadcase, previewLoads, previewSupports, previewSections);

			DA.SetData("Model", previewGoo);

			// Each message is a pair, with Item1 as the severity level and Item2 as the text.
			if (previewGoo.previewMessages.Count > 0)
			{
				foreach (var msg in previewGoo.previewMessages)
				{
					AddRuntimeMessage(msg.Item1, msg.Item2);
				}
			}
		}

		public override bool Write(GH_IWriter writer)
		{
			// The dropdown selections are saved, not the remembered fields, and the two are equal
			// after any solution.
			writer.SetString(STORED_ANALYSIS, m_activeAnalysisList.selectedItem);
			writer.SetString(STORED_LOADCASE, m_activeLoadcaseList.selectedItem);
			writer.SetBoolean(STORED_PREVIEW_LOADS, m_chkPreviewLoads.value);
			writer.SetBoolean(STORED_PREVIEW_SUPPORTS, m_chkPreviewSupports.value);
			writer.SetBoolean(STORED_PREVIEW_SECTIONS, m_chkPreviewSections.value);
			writer.SetDouble(STORED_SCALE, m_valueSlider.value);
			return base.Write(writer);
		}

		public override bool Read(GH_IReader reader)
		{
			try
			{
				// The names go into the remembered fields rather than the dropdowns, because the
				// dropdowns are filled only in SolveInstance, which matches these names against
				// the model.
				m_lastActiveAnalysis = reader.GetString(STORED_ANALYSIS);
				m_lastActiveLoadcase = reader.GetString(STORED_LOADCASE);
				m_chkPreviewLoads.value = reader.GetBoolean(STORED_PREVIEW_LOADS);
				m_chkPreviewSupports.value = reader.GetBoolean(STORED_PREVIEW_SUPPORTS);
				// The sections flag is read only if present, so documents without it keep the
				// default of true. Every other key missing throws, and the catch then skips all
				// keys after it. For example, a missing loads key leaves supports, sections and
				// scale at their defaults.
				if (reader.ItemExists(STORED_PREVIEW_SECTIONS))
				{
					m_chkPreviewSections.value = reader.GetBoolean(STORED_PREVIEW_SECTIONS);
				}
				
				m_valueSlider.value = reader.GetDouble(STORED_SCALE);
			}
			catch { }

			return base.Read(reader);
		}


		/// <summary>
		/// Rows are numbered in the order addRow is called, so each addControl row index (0 to 7)
		/// must match that order. Inserting a row means renumbering every row below it.
		/// </summary>
		public override void CreateAttributes()
		{
			m_attributes = new CustomControlsAttributes(this);

			attributes.layoutControl.addRow(1);

			var lblAssignments = CustomLabelControl.getStandardTitleLabel("lblAssignments", "Assignments");
			lblAssignments.tooltip = new CustomControlToolip("Assignment preview menu", "Settings for the preview of load and support assignments.");

			attributes.layoutControl.addControl(0, 0, lblAssignments, TableLayoutJustify.Center);

			attributes.layoutControl.addRow(2, new double[] { 4, 1 });

			CustomLabelControl lblLoads = new CustomLabelControl("lblLoads", 120, 20, "Loads");
			lblLoads.fillParent = true;
			lblLoads.horizontalAlign = StringAlignment.Near;

			CustomControlToolip ttLoads = new CustomControlToolip("Preview loads checkbox", "Enables/disables load preview altogether.");
			lblLoads.tooltip = ttLoads;

			m_chkPreviewLoads = new CustomCheckboxControl("chkPreviewLoads");
			m_chkPreviewLoads.tooltip = ttLoads;

			attributes.layoutControl.addControl(1, 0, lblLoads, TableLayoutJustify.Left);
			attributes.layoutControl.addControl(1, 1, m_chkPreviewLoads, TableLayoutJustify.Right);
			// As with the other checkboxes, the default is set before the handler is attached, so
			// creating the controls does not request a solution.
			m_chkPreviewLoads.value = true;
			m_chkPreviewLoads.ValueChanged += optionsChanged;

			attributes.layoutControl.addRow(2, new double[] { 4, 1 });

			CustomLabelControl lblSupports = new CustomLabelControl("lblSupports", 120, 20, "Supports");
			lblSupports.fillParent = true;
			lblSupports.horizontalAlign = StringAlignment.Near;

			CustomControlToolip ttSupports = new CustomControlToolip("Preview supports checkbox", "Enables/disables support preview altogether.");
			lblSupports.tooltip = ttSupports;

			m_chkPreviewSupports = new CustomCheckboxControl("chkPreviewSupports");
			m_chkPreviewSupports.tooltip = ttSupports;

			attributes.layoutControl.addControl(2, 0, lblSupports, TableLayoutJustify.Left);
			attributes.layoutControl.addControl(2, 1, m_chkPreviewSupports, TableLayoutJustify.Right);
			m_chkPreviewSupports.value = true;
			m_chkPreviewSupports.ValueChanged += optionsChanged;

			attributes.layoutControl.addRow(2, new double[] { 4, 1 });

			CustomLabelControl lblSections = new CustomLabelControl("lblSections", 120, 20, "Sections");
			lblSections.fillParent = true;
			lblSections.horizontalAlign = StringAlignment.Near;

			CustomControlToolip ttSections = new CustomControlToolip("Preview sections checkbox", "Enables/disables section preview altogether.");
			lblSections.tooltip = ttSections;

			m_chkPreviewSections = new CustomCheckboxControl("chkPreviewSections");
			m_chkPreviewSections.tooltip = ttSections;

			attributes.layoutControl.addControl(3, 0, lblSections, TableLayoutJustify.Left);
			attributes.layoutControl.addControl(3, 1, m_chkPreviewSections, TableLayoutJustify.Right);
			m_chkPreviewSections.value = true;
			m_chkPreviewSections.ValueChanged += optionsChanged;

			attributes.layoutControl.addRow(1);

			m_valueSlider = new CustomValueSliderControl("slider1", 120.0f, 20.0f);
			m_valueSlider.fillParent = true;
			m_valueSlider.tooltip = new CustomControlToolip("Scale slider", "Sets the scale for the preview of loads and supports.");
			m_valueSlider.ValueChanged += optionsChanged;
			// The slider starts at 1 and is limited to the range 0 to 3, and its value is passed
			// to the preview object as the scale.
			m_valueSlider.value = 1;
			m_valueSlider.min = 0;
			m_valueSlider.max = 3;
			attributes.layoutControl.addControl(4, 0, m_valueSlider, TableLayoutJustify.Center);

			attributes.layoutControl.addRow(1);

			//Loadcases

			var lblLoadcase = CustomLabelControl.getStandardTitleLabel("lblLoadcase", "Active loadcase");
			lblLoadcase.tooltip = new CustomControlToolip("Active loadcase menu", "Allows the selection of the active analysis and loadcase.");

			attributes.layoutControl.addControl(5, 0, lblLoadcase, TableLayoutJustify.Center);

			attributes.layoutControl.addRow(1);

			// The dropdown handlers are not attached here; SolveInstance attaches them after it
			// first fills the lists.
			m_activeAnalysisList = new CustomDropdownListControl("cboAnalysis");
			m_activeAnalysisList.fillParent = true;
			m_activeAnalysisList.tooltip = new CustomControlToolip("Active analysis droplist", "Select the active analysis for the preview of loads and supports.");
			attributes.layoutControl.addControl(6, 0, m_activeAnalysisList, TableLayoutJustify.Center);

			attributes.layoutControl.addRow(1);

			m_activeLoadcaseList = new CustomDropdownListControl("cboLoadcase");
			m_activeLoadcaseList.fillParent = true;
			m_activeLoadcaseList.tooltip = new CustomControlToolip("Active loadcase droplist", "Select the active loadcase for the preview of loads and supports.");
			attributes.layoutControl.addControl(7, 0, m_activeLoadcaseList, TableLayoutJustify.Center);

		}

		/// <summary>
		/// Storing the new analysis before re-solving lets SolveInstance list that analysis's
		/// loadcases and keep the current loadcase if the new analysis has one with the same name.
		/// </summary>
		private void activeAnalysisSelectionChanged(object sender, DropdownListSelectedIndexEventArgs e)
		{
			m_lastActiveAnalysis = m_activeAnalysisList.selectedItem;
			optionsChanged(sender, e);
		}

		private void activeLoadcaseSelectionChanged(object sender, DropdownListSelectedIndexEventArgs e)
		{
			m_lastActiveLoadcase = m_activeLoadcaseList.selectedItem;
			optionsChanged(sender, e);
		}

		/// <summary>
		/// All option controls share this handler, since every option is read again from the
		/// controls during SolveInstance.
		/// </summary>
		void optionsChanged(object sender, EventArgs e)
		{
			this.forceSolution();
		}
	}
}
