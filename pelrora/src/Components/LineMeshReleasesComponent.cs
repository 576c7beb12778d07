/*
 * Provides a component with no inputs that turns twelve checkboxes into a pair of end conditions
 * wrapped in a releases goo. The checkboxes cover six degrees of freedom at each of the start and
 * end of a line mesh, and the line mesh component takes the result as its Releases input.
 * CreateAttributes builds the checkbox grid, and every checkbox change forces a new solution that
 * reads the current states. The states are saved as byte arrays when the document is written and
 * loaded back into the checkboxes when it is read.
 */
using System;

using Rhino.Geometry;

using Grasshopper.Kernel;

using System.Drawing;
using pelrora.Common;
using pelrora.CustomControls;
using pelrora.Goos;
using pelrora.Parameters;
using pelrora.DataModels;

using BIMExport.LANRITORModelObjects;
using BIMExport;

using GH_IO.Serialization;

using System.Linq;
using System.Collections.Generic;

namespace pelrora.Components
{
    public class LineMeshReleasesComponent : GH_Component
    {
        public static readonly string COMPONENT_LONG_NAME = "Line mesh releases";
        /// <summary>
        /// Font for the Start and End column headings.
        /// </summary>
        internal static readonly Font STANDARD_BOLD_UNDERLINE = new Font(SystemFonts.DefaultFont, FontStyle.Underline);

        public LineMeshReleasesComponent()
          : base(COMPONENT_LONG_NAME,
                "LnMshRel",
                "Define releases for line meshes.",
                "LORVILOR", "2.Attributes")
        {
            
        }

        public override GH_Exposure Exposure => GH_Exposure.quarternary;
        protected override Bitmap Icon => Properties.Resources.line_mesh_release;
        public override Guid ComponentGuid => new Guid("6a685c95-da4c-4cda-abf4-1cebc7d9b90c");

        private CustomControlsAttributes attributes
        {
            get
            {
                return m_attributes as CustomControlsAttributes;
            }
        }

        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
        }

        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
        {
            pManager.AddParameter(new LineMeshReleasesParameter(), "Releases", "Rel", "Releases for the start and end of a line mesh.", GH_ParamAccess.item);
        }

        /// <summary>
        /// Rebuilds the output from the checkbox states on every solve, so it depends on
        /// CreateAttributes having created the checkboxes.
        /// </summary>
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            var releaseValues = getCheckboxValues();

            bool[] startReleasesValue = releaseValues.Item1;
            bool[] endReleasesValue = releaseValues.Item2;

            // A checked box maps to Free (released) and an unchecked one to Fixed, so a checked
            // box sets a release.
            EndConditionType[] startReleases = startReleasesValue.Select(r => r ? EndConditionType.Free : EndConditionType.Fixed).ToArray();
            EndConditionType[] endReleases = endReleasesValue.Select(r => r ? EndConditionType.Free : EndConditionType.Fixed).ToArray();

            // Each end gets its six conditions in ux, uy, uz, thx, thy, thz order, together with a
            // new zero-filled six-element double array.
            LANRITORLineMeshEndConditions start = new LANRITORLineMeshEndConditions(startReleases, new double[6]);
            LANRITORLineMeshEndConditions end = new LANRITORLineMeshEndConditions(endReleases, new double[6]);

            GHLineMeshReleases releases = new GHLineMeshReleases(start, end);

