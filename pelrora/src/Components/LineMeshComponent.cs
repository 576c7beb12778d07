/*
 * Builds a Grasshopper line mesh from an optional name, either a division count or an element
 * length, and optional end releases. The analysis category, mesh type and element order come from
 * three dropdowns drawn on the component. The dropdowns are chained: picking a category refills
 * the type list with the types allowed for it, and picking a type refills the order list with that
 * type's allowed orders. Each list keeps its enum values in its tag, so a selected index maps back
 * to a value. SolveInstance combines the inputs with the current type and order and outputs the
 * mesh wrapped in a goo. The three selections are saved as enum names and restored on read, with
 * defaults used when they can't be parsed.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

using Grasshopper.Kernel;

using pelrora.Common;
using pelrora.CustomControls;
using pelrora.Goos;
using pelrora.Parameters;

using BIMExport.LANRITORModelObjects;
using BIMExport;

using Rhino.Geometry;
using GH_IO.Serialization;

namespace pelrora.Components
{
    public class LineMeshComponent : GH_Component
    {
        #region components settings
        public static readonly string COMPONENT_LONG_NAME = "Line mesh";
        /// <summary>
        /// Division count used when neither Divisions nor Length is connected, and quoted in the
        /// component description.
        /// </summary>
        const int DEFAULT_DIVISIONS = 4;
        /// <summary>
        /// Category selected in CreateAttributes, and used with its default mesh type when stored
        /// settings can't be read.
        /// </summary>
        const LANRITORAnalysisCategory DEFAULT_ANALYSIS_CATEGORY = LANRITORAnalysisCategory.Structural3D;
        /// <summary>
        /// Element order restored when stored settings can't be read.
        /// </summary>
        const LineMeshElementOrder DEFAULT_ELEMENT_ORDER = LineMeshElementOrder.Linear;
        #endregion

        #region stored variables
        /// <summary>
        /// Keys under which Write stores, and Read looks up, the enum names of the three
        /// selections; renaming them would stop saved documents from restoring their selections.
        /// </summary>
        const string STORED_MESH_TYPE = "Stored_MeshType";
        const string STORED_MESH_ELEMENT_ORDER = "Stored_MeshElementOrder";
        const string STORED_MESH_ANALYSIS_CATEGORY = "Stored_AnalysisCategory";
        #endregion

        #region controls
        /// <summary>
        /// Dropdowns for analysis category, mesh type and element order; each tag holds the enum
        /// values in the same order as the items, which is how the getters turn a selected index
        /// into a value.
        /// </summary>
        CustomDropdownListControl m_categoryList;
        CustomDropdownListControl m_typeList;
        CustomDropdownListControl m_orderList;
        #endregion

        public LineMeshComponent()
          : base(COMPONENT_LONG_NAME, 
          "LineMesh",
          $"Define a line mesh. By default a line mesh with {DEFAULT_DIVISIONS} divisions is created if no inputs are given.",
                "LORVILOR", "2.Attributes")
        {
        }

        #region component attributes
        /// <summary>
        /// CustomControlsAttributes view of m_attributes, which CreateAttributes sets; the as cast
        /// gives null if the attributes are of another type.
        /// </summary>
        private CustomControlsAttributes attributes
        {
            get
            {
                return m_attributes as CustomControlsAttributes;
            }
        }

        public override GH_Exposure Exposure => GH_Exposure.quarternary;
        protected override Bitmap Icon => Properties.Resources.line_mesh;
        public override Guid ComponentGuid => new Guid("3eecb5c1-d1e6-441f-a831-e6b8da0074bb");
        #endregion

        #region registering input and output parameters
        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
            pManager.AddTextParameter("Name", "N", "Line mesh name.", GH_ParamAccess.item);
            pManager.AddIntegerParameter("Divisions", "Div", "Line mesh divisions as a positive number.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Length", "Len", "Element length as a positive number.", GH_ParamAccess.item);
            var releaseInputTooltip = ComponentTooltips.buildInputParameterTooltipDescription(
                $"Releases for the start and end of the line mesh (use the dedicated {LineMeshReleasesComponent.COMPONENT_LONG_NAME} component to specify).",
                false,
                LineMeshReleasesComponent.COMPONENT_LONG_NAME);
            pManager.AddParameter(new LineMeshReleasesParameter(), "Releases", "Rel", releaseInputTooltip, GH_ParamAccess.item);
            // All four inputs are optional, so an unconnected component still yields a mesh with
            // the default divisions.
            pManager[0].Optional = true;
            pManager[1].Optional = true;
            pManager[2].Optional = true;
            pManager[3].Optional = true;
        }

        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
        {
            pManager.AddParameter(new LineMeshParameter(), "Line mesh", "LnMsh", "Line mesh for line members.", GH_ParamAccess.item);
        }
        #endregion

        #region solution
        /// <summary>
        /// Divisions and Length are mutually exclusive. GetData returns false for an unconnected
        /// input, so with neither connected the default count is used, with one connected that
        /// value is checked and used, and with both an error is raised and nothing is output.
        /// </summary>
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            string name = "";
            int divisions = DEFAULT_DIVISIONS;
            double length = 0;
            LineMeshReleasesGoo releases = null;

            DA.GetData(0, ref name);
            var foundDivs = DA.GetData(1, ref divisions);
            var foundLength = DA.GetData(2, ref length);
            DA.GetData(3, ref releases);

            // Example: Div = 4 and Len = 0.5 both connected stops here; Len = 0.5 alone gives a
            // spacing built from the length.
            if (foundLength & foundDivs)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Divisions and length cannot be simultaneously defined. Please define either one.");
                return;
            }

            LANRITORLineMeshSpacing meshSpacing;

            if (!foundLength && !foundDivs)
            { 
                // No divisions input was read, so divisions still holds DEFAULT_DIVISIONS, 4.
                meshSpacing = new LANRITORLineMeshSpacing(divisions);
            } 
            else if (foundLength)
            {
                // Zero passes this check; only negative lengths are rejected.
                if (length < 0)
                {
                    AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Length must be a positive number or 0.");
                    return;
                }
                meshSpacing = new LANRITORLineMeshSpacing(length);
            }
            else 
            { 
                // Zero and negative counts are rejected, so the smallest accepted count is 1.
                if (divisions <= 0)
                {
                    AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Divisions must be a positive number larger than 0.");
                    return;
                }
                meshSpacing = new LANRITORLineMeshSpacing(divisions);
            }

            // Type and order come from the dropdowns rather than inputs; the analysis category is
            // not passed to the mesh and only governs which types are offered.
            LineMeshType meshType = getSelectedMeshType();
            LineMeshElementOrder elementOrder = getSelectedElementOrder();

            try
            {
                // Releases are optional; when none are connected, null start and end conditions go
                // to LANRITORLineMesh. Any exception from that constructor is shown on the component
                // instead of failing the solve.
                LANRITORLineMesh lineMesh = new LANRITORLineMesh(name, meshType, elementOrder, meshSpacing, releases?.Value.startReleases, releases?.Value.endReleases);
                DA.SetData(0, new LineMeshGoo(lineMesh));
            }
            catch (Exception e)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, e.Message);
            }
        }
        #endregion

        #region serialization
        /// <summary>
        /// Saves the three selections as enum names so Read can turn them back into values with
        /// Enum.TryParse, then defers to the base class.
        /// </summary>
        public override bool Write(GH_IWriter writer)
        {
            LANRITORAnalysisCategory category = getSelectedAnalysisCategory();
            LineMeshType meshType = getSelectedMeshType();
            LineMeshElementOrder meshElementOrder = getSelectedElementOrder();
            writer.SetString(STORED_MESH_ANALYSIS_CATEGORY, category.ToString());
            writer.SetString(STORED_MESH_TYPE, meshType.ToString());
            writer.SetString(STORED_MESH_ELEMENT_ORDER, meshElementOrder.ToString());

            return base.Write(writer);
        }

        /// <summary>
        /// Restores the three dropdown selections from the stored names. If an item is missing or a
        /// name no longer parses, the catch resets to the default category, that category's default
        /// mesh type and the default element order.
        /// </summary>
        public override bool Read(GH_IReader reader)
        {
            try
            {
                string storedCategory;
                
                if (reader.ItemExists(STORED_MESH_ANALYSIS_CATEGORY))
                {
                    storedCategory = reader.GetString(STORED_MESH_ANALYSIS_CATEGORY);
                } 
                else
                {
                    // handle older files that didn't have this item
                    storedCategory = LANRITORAnalysisCategory.Structural3D.ToString();
                }

                string storedType = reader.GetString(STORED_MESH_TYPE);
                string storedElementOrder = reader.GetString(STORED_MESH_ELEMENT_ORDER);

                // Throws InvalidCastException for a name that isn't a member of its enum, which
                // sends control to the catch below.
                var storedValues = getStoredValuesAsEnumValues(storedCategory, storedType, storedElementOrder);
                var category = storedValues.Item1;
                var meshType = storedValues.Item2;
                var elementOrder = storedValues.Item3;

                updateControls(category, meshType, elementOrder);
            }
            catch
            {
                var meshType = LANRITORLineMesh.getDefaultTypeForAnalysisCategory(DEFAULT_ANALYSIS_CATEGORY);
                updateControls(DEFAULT_ANALYSIS_CATEGORY, meshType, DEFAULT_ELEMENT_ORDER);
            }

            return base.Read(reader);
        }
        #endregion

        /// <summary>
        /// Selects the given values in category, type, order sequence, matching how each list's
        /// contents derive from the one before; a value absent from its list falls back to the
        /// first item. It then redraws and re-solves so the output reflects the restored settings.
        /// </summary>
        private void updateControls(LANRITORAnalysisCategory category, LineMeshType meshType, LineMeshElementOrder elementOrder)
        {
            var index = (m_categoryList.tag as List<LANRITORAnalysisCategory>).IndexOf(category);
            if (index >= 0)
            {
                m_categoryList.selectedIndex = index;
            } 
            else
            {
                m_categoryList.selectedIndex = 0;
            }

            trySelectMeshType(meshType);

            // element orders are fixed so should find it fine
            index = Array.IndexOf(m_orderList.tag as LineMeshElementOrder[], elementOrder);
            if (index >= 0)
            {
                m_orderList.selectedIndex = index;
            }
            else
            {
                m_orderList.selectedIndex = 0;
            }

            this.forceRender();
            this.forceSolution();
        }

        // tries to select the given type. If not found, it defaults to index 0
        private void trySelectMeshType(LineMeshType meshType)
        {
            // Searches the list built by categorySelectionChanged, so a type not allowed by the
            // current category is not found.
            var index = (m_typeList.tag as List<LineMeshType>).IndexOf(meshType);
            if (index >= 0)
            {
                m_typeList.selectedIndex = index;
            }
            else
            {
                m_typeList.selectedIndex = 0;
            }
        }

        #region creating attributes
        /// <summary>
        /// Builds four single-cell rows: a title, then the category, type and order dropdowns. Only
        /// the category list is filled here, with every LANRITORAnalysisCategory value. The type
        /// and order lists get their items and tags only in the selection-changed handlers, and the
        /// getters index into those tags.
        /// </summary>
        public override void CreateAttributes()
        {
            m_attributes = new CustomControlsAttributes(this);

            attributes.layoutControl.addRow(1);
            var titleLabel = CustomLabelControl.getStandardTitleLabel("lblMeshType", "Mesh type");
            titleLabel.tooltip = new CustomControlToolip("Type menu",
                "Settings for the line mesh type.");
            attributes.layoutControl.addControl(0, 0, titleLabel);
            attributes.layoutControl.addRow(1);

            m_categoryList = new CustomDropdownListControl("cboCategory")
            {
                fillParent = true
            };

            var indices = new List<LANRITORAnalysisCategory>();

            // Items and tag entries are added together, so item i names the enum value at index i
            // of the tag.
            foreach (LANRITORAnalysisCategory ct in Enum.GetValues(typeof(LANRITORAnalysisCategory)))
            {
                m_categoryList.addItem(ct.getDescription());
                indices.Add(ct);
            }

            m_categoryList.tag = indices;
            m_categoryList.tooltip = new CustomControlToolip("Analysis category droplist",
                "Select an analysis category. Must match with the category on the LORVILOR model component.");

            m_categoryList.SelectedIndexChanged += categorySelectionChanged;
            attributes.layoutControl.addControl(1, 0, m_categoryList);

            attributes.layoutControl.addRow(1);

            m_typeList = new CustomDropdownListControl("cboType")
            {
                fillParent = true
            };

            m_typeList.tooltip = new CustomControlToolip("Type droplist",
                "Select a line mesh type.");

            m_typeList.SelectedIndexChanged += typeSelectionChanged;
            attributes.layoutControl.addControl(2, 0, m_typeList);

            attributes.layoutControl.addRow(1);

            m_orderList = new CustomDropdownListControl("cboOrder")
            {
                fillParent = true
            };

            m_orderList.tooltip = new CustomControlToolip("Order droplist",
                "Select the line mesh element order.");

            m_orderList.SelectedIndexChanged += orderSelectionChanged;
            attributes.layoutControl.addControl(3, 0, m_orderList);

            // Selects the default category by its description, the same text added as an item
            // above.
            m_categoryList.selectItem(DEFAULT_ANALYSIS_CATEGORY.getDescription());
        }
        #endregion

        #region on event methods
        /// <summary>
        /// Sets up control scaling from the active canvas when one exists, before the base class
        /// handles the addition.
        /// </summary>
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
            // Disposes the custom control layout when the component leaves the document.
            attributes.layoutControl.Dispose();
            base.RemovedFromDocument(document);
        }

        /// <summary>
        /// Rebuilds the type list for the new category. A type is listed when its data's
        /// AnalysisCategory flags include that category, so one type may appear under several
        /// categories. It then tries to select the category's default type, falling back to the
        /// first listed type.
        /// </summary>
        private void categorySelectionChanged(object sender, DropdownListSelectedIndexEventArgs e)
        {
            var category = getSelectedAnalysisCategory();

            var selectableMeshTypeIds = new List<LineMeshType>();

            m_typeList.clearItems();

            // add all line mesh types allowed by the analysis category
            foreach (LineMeshType meshType in Enum.GetValues(typeof(LineMeshType)))
            {
                bool isSelectable = meshType.getData().AnalysisCategory.HasFlag(category);
                if (isSelectable)
                {
                    m_typeList.addItem(meshType.getData().LongName);
                    selectableMeshTypeIds.Add(meshType);
                }
            }

            m_typeList.tag = selectableMeshTypeIds;
            var defaultMeshType = LANRITORLineMesh.getDefaultTypeForAnalysisCategory(category);
            trySelectMeshType(defaultMeshType);
        }

        /// <summary>
        /// Rebuilds the order list with the orders allowed for the selected type and selects the
        /// first, so a type change discards the previous order choice.
        /// </summary>
        private void typeSelectionChanged(object sender, DropdownListSelectedIndexEventArgs e)
        {
            LineMeshType selectedMeshType = getSelectedMeshType();

            m_orderList.clearItems();

            // add all line mesh element orders allowed by the mesh type
            var permittedOrders = LANRITORLineMesh.getAllowedElementOrdersFor(selectedMeshType);

            foreach (var order in permittedOrders)
            {
                m_orderList.addItem(order.ToString());
            }

            // The getter and updateControls cast this tag to LineMeshElementOrder[], unlike the
            // List tags of the other two lists.
            m_orderList.tag = permittedOrders;

            m_orderList.selectedIndex = 0;
        }

        /// <summary>
        /// An order change re-solves so the output picks up the new element order.
        /// </summary>
        private void orderSelectionChanged(object sender, DropdownListSelectedIndexEventArgs e)
        {
            this.forceSolution();
        }
        #endregion

        #region helpers
        // tries to get enum equivalents for the given strings
        private (LANRITORAnalysisCategory, LineMeshType, LineMeshElementOrder) getStoredValuesAsEnumValues(string category, string type, string order)
        {
            LANRITORAnalysisCategory lanritorAnalysisCategory;
            LineMeshType meshType;
            LineMeshElementOrder meshElementOrder;

            if (!Enum.TryParse(category, out lanritorAnalysisCategory))
            {
                throw new InvalidCastException($"Analysis category {category} was not found.");
            }

            if (!Enum.TryParse(type, out meshType))
            {
                throw new InvalidCastException($"Line mesh type {type} was not found.");
            }

            if (!Enum.TryParse(order, out meshElementOrder))
            {
                throw new InvalidCastException($"Line mesh element order {order} was not found.");
            }

            return (lanritorAnalysisCategory, meshType, meshElementOrder);
        }

        /// <summary>
        /// Each getter maps the selected index through its list's tag, relying on CreateAttributes
        /// or the handlers above having set that tag.
        /// </summary>
        private LineMeshType getSelectedMeshType()
        {
            return (m_typeList.tag as List<LineMeshType>)[m_typeList.selectedIndex];
        }

        private LANRITORAnalysisCategory getSelectedAnalysisCategory()
        {
            return (m_categoryList.tag as List<LANRITORAnalysisCategory>)[m_categoryList.selectedIndex];
        }

        private LineMeshElementOrder getSelectedElementOrder() 
        { 
            return (m_orderList.tag as LineMeshElementOrder[])[m_orderList.selectedIndex];
        }
        #endregion
    }
}
