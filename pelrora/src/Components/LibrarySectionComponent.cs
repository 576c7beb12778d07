/*
 * Picks a line member section from the section library through three cascading lists: Country,
 * Category and Type. getChoices gives the countries first, then the categories for a country, then
 * the types for a country and category. Solving looks up the section for the three selections and
 * reports an error when none matches. Otherwise it outputs a library section named by the optional
 * Name input, carrying the entry's country, category, type and associated section.
 */
using BIMExport.LANRITORModelObjects;
using Grasshopper.Kernel;
using pelrora.Goos;
using pelrora.Parameters;
using System;
using System.Collections.Generic;

namespace pelrora.Components
{
    public class LibrarySectionComponent : LibraryComponent
    {
        /// <summary>
        /// The line member component names this in its section input's tooltip.
        /// </summary>
        public static readonly string COMPONENT_LONG_NAME = "Library section";

        public LibrarySectionComponent()
          : base(COMPONENT_LONG_NAME, "LibSection", "Define a line member section from the LORVILOR section library.", "2.Attributes",
                "Section library", "Country", "Category", "Type")
        {
        }

        public override GH_Exposure Exposure => GH_Exposure.secondary;

        protected override System.Drawing.Bitmap Icon => Properties.Resources.arbitrary_section;

        /// <summary>
        /// Saved files find the component by this id, so it must stay the same.
        /// </summary>
        public override Guid ComponentGuid => new Guid("c2a74e19-8b5d-4f36-a1e0-5d93b6f4c728");

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddTextParameter("Name", "N", "Section name", GH_ParamAccess.item);
            // With Name unconnected, the name stays the empty string set in solveWithSelection.
            pManager[0].Optional = true;
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddParameter(new SectionParameter(), "Section", "Sec", "Defines a LORVILOR section.", GH_ParamAccess.item);
        }

        protected override bool loadLibrary() => LusasSectionLibrary.load();

        protected override IEnumerable<string> getChoices(string[] selectedAbove)
        {
            switch (selectedAbove.Length)
            {
                case 0: return LusasSectionLibrary.getSectionCountries();
                case 1: return LusasSectionLibrary.getCategoriesFor(selectedAbove[0]);
                // Reached with two selections above, for the Type list, the last of the three.
                default: return LusasSectionLibrary.getTypesFor(selectedAbove[0], selectedAbove[1]);
            }
        }

        protected override void solveWithSelection(IGH_DataAccess DA, string[] selection)
        {
            string name = "";
            DA.GetData(0, ref name);
            // Indexes 0 to 2 are the Country, Category and Type selections.
            var section = LusasSectionLibrary.getSectionWith(selection[0], selection[1], selection[2]);
            if (section == null)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "The selected section is not in the library.");
                return;
            }
            DA.SetData(0, new SectionGoo(new LANRITORLibrarySection(name, section.country, section.category, section.type, section.associatedSection)));
        }
    }
}
