/*
 * Builds one model from the member, analysis and assignment goos wired into it, converts it with
 * GHToLanritorModelDataConverter and outputs a ModelGoo. Two dropdowns created in CreateAttributes
 * hold the unit set and the analysis category. SolveInstance reads both, so CreateAttributes must
 * run before any solve, and Write and Read persist their selections. Null inputs, an unsupported
 * unit set or a length unit that differs from the active Rhino document each add an error and
 * leave the output unset. Converter errors also suppress the output. Changing either dropdown
 * forces a new solution.
 */
using BIMExport;
using BIMExport.LANRITORModelObjects;
using Grasshopper;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using pelrora.Common;
using pelrora.Converter;
using pelrora.DataModels;
using pelrora.Goos;
using pelrora.Parameters;
using Rhino;
using System;
using System.Collections.Generic;
using System.Linq;

namespace pelrora.Components
{
    public class ModelComponent : GH_Component
    {
        #region Private Variables
        /// <summary>
        /// Public so other components can cite this name in their input tooltips, in the same way
        /// RegisterInputParams cites theirs.
        /// </summary>
        public static readonly string COMPONENT_LONG_NAME = "LORVILOR Model";
        /// <summary>
        /// Keys under which Write stores and Read restores the two dropdown selections. Files
        /// written with other keys will not have their selections found.
        /// </summary>
        private const string STORED_UNITS = "Stored_Units";
        private const string STORED_ANALYSIS_CATEGORY = "Stored_AnalysisCategory";
        /// <summary>
        /// Both dropdowns are created in CreateAttributes and stay null until then.
        /// </summary>
        private CustomControls.CustomDropdownListControl m_unitsList;
        private CustomControls.CustomDropdownListControl m_analysisCategoryList;
        /// <summary>
        /// Holds the latest conversion result. It is overwritten whenever a solve reaches the
        /// converter, even if the output is then withheld because of converter errors.
        /// </summary>
        private LANRITORModelDataEx m_lanritorModelDataEx;

        /// <summary>
        /// Casts the base m_attributes field. The result is null unless CreateAttributes has
        /// installed CustomControlsAttributes.
        /// </summary>
        private CustomControls.CustomControlsAttributes attributes => m_attributes as CustomControls.CustomControlsAttributes;

        #endregion

        // Constructor
        public ModelComponent() : base(COMPONENT_LONG_NAME, "LORVILORModel", "Create a LORVILOR model and define its contents. This component aggregates all members, analyses and assignments for a model and will be placed at the end of the script.", "LORVILOR", "4.Model") { }

        public override GH_Exposure Exposure => GH_Exposure.primary;

        protected override System.Drawing.Bitmap Icon => Properties.Resources.model;

        /// <summary>
        /// Grasshopper identifies the component in saved documents by this id, so it must stay
        /// constant.
        /// </summary>
        public override Guid ComponentGuid => new Guid("d66c671f-29f9-40db-a2da-a10b83d20f69");

        // Events
        public override void AddedToDocument(GH_Document document)
        {
            //Register to the document.
            ModelUnitsAwareComponents.registerComponent(document, this);

            // Initialize and extend the scale factor for custom controls.
            if (Instances.ActiveCanvas != null)
            {
                // Skipped when no canvas is active, so scale initialisation only happens with a
                // live canvas.
                CustomControls.CustomControlGraphics.initScaleFactor(Instances.ActiveCanvas);
            }

            // Call base function.
            base.AddedToDocument(document);
        }

        /// <summary>
        /// Mirrors AddedToDocument by deregistering. It then disposes the layout control owned by
        /// the custom attributes before the base cleanup.
        /// </summary>
        public override void RemovedFromDocument(GH_Document document)
        {
            ModelUnitsAwareComponents.deregisterComponent(document, this);
            attributes.layoutControl.Dispose();
            base.RemovedFromDocument(document);
        }

        // Inputs
        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            // Add member input parameter
            var desc = ComponentTooltips.buildInputParameterTooltipDescription(
              "Structural members for the model (Use shift to connect multiple members).",
              false,
              LineMemberComponent.COMPONENT_LONG_NAME, SurfaceMemberComponent.COMPONENT_LONG_NAME,
              RigidLinkComponent.COMPONENT_LONG_NAME);
            // List access delivers every connected member in one call, including any that failed
            // to convert, as null entries.
            pManager.AddParameter(new MemberParameter(), "Member", "Mem", desc, GH_ParamAccess.list);

            // Add analysis input parameter
            desc = ComponentTooltips.buildInputParameterTooltipDescription(
              "Analyses for the LORVILOR model. At most one analysis may be marked as base analysis. If none are marked, the first analysis in order will be set as the base analysis.",
              false,
              AnalysisComponent.COMPONENT_LONG_NAME);
            pManager.AddParameter(new AnalysisParameter(), "Analyses", "An", desc, GH_ParamAccess.list);

