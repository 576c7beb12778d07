/*
 * Builds a parametric line member section from a type picked in a dropdown and a list of
 * dimensions. The types are found by reflection: every public, non-abstract subclass of the
 * parametric section base in its assembly, sorted by name. The dropdown shows each name without
 * its common prefix, in the same order, so a list index is also an index into the types. Solving
 * first shows the expected dimensions in the component's message. It then calls the type's
 * constructor with the name, the given dimensions and defaults for any left out. The chosen type
 * is saved by its shown name and restored only when the list still offers it.
 */
using BIMExport.LANRITORModelObjects;
using GH_IO.Serialization;
using Grasshopper.Kernel;
using pelrora.Common;
using pelrora.CustomControls;
using pelrora.Goos;
using pelrora.Parameters;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace pelrora.Components
{
    public class ParametricSectionComponent : GH_Component
    {
        public static readonly string COMPONENT_LONG_NAME = "Parametric section";
        private const string STORED_SECTION_TYPE = "SectionType";
        /// <summary>
        /// Shown names drop as many leading characters as this prefix has, so every section type
        /// name must be at least this long.
        /// </summary>
        private const string TYPE_PREFIX = "LANRITORParametricSection";

        /// <summary>
        /// Every parametric section type of the export library, by its short name (e.g. "I").
        /// </summary>
        private static readonly List<Type> SECTION_TYPES = typeof(LANRITORParametricSection).Assembly.GetTypes()
            .Where(t => t.IsSubclassOf(typeof(LANRITORParametricSection)) && !t.IsAbstract && t.IsPublic).OrderBy(t => t.Name).ToList();

        /// <summary>
        /// Made in CreateAttributes; selectedType, Write and Read all use it, so they need the
        /// attributes built first.
        /// </summary>
        private CustomDropdownListControl m_typeList;

        public ParametricSectionComponent()
          : base(COMPONENT_LONG_NAME, "ParSection", "Define a parametric line member section by its type and dimensions.", "LORVILOR", "2.Attributes")
        {
        }

        private CustomControlsAttributes attributes => m_attributes as CustomControlsAttributes;

        public override GH_Exposure Exposure => GH_Exposure.secondary;

        protected override System.Drawing.Bitmap Icon => Properties.Resources.arbitrary_section;

        public override Guid ComponentGuid => new Guid("9d4e2b71-c6a3-4f58-8e1d-3b7a0c5f9e62");

        /// <summary>
        /// A negative index, as with no selection, falls back to the first type.
        /// </summary>
        private Type selectedType => SECTION_TYPES[Math.Max(0, m_typeList.selectedIndex)];

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddTextParameter("Name", "N", "Section name", GH_ParamAccess.item);
            // Dimensions are required, unlike Name.
            pManager.AddNumberParameter("Dimensions", "Dim", "Dimensions of the section, in the order the component's message lists them; optional ones may be left out at the end.", GH_ParamAccess.list);
            pManager[0].Optional = true;
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddParameter(new SectionParameter(), "Section", "Sec", "Defines a LORVILOR section.", GH_ParamAccess.item);
        }

        /// <summary>
        /// Builds the selected type through its constructor; dimensions left out take the
        /// constructor's defaults, which only optional dimensions have.
        /// </summary>
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            string name = "";
            var dimensions = new List<double>();
            DA.GetData(0, ref name);
            var expected = LANRITORParametricSection.getExpectedParameterTypesForSectionType(selectedType);
            // Set before the dimensions are read, so the expected list shows even when none are
            // given.
            Message = string.Join(", ", expected);
            if (!DA.GetDataList(1, dimensions)) return;

            // The constructor used is the first with a string first parameter, taken as the name,
            // and at least one more; First throws when a type has none.
            var constructor = selectedType.GetConstructors().First(c => c.GetParameters().Length > 1 && c.GetParameters()[0].ParameterType == typeof(string));
            var parameters = constructor.GetParameters().Skip(1).ToList();
            // For example, with a constructor taking the name and dimensions a, b, c and d, where
            // only d has a default: 3 dimensions pass and d takes its default, while 2 dimensions
            // (c missing) or 5 dimensions give this error.
            if (dimensions.Count > parameters.Count || parameters.Skip(dimensions.Count).Any(p => !p.HasDefaultValue))
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, $"A section of type {selectedType.Name.Substring(TYPE_PREFIX.Length)} takes the dimensions {Message}.");
                return;
            }
            // Arguments run in constructor order: the name, the given dimensions, then the
            // defaults of the parameters left out.
            var arguments = new object[] { name }.Concat(dimensions.Cast<object>()).Concat(parameters.Skip(dimensions.Count).Select(p => p.DefaultValue)).ToArray();
            var section = (LANRITORParametricSection)constructor.Invoke(arguments);
            DA.SetData(0, new SectionGoo(section));
        }

        public override void CreateAttributes()
        {
            m_attributes = new CustomControlsAttributes(this);
            attributes.layoutControl.addRow(1);
            attributes.layoutControl.addControl(0, 0, CustomLabelControl.getStandardTitleLabel("lblType", "Section type"));
            attributes.layoutControl.addRow(1);
            m_typeList = new CustomDropdownListControl("cboType") { fillParent = true };
            // Added in the same order as the types, which keeps list indexes and type indexes
            // aligned.
            SECTION_TYPES.ForEach(t => m_typeList.addItem(t.Name.Substring(TYPE_PREFIX.Length)));
            m_typeList.selectedIndex = 0;
            // Any change of type solves the component again, which rewrites its message.
            m_typeList.SelectedIndexChanged += (s, e) => this.forceSolution();
            attributes.layoutControl.addControl(1, 0, m_typeList);
        }

        public override void RemovedFromDocument(GH_Document document)
        {
            attributes.layoutControl.Dispose();
            base.RemovedFromDocument(document);
        }

        public override bool Write(GH_IWriter writer)
        {
            // Saved by shown name rather than index, so adding a section type does not shift a
            // saved choice.
            writer.SetString(STORED_SECTION_TYPE, m_typeList.selectedItem);
            return base.Write(writer);
        }

        public override bool Read(GH_IReader reader)
        {
            // A saved name the list no longer offers is ignored, and the current selection stays.
            if (reader.ItemExists(STORED_SECTION_TYPE) && m_typeList.items.Contains(reader.GetString(STORED_SECTION_TYPE)))
            {
                m_typeList.selectItem(reader.GetString(STORED_SECTION_TYPE));
            }
            return base.Read(reader);
        }
    }
}
