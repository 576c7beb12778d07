/*
 * Builds a structural analysis from a name, a list of loadcase names and optional gravity loads.
 * It outputs the analysis wrapped with this component's instance id and a change timestamp.
 * SolveInstance reads the inputs, rejects bad names, splits multi-line loadcase text, checks
 * gravity factors against the loadcases, then builds a GHAnalysis whose base flag comes from a
 * checkbox drawn on the component. The checkbox is created in CreateAttributes, saved and restored
 * through Write and Read, and reruns the solution when toggled. The inputs of the last successful
 * solve are kept in fields, so the timestamp moves only when those inputs change.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Grasshopper.Kernel;
using pelrora.Common;
using pelrora.CustomControls;
using pelrora.DataModels;
using pelrora.Goos;
using pelrora.Parameters;
using pelrora.Properties;

namespace pelrora.Components
{
    public class AnalysisComponent : GH_Component
    {
        public static readonly string COMPONENT_LONG_NAME = "Analysis";


        /// <summary>
        /// Key under which the base-analysis checkbox state is saved in the document; Write and
        /// Read must use the same key, or values saved under one key will not load under another.
        /// </summary>
        private readonly string STORED_IS_BASE = "Stored_IsBaseAnalysis";
        /// <summary>
        /// Created in CreateAttributes; Read, Write and SolveInstance dereference it, so they
        /// depend on the attributes having been created first.
        /// </summary>
        private CustomCheckboxControl m_chkBaseAnalysis;

        /// <summary>
        /// Inputs of the last solve that produced an output; inputsWereModified compares against
        /// them to decide whether m_lastModified moves.
        /// </summary>
        private string m_lastName;
        private List<string> m_lastLoadcases = new List<string>();
        private List<GravityGoo> m_lastGravityLoads = new List<GravityGoo>();
        /// <summary>
        /// Timestamp in DateTime ticks passed with every output; -1 until the first successful
        /// solve, which always updates it because m_lastName starts null and a validated name is
        /// never null.
        /// </summary>
        private long m_lastModified = -1;

        public AnalysisComponent() : base(COMPONENT_LONG_NAME, "Analysis",
          "Define a structural analysis with its loadcases."
          , "LORVILOR", "4.Model") { }

        /// <summary>
        /// Typed view of m_attributes; the cast throws if m_attributes holds any attributes type
        /// other than the CustomControlsAttributes set in CreateAttributes.
        /// </summary>
        private CustomControlsAttributes attributes
        {
            get { return (CustomControlsAttributes)m_attributes; }
        }

        public override GH_Exposure Exposure => GH_Exposure.secondary;

        protected override Bitmap Icon
        {
            get
            {
                return Resources.analysis;
            }
        }

        public override Guid ComponentGuid
        {
            get { return new Guid("2600f01d-b196-4967-83f1-414c7f7cf82f"); }
        }



        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddTextParameter("Name", "Name",
              "Analysis descriptive name. Must be unique per model.",
              GH_ParamAccess.item);
            pManager.AddTextParameter("Loadcases", "LC",
              "List of loadcase names to be associated with the analysis.",
              GH_ParamAccess.list);
            string gravityDescription = ComponentTooltips.buildInputParameterTooltipDescription(
              "Add gravity to specific loadcases or the entire analysis.",
                false, GravityComponent.COMPONENT_LONG_NAME);
            pManager.AddParameter(new GravityParameter(), "Gravity",
                "Grav", gravityDescription, GH_ParamAccess.list);
            // The gravity input may be left unconnected; SolveInstance then works with an empty
            // gravity list and an empty factor dictionary.
            this.Params.Input[2].Optional = true;
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddParameter(new AnalysisParameter(), AnalysisComponent.COMPONENT_LONG_NAME,
              "An", "Analysis for a LORVILOR model.",
              GH_ParamAccess.item);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            string name = null;
            List<string> loadcases = new List<string>();
            List<GravityGoo> gravityLoads = new List<GravityGoo>();
            bool invalidInputs = false;


            // Name and loadcases are required; if either cannot be read, the solve stops with no
            // output and no message of its own.
            if (!DA.GetData(0, ref name))
            {
                return;
            }
            if (!DA.GetDataList(1, loadcases)) {
                return;
            }

            // A null item in the gravity list is reported, but validation continues so that name
            // errors are shown together with it before returning.
            if (DA.GetDataList(2, gravityLoads) && gravityLoads.Any(g => g == null)) {
                this.AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "At least 1 of the gravity loads is invalid.");
                invalidInputs = true;
            }  
            
            // Perform initial validation.
            if (string.IsNullOrWhiteSpace(name) || System.Char.IsDigit(name.First()))
            {
                this.AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Analysis name cannot be an empty string or start with a number.");
                invalidInputs = true;
            }
            if (name.Contains(Environment.NewLine))
            {
                this.AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Analysis name cannot have multiple lines of text.");
                invalidInputs = true;
            }
            //Loadcases is a list so we need to split any possible inputs with new lines
            List<string> splitLoadcases = new List<string>();
            foreach (string loadcase in loadcases)
            {
                // Each list item may hold several loadcases on separate lines; e.g. "LC1", a
                // newline, then "LC2" becomes two entries, and empty pieces between consecutive
                // newlines are dropped.
                splitLoadcases.AddRange(loadcase.Split(new[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries));
            }
            // Whitespace-only entries are dropped as well, so First() below never sees an empty
            // string.
            var orderedLoadcases = splitLoadcases.Where(n => !string.IsNullOrWhiteSpace(n)).ToList();
            // Fails when any loadcase starts with a digit or when nothing is left after filtering;
            // inputs {"  "} and {"1A"} both raise this error.
            if (!orderedLoadcases.All((n) => !System.Char.IsDigit(n.First())) || !orderedLoadcases.Any())
            {
                this.AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Loadcase names cannot be an empty string or start with a number.");
                invalidInputs = true;
            }
            if (invalidInputs)
            {
                return;
            }
            invalidInputs = false;

            // A gravity load with no loadcase means gravity for the whole analysis; in that case
            // the per-loadcase factor checks below are skipped and gravityFactors stays null.
            var hasMissingLoadcases = gravityLoads != null && gravityLoads.Any(g => g.Value.loadcase == null);

            // Compares the raw inputs (the loadcase list before splitting) with those of the last
            // successful solve: the name by string equality, loadcases by count and membership,
            // gravity loads by count and GravityGoo equality. Membership ignores order, so the
            // same items in a new order count as unchanged.
            bool inputsWereModified()
            {
                if (!String.Equals(name, m_lastName))
                {
                    return true;
                }
                if (m_lastLoadcases.Count != loadcases.Count)
                {
                    return true;
                }
                foreach (string loadcase in loadcases)
                {
                    if (!m_lastLoadcases.Contains(loadcase))
                    {
                        return true;
                    }
                }
                if (m_lastGravityLoads.Count != gravityLoads.Count)
                {
                    return true;
                }
                foreach (GravityGoo gravity in gravityLoads)
                {
                    if (!m_lastGravityLoads.Contains(gravity))
                    {
                        return true;
                    }
                }
                return false;
            }
            
            //When the user overrides the gravity factor, it gets saved in the dictionary (otherwise we don't need it).
            Dictionary<string, double> gravityFactors = null;

            //If normal gravity is not specified, confirm that all specified loadcases were specified for this analysis.
            if (!hasMissingLoadcases) {
                List<string> invalidLoadcaseFactors = new List<string>();
                
                // Maps each loadcase to the first factor seen for it. Example: gravity loads (LC1,
                // 1.0), (LC1, 1.2), (LC1, 0.8) store 1.0 for LC1 and list LC1 twice as
                // conflicting; ToHashSet below reports it once.
                gravityFactors = new Dictionary<string, double>();
                foreach (GravityGoo gravity in gravityLoads)
                {
                    var loadcase = gravity.Value.loadcase;
                    if (gravityFactors.ContainsKey(loadcase))
                    {
                        if (gravityFactors[loadcase] != gravity.Value.factor)
                        {
                            invalidLoadcaseFactors.Add(loadcase);
                        }
                    } else {
                        gravityFactors.Add(loadcase, gravity.Value.factor);
                    }
                }
                foreach (string invalidLoadcaseFactor in invalidLoadcaseFactors.ToHashSet()) {
                    this.AddRuntimeMessage(GH_RuntimeMessageLevel.Error,
                        $"Conflicting gravity factors specified for loadcase {invalidLoadcaseFactor}.");
                    invalidInputs = true;
                }
                
                
                var missingLoadcases = new List<string>();
                // Every loadcase given a gravity factor must also be a loadcase of this analysis;
                // the comparison uses the split and filtered list, so a name on a second line of a
                // loadcase item still counts.
                foreach (string loadcase in gravityFactors.Keys)
                {
                    if (!orderedLoadcases.Contains(loadcase))
                    {
                        missingLoadcases.Add(loadcase);
                    }
                }
                foreach (string missingLoadcase in missingLoadcases.ToHashSet())
                {
                    this.AddRuntimeMessage(GH_RuntimeMessageLevel.Error,
                        $"Gravity loadcase {missingLoadcase} does not exist in the analysis.");
                    invalidInputs = true;
                }
            }
            
            //Check if there are duplicates.
            if (orderedLoadcases.Count != orderedLoadcases.ToHashSet().Count)
            {
                this.AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Loadcase names must be unique within an analysis.");
                invalidInputs = true;
            }
            if (invalidInputs)
            {
                return;
            }

            // gravityFactors is null when whole-analysis gravity is used, and a dictionary,
            // possibly empty, otherwise.
            var modelAnalysis = new GHAnalysis(name, m_chkBaseAnalysis.value, gravityFactors);
            
            foreach (string loadcase in orderedLoadcases.ToHashSet())
            {
                modelAnalysis.addLoadcase(loadcase);
            }
            if (hasMissingLoadcases)
            {
                modelAnalysis.addGravityToEntireAnalysis();
            }
            
            // If nothing changed since the last successful solve, the previous tick value is
            // reused in the new goo.
            if (inputsWereModified())
            {
                m_lastModified = DateTime.Now.Ticks;
            }

            var analysisGoo = new AnalysisGoo(modelAnalysis, InstanceGuid, m_lastModified);
            DA.SetData(0, analysisGoo);

            // Recorded only after an output is set, so a run that fails validation leaves these
            // untouched and the next run compares against the last good inputs.
            m_lastName = name;
            m_lastLoadcases = loadcases;
            m_lastGravityLoads = gravityLoads;
        }

        public override bool Write(GH_IO.Serialization.GH_IWriter writer)
        {
            // Saved before the base data is written so that Read can restore it when the document
            // loads.
            writer.SetBoolean(STORED_IS_BASE, m_chkBaseAnalysis.value);

            return base.Write(writer);
        }

        public override bool Read(GH_IO.Serialization.GH_IReader reader)
        {
            try
            {
                // If the value is missing or cannot be read, the checkbox keeps false, the value
                // set in CreateAttributes.
                m_chkBaseAnalysis.value = reader.GetBoolean(STORED_IS_BASE);
            } catch {
                // If the reader property assignment fails, use the default value in the checkbox
            }

            return base.Read(reader);
        }

        public override void CreateAttributes()
        {
            // Replaces the default attributes so the component can draw the base-analysis label
            // and checkbox; the attributes property casts to this type.
            m_attributes = new CustomControlsAttributes(this);

            // Adds one layout row for two controls with the weights 4.0 and 1.0; the label and
            // checkbox below go into row 0, columns 0 and 1.
            attributes.layoutControl.addRow(2, new[] { 4.0, 1.0 });

            CustomLabelControl lbl = new CustomLabelControl("lblBase", 70, 20, "Base analysis");
            m_chkBaseAnalysis = new CustomCheckboxControl("chkBaseAnalysis");
            CustomControlToolip tooltip = new CustomControlToolip("Base analysis checkbox",
              "Enable to set this as the base analysis for the model. Attributes assigned to the base analysis (e.g. materials, sections etc) are automatically assigned to all analyses. Only one analysis can be base in a model.");
            lbl.tooltip = tooltip;
            m_chkBaseAnalysis.tooltip = tooltip;

            attributes.layoutControl.addControl(0, 0, lbl, TableLayoutJustify.Left);
            attributes.layoutControl.addControl(0, 1, m_chkBaseAnalysis, TableLayoutJustify.Right);

            // New components start as non-base; Read may later overwrite this with the stored
            // value.
            m_chkBaseAnalysis.value = false;

            // Toggling the checkbox reruns the solution so that the output analysis carries the
            // new base flag.
            m_chkBaseAnalysis.ValueChanged += new EventHandler(baseAnalysisChanged);
        }

        private void baseAnalysisChanged(object sender, EventArgs e)
        {
            this.forceSolution();
        }

        public override void AddedToDocument(GH_Document document)
        {
            // initialise app font size for custom control graphics
            if (Grasshopper.Instances.ActiveCanvas != null)
            {
                // The scale factor for the custom control graphics is taken from the active
                // canvas; with no canvas this step is skipped.
                CustomControlGraphics.initScaleFactor(Grasshopper.Instances.ActiveCanvas);
            }

            base.AddedToDocument(document);
        }

        public override void RemovedFromDocument(GH_Document document)
        {
            // clean up controls
            attributes.layoutControl.Dispose();

            base.RemovedFromDocument(document);
        }
    }
}