            DA.SetData(0, new LineMeshReleasesGoo(releases));
        }

        /// <summary>
        /// Stores each side as six bytes, 1 for checked and 0 for unchecked, in degree-of-freedom
        /// order.
        /// </summary>
        public override bool Write(GH_IWriter writer)
        {
            var releasesValue = getCheckboxValues();
            bool[] startReleasesValue = releasesValue.Item1;
            bool[] endReleasesValue = releasesValue.Item2;

            byte[] startReleases = startReleasesValue.Select(r => Convert.ToByte(r ? 1 : 0)).ToArray();
            byte[] endReleases = endReleasesValue.Select(r => Convert.ToByte(r ? 1 : 0)).ToArray();

            writer.SetByteArray("ReleasesStart", startReleases);
            writer.SetByteArray("ReleasesEnd", endReleases);

            return base.Write(writer);
        }

        /// <summary>
        /// Loads the stored byte arrays into the checkboxes before the base class reads; an error
        /// partway through leaves the remaining checkboxes as they were.
        /// </summary>
        public override bool Read(GH_IReader reader)
        {
            try
            {
                byte[] startReleasesByte = reader.GetByteArray("ReleasesStart");
                byte[] endReleasesBytes = reader.GetByteArray("ReleasesEnd");

                updateControls(startReleasesByte, endReleasesBytes);
            }
            catch
            {
                // ignore missing or invalid stored releases
            }

            return base.Read(reader);
        }

        /// <summary>
        /// Any nonzero byte checks its box. Example: a start array of 1,0,0,0,0,1 checks ux and thz
        /// at the start and clears the other four. Only as many boxes as the array has entries are
        /// touched.
        /// </summary>
        private void updateControls(byte[] startReleases, byte[] endReleases)
        {
            for (int i = 0; i < startReleases.Length; ++i)
            {
                m_startCheckboxes[i].value = startReleases[i] != 0;
            }

            for (int i = 0; i < endReleases.Length; ++i)
            {
                m_endCheckboxes[i].value = endReleases[i] != 0;
            }
        }

        // ux uy uz thx thy thz
        CustomCheckboxControl[] m_startCheckboxes = new CustomCheckboxControl[6];
        /// <summary>
        /// Filled only in CreateAttributes, which every reader of these arrays needs to have run.
        /// </summary>
        CustomCheckboxControl[] m_endCheckboxes = new CustomCheckboxControl[6];

        /// <summary>
        /// Lays out a three-column grid: row 0 holds a blank corner and the Start and End headings,
        /// and rows 1 to 6 each hold a degree-of-freedom label followed by its start and end
        /// checkboxes.
        /// </summary>
        public override void CreateAttributes()
        {
            m_attributes = new CustomControlsAttributes(this);

            attributes.layoutControl.addRow(3);
            var blankLabel = new CustomLabelControl("", 26, 20)
            {
                fillParent = true
            };
            
            attributes.layoutControl.addControl(0, 0, blankLabel);

            var startLabel = new CustomLabelControl("lblStart", 30, 16, "Start")
            {
                fillParent = true,
                font = STANDARD_BOLD_UNDERLINE
            };
            startLabel.tooltip = new CustomControlToolip("Start releases",
                "Release any number of degrees of freedom for the start of the line mesh.");
            attributes.layoutControl.addControl(0, 1, startLabel);

            var endLabel = new CustomLabelControl("lblEnd", 30, 20, "End")
            {
                fillParent = true,
                font = STANDARD_BOLD_UNDERLINE
            };
            endLabel.tooltip = new CustomControlToolip("End releases",
                "Release any number of degrees of freedom for the end of the line mesh.");
            attributes.layoutControl.addControl(0, 2, endLabel);

            // This order gives each checkbox index its meaning, and saved byte arrays are read
            // back by index, so reordering would shift saved releases onto other degrees of
            // freedom.
            var labels = new List<string> { "ux", "uy", "uz", "thx", "thy", "thz" };

            for (int i = 0; i < 6; ++i)
            {
                attributes.layoutControl.addRow(3);
                CustomLabelControl label = new CustomLabelControl($"lbl{labels[i]}", 26, 16, labels[i]);
                label.horizontalAlign = System.Drawing.StringAlignment.Near;
                label.tooltip = new CustomControlToolip($"{labels[i]} checkbox",
                    $"Set a release in the {labels[i]} degree of freedom.");
                attributes.layoutControl.addControl(i + 1, 0, label, TableLayoutJustify.Left);

                m_startCheckboxes[i] = new CustomCheckboxControl($"chkStart{labels[i]}");
                m_startCheckboxes[i].tooltip = new CustomControlToolip($"{labels[i]} checkbox",
                    $"Set a release in the {labels[i]} degree of freedom.");
                m_startCheckboxes[i].ValueChanged += releaseValueChanged;
                attributes.layoutControl.addControl(i + 1, 1, m_startCheckboxes[i]);

                m_endCheckboxes[i] = new CustomCheckboxControl($"chkEnd{labels[i]}");
                m_endCheckboxes[i].tooltip = new CustomControlToolip($"{labels[i]} checkbox",
                    $"Set a release in the {labels[i]} degree of freedom.");
                m_endCheckboxes[i].ValueChanged += releaseValueChanged;
                attributes.layoutControl.addControl(i + 1, 2, m_endCheckboxes[i]);
            }
        }

        public override void AddedToDocument(GH_Document document)
        {
            if (Grasshopper.Instances.ActiveCanvas != null)
            {
                CustomControlGraphics.initScaleFactor(Grasshopper.Instances.ActiveCanvas);
            }

            base.AddedToDocument(document);
        }

        public override void RemovedFromDocument(GH_Document document)
        {
            attributes.layoutControl.Dispose();
            base.RemovedFromDocument(document);
        }

        /// <summary>
        /// Each checkbox change re-solves so the output follows the grid.
        /// </summary>
        private void releaseValueChanged(object sender, EventArgs e)
        {
            this.forceSolution();
        }

        /// <summary>
        /// Copies the twelve checkbox states into two six-element arrays, start first, then end.
        /// </summary>
        private (bool[], bool[]) getCheckboxValues()
        {
            bool[] startReleasesFlags = new bool[6];

            for (int i = 0; i < m_startCheckboxes.Length; ++i)
            {
                startReleasesFlags[i] = m_startCheckboxes[i].value;
            }

            bool[] endReleasesFlags = new bool[6];

            for (int i = 0; i < m_endCheckboxes.Length; ++i)
            {
                endReleasesFlags[i] = m_endCheckboxes[i].value;
            }

            return (startReleasesFlags, endReleasesFlags);
        }
    }
}
