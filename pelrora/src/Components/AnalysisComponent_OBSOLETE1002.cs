/*
 * Builds an analysis object from a name and a list of loadcase names, and adds a "Base analysis"
 * checkbox to the component's own on-canvas layout. SolveInstance checks the name and each
 * loadcase name and collects every failure as an error message before it decides whether to output
 * anything. The checkbox value goes into the analysis, is saved and restored through Write and
 * Read, and re-runs the solution whenever it changes. CreateAttributes must have run before
 * SolveInstance, Write or Read, because only it assigns the checkbox.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;
using pelrora.Components;
using pelrora.CustomControls;
using pelrora.DataModels;
using pelrora.Goos;
using pelrora.Parameters;
using BIMExport.Common;

using GH = Grasshopper;
using GHK = Grasshopper.Kernel;
using DA = Grasshopper.Kernel.IGH_DataAccess;
using GH_IO.Serialization;
using pelrora.Common;

namespace pelrora.Components
{
	public class AnalysisComponent_OBSOLETE1002 : GH.Kernel.GH_Component
	{

		/// <summary>
		/// Only CreateAttributes assigns this, and SolveInstance, Write and Read all read it.
		/// </summary>
		private CustomCheckboxControl m_chkBaseAnalysis;
		
		readonly string STORED_IS_BASE = "Stored_IsBaseAnalysis";

		public static readonly string COMPONENT_LONG_NAME = "Analysis";

		public AnalysisComponent_OBSOLETE1002()
			: base(COMPONENT_LONG_NAME, "Analysis", "Define a structural analysis with its loadcases.", "LORVILOR", "4.Model")
		{
		}
		
		/// <summary>
		/// Null if m_attributes holds some other attributes type, in which case the layout calls
		/// below would throw.
		/// </summary>
		CustomControlsAttributes attributes
		{
			get { return m_attributes as CustomControlsAttributes; }
		}

		/// <summary>
		/// Hidden exposure leaves the component off the toolbar, while documents that already
		/// contain it still find it by ComponentGuid.
		/// </summary>
		public override GHK.GH_Exposure Exposure
		{
			get { return GHK.GH_Exposure.hidden; }
		}

		protected override Bitmap Icon
		{
			get { return Properties.Resources.analysis; }
		}

		public override Guid ComponentGuid
		{
			// Saved documents match the component by this GUID, so changing it stops existing
			// files from loading it.
			get { return new Guid("22832f04-c384-49fe-a262-d2ccacdf9661"); }
		}

		protected override void RegisterInputParams(GHK.GH_Component.GH_InputParamManager pManager)
		{
			pManager.AddTextParameter("Name", "N", "Analysis descriptive name. Must be unique per model.", GHK.GH_ParamAccess.item);
			pManager.AddTextParameter("Loadcases", "LC", "List of loadcase names to be associated with the analysis.", GHK.GH_ParamAccess.list);
		}

		protected override void RegisterOutputParams(GHK.GH_Component.GH_OutputParamManager pManager)
		{
			pManager.AddParameter(new AnalysisParameter(), "Analysis", "An", "Analysis for a LORVILOR model.", GHK.GH_ParamAccess.item);
		}

		protected override void SolveInstance(DA DA)
		{

			string analysisName = null;
			List<string> loadcases = new List<string>();
			bool error = false;

			// If either input is unset, the method returns with no output and no message of its
			// own.
			if (!DA.GetData("Name", ref analysisName)) { return; }
			if (!DA.GetDataList("Loadcases", loadcases)) { return; }

			// The whitespace test comes first and short-circuits, so First() never runs on an
			// empty string.
			if (string.IsNullOrWhiteSpace(analysisName) || Char.IsDigit(analysisName.First()))
			{
				AddRuntimeMessage(GHK.GH_RuntimeMessageLevel.Error, "Analysis name cannot be an empty string or start with a number.");
				error = true;
			}
			if (analysisName.Contains(Environment.NewLine))
			{
				AddRuntimeMessage(GHK.GH_RuntimeMessageLevel.Error, "Analysis name cannot have multiple lines of text.");
				error = true;
			}
			
			// A multi-line text item holds several names, for example "LC1" and "LC2" on separate
			// lines gives two entries, and empty lines are dropped.
			List<string> splitLoadcases = new List<string>();
			foreach (var nm in loadcases)
			{
				splitLoadcases.AddRange(nm.Split(new string[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries));
			}

			var ghloadcaseNames = splitLoadcases.Where(n => !string.IsNullOrWhiteSpace(n)).ToList();
			// Whitespace-only names were removed just above, so an input made only of blank lines
			// gives an empty list and fails the Any() test.
			if (!ghloadcaseNames.All(n => !char.IsDigit(n.First())) || !ghloadcaseNames.Any())
			{
				AddRuntimeMessage(GHK.GH_RuntimeMessageLevel.Error, "Loadcase names cannot be an empty string or start with a number.");
				error = true;
			}

			// The analysis is built even after earlier errors, so that duplicate names are
			// reported in the same run.
			GHAnalysis ghAnalysis = new GHAnalysis(analysisName, m_chkBaseAnalysis.value);
			foreach (var ln in ghloadcaseNames)
			{
				try
				{ 
					ghAnalysis.addLoadcase(ln);
				}
				catch (RestrictedByLANRITORException)
				{
					// addLoadcase throws RestrictedByLANRITORException on a repeated name, and the loop
					// continues so that each duplicate is reported.
					AddRuntimeMessage(GHK.GH_RuntimeMessageLevel.Error, "Loadcase names must be unique within an analysis.");
					error = true;
				}
			}


			// All checks report before this single return, so the user sees every problem at once
			// instead of the first one only.
			if (error) { return; }

			AnalysisGoo gooAnalysis = new AnalysisGoo(ghAnalysis, InstanceGuid, DateTime.Now.Ticks);

			DA.SetData("Analysis", gooAnalysis);
		}

		public override bool Write(GH_IWriter writer)
		{
			writer.SetBoolean(STORED_IS_BASE, m_chkBaseAnalysis.value);
			return base.Write(writer);
		}

		public override bool Read(GH_IReader reader)
		{
			try
			{
				m_chkBaseAnalysis.value = reader.GetBoolean(STORED_IS_BASE);
			}
			catch { }

			return base.Read(reader);
		}

		public override void CreateAttributes()
		{
			m_attributes = new CustomControlsAttributes(this);

			// One row with two cells, the label taking four parts of the width and the checkbox
			// one.
			attributes.layoutControl.addRow(2, new double[] { 4, 1 });
			CustomLabelControl lblBase = new CustomLabelControl("lblBase", 70, 20, "Base analysis");
			m_chkBaseAnalysis = new CustomCheckboxControl("chkBase");

			CustomControlToolip ttBase = new CustomControlToolip("Base analysis checkbox", "Enable to set this as the base analysis for the model. Attributes assigned to the base analysis (e.g. materials, sections etc) are automatically assigned to all analyses. Only one analysis can be base in a model.");
			lblBase.tooltip = ttBase;
			m_chkBaseAnalysis.tooltip = ttBase;

			attributes.layoutControl.addControl(0, 0, lblBase, TableLayoutJustify.Left);
			attributes.layoutControl.addControl(0, 1, m_chkBaseAnalysis, TableLayoutJustify.Right);
			// The default is set before the handler is attached, so setting it does not trigger a
			// solution.
			m_chkBaseAnalysis.value = false;
			m_chkBaseAnalysis.ValueChanged += baseAnalysisChanged;
		}

		private void baseAnalysisChanged(object sender, EventArgs _)
		{
			this.forceSolution();
		}

		public override void AddedToDocument(GHK.GH_Document document)
		{
			if (GH.Instances.ActiveCanvas != null)
			{ 
				// The scale factor is set up only when a canvas is active.
				CustomControlGraphics.initScaleFactor(GH.Instances.ActiveCanvas); 
			}
			base.AddedToDocument(document);
		}

		public override void RemovedFromDocument(GHK.GH_Document document)
		{
			// Disposes the layout built in CreateAttributes once the component leaves the
			// document.
			this.attributes.layoutControl.Dispose();
			base.RemovedFromDocument(document);
		}
	}
}
