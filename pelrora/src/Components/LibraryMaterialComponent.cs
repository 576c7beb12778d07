/*
 * Picks a material from the material library through four cascading lists: Material, Region,
 * Standard and Grade. getChoices answers by how many lists above have a selection: material types,
 * then regions for a type, standards for a type and region, and grades for all three. Solving
 * looks up the material for the four selections and reports an error when there is none. Otherwise
 * it outputs a library material named by the optional Name input. The material takes the selected
 * region, and the type, standard, grade and associated material of the library entry.
 */
using BIMExport.LANRITORModelObjects;
using Grasshopper.Kernel;
using pelrora.Goos;
using pelrora.Parameters;
using System;
using System.Collections.Generic;

namespace pelrora.Components
{
    public class LibraryMaterialComponent : LibraryComponent
    {
        /// <summary>
        /// Other components name this in their input tooltips, as the line member's material input
        /// does.
        /// </summary>
        public static readonly string COMPONENT_LONG_NAME = "Library material";

        public LibraryMaterialComponent()
          : base(COMPONENT_LONG_NAME, "LibMaterial", "Define a material from the LORVILOR material library.", "2.Attributes",
                "Material library", "Material", "Region", "Standard", "Grade")
        {
        }

        public override GH_Exposure Exposure => GH_Exposure.secondary;

        protected override System.Drawing.Bitmap Icon => Properties.Resources.isotropic_material;

        /// <summary>
        /// Grasshopper identifies the component in saved files by this id, so it must stay the
        /// same.
        /// </summary>
        public override Guid ComponentGuid => new Guid("6f1b9c3e-2d47-4a85-b0e6-91c4d7a2f358");

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddTextParameter("Name", "N", "Material name", GH_ParamAccess.item);
            // With Name unconnected, the name stays the empty string set in solveWithSelection.
            pManager[0].Optional = true;
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddParameter(new MaterialParameter(), "Material", "Mat", "Defines a LORVILOR material.", GH_ParamAccess.item);
        }

        protected override bool loadLibrary() => LusasMaterialLibrary.load();

        protected override IEnumerable<string> getChoices(string[] selectedAbove)
        {
            switch (selectedAbove.Length)
            {
                case 0: return LusasMaterialLibrary.getMaterialTypes();
                case 1: return LusasMaterialLibrary.getRegionsFor(selectedAbove[0]);
                case 2: return LusasMaterialLibrary.getStandardsFor(selectedAbove[0], selectedAbove[1]);
                // Reached with three selections above, for the Grade list; with four lists,
                // fillFrom never asks for more.
                default: return LusasMaterialLibrary.getGradesFor(selectedAbove[0], selectedAbove[1], selectedAbove[2]);
            }
        }

        protected override void solveWithSelection(IGH_DataAccess DA, string[] selection)
        {
            string name = "";
            DA.GetData(0, ref name);
            // Indexes 0 to 3 are the selections of the Material, Region, Standard and Grade lists.
            var material = LusasMaterialLibrary.getMaterialWith(selection[0], selection[1], selection[2], selection[3]);
            if (material == null)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "The selected material is not in the library.");
                return;
            }
            // The region is taken from the selection, and the other fields from the library entry.
            DA.SetData(0, new MaterialGoo(new LANRITORLibraryMaterial(name, material.type, selection[1], material.standard, material.grade, material.associatedMaterial)));
        }
    }
}