            // Add assignment input parameter
            desc = ComponentTooltips.buildInputParameterTooltipDescription(
              "Attribute assignments for the LORVILOR model.",
              false,
              AssignLoadPointComponent.COMPONENT_LONG_NAME, AssignLoadLineComponent.COMPONENT_LONG_NAME, AssignLoadAreaComponent.COMPONENT_LONG_NAME, AssignSupportPointComponent.COMPONENT_LONG_NAME,
              AssignSupportLineComponent.COMPONENT_LONG_NAME, AssignSupportAreaComponent.COMPONENT_LONG_NAME);
            pManager.AddParameter(new AssignmentParameter(), "Assignments", "Asg", desc, GH_ParamAccess.list);

            //Class the inputs as optional.
            pManager[1].Optional = true;  // Analyses
            // Indices follow registration order: 0 members, 1 analyses, 2 assignments. Members
            // stay required, so without them GetDataList(0) fails and SolveInstance returns early.
            pManager[2].Optional = true;  // Assignments
        }

        // Outputs
        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddParameter(new ModelParameter(), "Model", "Mdl", "LORVILOR model.", GH_ParamAccess.item);
        }

        /// <summary>
        /// Reads the inputs and the dropdowns, runs every validation check, then converts. It sets
        /// the single output only when nothing failed.
        /// </summary>
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            // Input variables
            List<IGH_Goo> members = new List<IGH_Goo>();
            // Analyses are fetched as AnalysisGoo, while members and assignments stay IGH_Goo so
            // that different goo kinds can share one input.
            List<AnalysisGoo> analyses = new List<AnalysisGoo>();
            List<IGH_Goo> assignments = new List<IGH_Goo>();

            // Access the inputs
            if (!DA.GetDataList(0, members))
            {
                // With no members the solve ends without output and without a message of its own.
                return;
            }
            // Return values are ignored because both inputs are optional; an unconnected input
            // simply leaves its list empty.
            DA.GetDataList(1, analyses);
            DA.GetDataList(2, assignments);

            //Access the units.
            string unitSet = m_unitsList.selectedItem;
            // The tag list was filled in the same order as the dropdown items, so the selected
            // index picks the matching enum value. For example, index 0 gives the first value
            // returned by Enum.GetValues.
            LANRITORAnalysisCategory analysisCategory = (m_analysisCategoryList.tag as List<LANRITORAnalysisCategory>)[m_analysisCategoryList.selectedIndex];

            // Check for invalid inputs.
            bool anyInvalidInputs = false;
            // Each list reports at most one error, however many null entries it contains.
            if (members.Any(lm => lm == null))
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "At least 1 invalid member has been specified.");
                anyInvalidInputs = true;
            }
            if (analyses.Any(a => a == null))
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "At least 1 invalid analysis has been specified.");
                anyInvalidInputs = true;
            }
            if (assignments.Any(a => a == null))
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "At least 1 invalid assignment has been specified.");
                anyInvalidInputs = true;
            }

            //Check for an appropriate unit set.
            if (!LANRITORUnitSet.supportedUnitSets.Contains(unitSet))
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, $"The specified unit set {unitSet} is not supported by LORVILOR.");
                anyInvalidInputs = true;
            }
            // Evaluated even after an unsupported-unit error, so both messages can appear in the
            // same solve.
            if (!unitsMatchWithRhinoUnits(unitSet))
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, $"Make sure the selected length units match with Rhino's model units to proceed.");
                anyInvalidInputs = true;
            }

            //Abort execution as the inputs are invalid.
            if (anyInvalidInputs)
            {
                // Returning only after all checks lets the user see every input error at once.
                return;
            }

            //Create the model class.
            var ghModel = new GHModelData(analyses, members, assignments, unitSet, analysisCategory, this.InstanceGuid);

            //Use the converter to convert to LANRITOR.
            var converter = new GHToLanritorModelDataConverter();
            // The second argument is passed as null here.
            m_lanritorModelDataEx = converter.convertLANRITORModelData(ghModel, null);

            //Create messages to return to the user.
            foreach (var message in converter.conversionMessages)
            {
                // Item1 is the message level and Item2 is its text; every converter message is
                // shown, whatever its level.
                AddRuntimeMessage(message.Item1, message.Item2);
            }

            //Abort execution as the inputs are invalid.
            if (converter.hasErrors)
            {
                // Converter errors stop the output, although m_lanritorModelDataEx has already
                // been replaced.
                return;
            }

            // Finally assign the model goo to the output parameter.
            DA.SetData(0, new ModelGoo(m_lanritorModelDataEx, ghModel));
        }

        public override bool Write(GH_IO.Serialization.GH_IWriter writer)
        {
            // Both values are stored as the dropdowns' display text. For the analysis category
            // that is its description, not the enum value.
            writer.SetString(STORED_UNITS, m_unitsList.selectedItem);
            writer.SetString(STORED_ANALYSIS_CATEGORY, m_analysisCategoryList.selectedItem);
            return base.Write(writer);
        }

        public override bool Read(GH_IO.Serialization.GH_IReader reader)
        {
            try
            {
                // The unit set is restored before the category. If reading or selecting it throws,
                // the catch also skips the category restore.
                string unitSetName = reader.GetString(STORED_UNITS);
                m_unitsList.selectItem(unitSetName);
                // Documents without a stored category keep the Structural3D default selected in
                // CreateAttributes.
                if (reader.ItemExists(STORED_ANALYSIS_CATEGORY))
                {
                    m_analysisCategoryList.selectItem(reader.GetString(STORED_ANALYSIS_CATEGORY));
                }
            }
            catch
            {
                //Do not select items in case of an error - maybe returned unsupported unit name saved as a string in an older version of the plugin.
            }

            // The base read always runs, whether or not the selections were restored.
            return base.Read(reader);
        }

        /// <summary>
        /// Builds four rows in order: units label, units dropdown, category label, category
        /// dropdown. The first argument of addControl is the row index, 0 to 3.
        /// </summary>
        public override void CreateAttributes()
        {
            m_attributes = new CustomControls.CustomControlsAttributes(this);

            //Row 1.
            attributes.layoutControl.addRow(1);
            var lblUnitsTitle = CustomControls.CustomLabelControl.getStandardTitleLabel("lblUnits", "Units");
            lblUnitsTitle.tooltip = new CustomControls.CustomControlToolip("Units menu", "Settings for the model units.");
            attributes.layoutControl.addControl(0, 0, lblUnitsTitle);

            //Row 2.
            attributes.layoutControl.addRow(1);
            m_unitsList = new CustomControls.CustomDropdownListControl("cboUnits");
            m_unitsList.fillParent = true;
            m_unitsList.tooltip = new CustomControls.CustomControlToolip("Units droplist", "Select from the list of available unit sets. The length units must match the current units of the Rhino model");
            // Items come straight from supportedUnitSets, so every selectable unit set passes the
            // support check in SolveInstance.
            foreach (string unitSetName in LANRITORUnitSet.supportedUnitSets)
            {
                m_unitsList.addItem(unitSetName);
            }
            m_unitsList.SelectedIndexChanged += unitsSelectionChanged;
            attributes.layoutControl.addControl(1, 0, m_unitsList);
            // Sets the default unit set. Read may later replace it with the stored selection.
            m_unitsList.selectItem(LANRITORUnitSet.getDefaultMetric().LORVILORUnitSetName);

            //Row 3.
            attributes.layoutControl.addRow(1);
            var lblAnalysis = CustomControls.CustomLabelControl.getStandardTitleLabel("lblAnalysis", "Analysis category");
            lblAnalysis.tooltip = new CustomControls.CustomControlToolip("Analysis category menu", "Settings an analysis category for the model.");
            attributes.layoutControl.addControl(2, 0, lblAnalysis);

            //Row 4.
            attributes.layoutControl.addRow(1);
            m_analysisCategoryList = new CustomControls.CustomDropdownListControl("cboAnalysis");
            m_analysisCategoryList.fillParent = true;
            m_analysisCategoryList.tooltip = new CustomControls.CustomControlToolip("Analysis category droplist", "Select from the list of available analysis categories. The analysis category must be compatible with other LORVILOR attributes e.g. meshes.");
            // Kept in step with the dropdown items and stored in tag, so SolveInstance can map the
            // selected index back to an enum value.
            var categoryOptions = new List<LANRITORAnalysisCategory>();
            foreach (LANRITORAnalysisCategory category in Enum.GetValues(typeof(LANRITORAnalysisCategory)))
            {
                m_analysisCategoryList.addItem(category.getDescription());
                categoryOptions.Add(category);
            }
            m_analysisCategoryList.tag = categoryOptions;
            m_analysisCategoryList.SelectedIndexChanged += analysisCategorySelectionChanged;
            attributes.layoutControl.addControl(3, 0, m_analysisCategoryList);
            // Sets the default category, matched by its description text.
            m_analysisCategoryList.selectItem(LANRITORAnalysisCategory.Structural3D.getDescription());
        }

        private void analysisCategorySelectionChanged(object sender, CustomControls.DropdownListSelectedIndexEventArgs e)
        {
            // Recomputes the model immediately when the user picks another category.
            Common.Extensions.forceSolution(this);
        }

        private void unitsSelectionChanged(object sender, CustomControls.DropdownListSelectedIndexEventArgs e)
        {
            Common.Extensions.forceSolution(this);
        }

        /// <summary>
        /// Maps the length units of the chosen unit set to a Rhino UnitSystem and compares the
        /// result with the active document. For example, a set with length units "mm" passes only
        /// if the document is in Millimeters.
        /// </summary>
        private bool unitsMatchWithRhinoUnits(string lorvilorUnits)
        {
            //Character mapping from Rhino UnitSystem to LORVILOR unit system.
            var unitMapping = new Dictionary<string, UnitSystem>
            {
                {"m", UnitSystem.Meters},
                {"cm", UnitSystem.Centimeters},
                {"mm", UnitSystem.Millimeters},
                {"ft", UnitSystem.Feet},
                {"in", UnitSystem.Inches}
            };

            var unitSet = new LANRITORUnitSet(lorvilorUnits);
            // A length unit other than the five mapped keys makes the dictionary indexer throw
            // KeyNotFoundException.
            return unitMapping[unitSet.lengthUnits] == RhinoDoc.ActiveDoc.ModelUnitSystem;
        }
    }
}
