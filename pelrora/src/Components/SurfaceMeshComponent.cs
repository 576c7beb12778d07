/*
 * Grasshopper component that turns optional name, divisions and size inputs, plus five dropdown
 * choices, into a surface mesh wrapped in a SurfaceMeshGoo. CreateAttributes builds the dropdowns,
 * and each list keeps the enum values behind its items in its tag, so the getSelected methods can
 * map selectedIndex back to a value. Choosing a category refills the type list, and choosing a
 * type refills the shape and order lists, so each list's contents depend on the one above it.
 * Write saves the selections, and Read parses them back through updateControls, resetting to
 * defaults if anything fails.
 */
using System;
using System.Collections.Generic;

using Grasshopper;
using Grasshopper.Kernel;
using BIMExport.LANRITORModelObjects;

using pelrora.Common;
using pelrora.Properties;

namespace pelrora.Components
{
    public class SurfaceMeshComponent : GH_Component
    {
        public SurfaceMeshComponent() : base(COMPONENT_LONG_NAME, "SurfMsh",
            "Define a surface mesh. By default an automatic surface mesh is created if no inputs are given.", "LUSAS", "2.Attributes")
        { }

        /// <summary>
        /// Null unless CreateAttributes has installed CustomControlsAttributes, because the as-cast
        /// yields null for any other attributes type.
        /// </summary>
        private CustomControls.CustomControlsAttributes attributes
        {
            get { return m_attributes as CustomControls.CustomControlsAttributes; }
        }

        public override GH_Exposure Exposure { get { return GH_Exposure.quarternary; } }
        protected override System.Drawing.Bitmap Icon { get { return Resources.surface_mesh; } }
        /// <summary>
        /// Grasshopper identifies saved instances of the component by this GUID, so it must stay
        /// fixed for existing documents to load.
        /// </summary>
        public override Guid ComponentGuid { get { return new Guid("e21acff9-f7a9-42db-94a7-010ea93001fa"); } }

//- Public ...........................................................................

        public static readonly string COMPONENT_LONG_NAME = "Surface mesh";

//- Protected ........................................................................

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            // All three inputs are optional; SolveInstance uses the return value of GetData to
            // tell a wired value from an absent one.
            pManager.AddTextParameter ("Name",    "N",    "Surface mesh name.",                         GH_ParamAccess.item);
            pManager.AddIntegerParameter("Divisions", "Div", "Surface mesh divisions in both surface directions as a positive number. " +
                                         "Divisions cannot be defined for irregular meshes", GH_ParamAccess.item);
            pManager.AddNumberParameter("Size", "Sz", "Element size as a positive number.", GH_ParamAccess.item);
            pManager[0].Optional = true;
            pManager[1].Optional = true;
            pManager[2].Optional = true;
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddParameter(new Parameters.SurfaceMeshParameter(), "Surface mesh", "SurfMsh", "Surface mesh for surface members.", GH_ParamAccess.item);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            // Fallbacks for unwired inputs; for an irregular mesh with no size input, this 0.0 is
            // what reaches the mesh constructor.
            string mesh_name = "";
            int divisions = 4;
            double size = 0.0;
            // Index into m_regularityOptions: 0 is Regular, 1 is Regular (allow irregular), 2 is
            // Irregular.
            int regularity = m_regularityList.selectedIndex;

            DA.GetData(0, ref mesh_name);

            // divisions and size are optional inputs, returns true only if data exists
            bool have_divisions_input = DA.GetData(1, ref divisions);
            bool have_size_input = DA.GetData(2, ref size);

            // Each of these indexes a list's tag with its selectedIndex, so the type, shape and
            // order lists must already have been filled by the selection handlers.
            BIMExport.LANRITORModelObjects.SurfaceMeshType meshType = getSelectedMeshType();
            BIMExport.LANRITORModelObjects.SurfaceMeshShape meshShape = getSelectedShape();
            BIMExport.LANRITORModelObjects.SurfaceMeshElementOrder meshOrder = getSelectedElementOrder();

            BIMExport.LANRITORModelObjects.LANRITORSurfaceMesh lanritor_surface_mesh;
            // Irregular meshes take only an element size passed straight to the mesh; the regular
            // options take either size or divisions through a spacing object.
            if (regularity == 2)
            {
                // irregular mesh
                if (have_divisions_input)
                {
                    // irregular mesh should not have divisions defined
                    AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Divisions cannot be defined for an irregular mesh.");
                    return;
                }
                else
                {
                    // Only negative sizes are rejected here, so an explicit 0 is passed on like
                    // the unwired default.
                    if (have_size_input && size < 0)
                    {
                        AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Size must be a positive number.");
                        return;
                    }
                    lanritor_surface_mesh = new BIMExport.LANRITORModelObjects.LANRITORSurfaceMesh(mesh_name, meshType, meshShape, meshOrder, size);
                }
            }
            else
            {
                // regular/optimal
                if (have_size_input && have_divisions_input)
                {
                    // Example: wiring Div = 4 and Sz = 0.5 together gives this error and no
                    // output.
                    AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Divisions and size cannot be simultaneously defined. Please define either one.");
                    return;
                }
                
                // The boolean given to each spacing constructor is true only for index 1, Regular
                // (allow irregular); index 0 passes false.
                BIMExport.LANRITORModelObjects.LANRITORSurfaceMeshSpacing spacing;
                if (!have_size_input && !have_divisions_input)
                {
                    // neither divisions or size defined: this results in an automatic meshing
                    spacing = new BIMExport.LANRITORModelObjects.LANRITORSurfaceMeshSpacing(regularity == 1);
                }
                else if (have_size_input)
                {
                    // create from size
                    if (size < 0)
                    {
                        AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Size must be a positive number.");
                        return;
                    }
                    spacing = new BIMExport.LANRITORModelObjects.LANRITORSurfaceMeshSpacing(regularity == 1, size);
                }
                else
                {
                    // create from divisions
                    if (divisions <= 0)
                    {
                        // Zero is rejected along with negatives, so Div = 0 stops here while Div =
                        // 4 builds a spacing from 4.
                        AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Divisions must be a positive number larger than 0.");
                        return;
                    }
                    spacing = new BIMExport.LANRITORModelObjects.LANRITORSurfaceMeshSpacing(regularity == 1, divisions);
                }
                lanritor_surface_mesh = new BIMExport.LANRITORModelObjects.LANRITORSurfaceMesh(mesh_name, meshType, meshShape, meshOrder, spacing);
            }

            // Every error path above returns before this point, so output is set only when a mesh
            // was built.
            Goos.SurfaceMeshGoo mesh = new Goos.SurfaceMeshGoo(lanritor_surface_mesh);
            DA.SetData(0, mesh);
        }

        /// <summary>
        /// Selections are stored as enum names rather than list indices because the type, shape and
        /// order lists change content with category and type; regularity is stored as an index
        /// since its list never changes.
        /// </summary>
        public override bool Write(GH_IO.Serialization.GH_IWriter writer)
        {
            var category = getSelectedAnalysisCategory();
            var meshType = getSelectedMeshType();
            var shape = getSelectedShape();
            var order = getSelectedElementOrder();

            writer.SetString(STORED_MESH_ANALYSIS_CATEGORY, category.ToString());
            writer.SetString(STORED_MESH_TYPE, meshType.ToString());
            writer.SetString(STORED_MESH_SHAPE, shape.ToString());
            writer.SetString(STORED_MESH_ELEMENT_ORDER, order.ToString());
            writer.SetInt32(STORED_MESH_REGULARITY, m_regularityList.selectedIndex);

            return base.Write(writer);
        }

        public override bool Read(GH_IO.Serialization.GH_IReader reader)
        {
            try
            {
                string category = "";
                if (reader.ItemExists(STORED_MESH_ANALYSIS_CATEGORY))
                {
                    category = reader.GetString(STORED_MESH_ANALYSIS_CATEGORY);
                }
                else
                {
                    // By default, try and select "Buildings and Structures".
                    // Legacy files don't have this value so default to the historical value.
                    category = BIMExport.LANRITORModelObjects.LANRITORAnalysisCategory.Structural3D.ToString();
                }
                // Any exception from these reads or from parsing below sends control to the catch
                // block.
                string type = reader.GetString(STORED_MESH_TYPE);
                string shape = reader.GetString(STORED_MESH_SHAPE);
                string order = reader.GetString(STORED_MESH_ELEMENT_ORDER);
                int regularity = reader.GetInt32(STORED_MESH_REGULARITY);
                (BIMExport.LANRITORModelObjects.LANRITORAnalysisCategory newCategory, BIMExport.LANRITORModelObjects.SurfaceMeshType newType, BIMExport.LANRITORModelObjects.SurfaceMeshShape newShape, BIMExport.LANRITORModelObjects.SurfaceMeshElementOrder newOrder) = getStoredValuesAsEnumValues(category, type, shape, order);

                updateControls(newCategory, newType, newShape, newOrder, regularity);
            }
            catch
            {
                // Fallback for any failure: Structural3D with its default type, Quadrilateral
                // shape, Linear order and Regular regularity.
                BIMExport.LANRITORModelObjects.SurfaceMeshType meshType = BIMExport.LANRITORModelObjects.LANRITORSurfaceMesh.getDefaultTypeForAnalysisCategory(BIMExport.LANRITORModelObjects.LANRITORAnalysisCategory.Structural3D);
                updateControls(BIMExport.LANRITORModelObjects.LANRITORAnalysisCategory.Structural3D, meshType, DEFAULT_SHAPE, DEFAULT_ELEMENT_ORDER, 0);
            }
            // base.Read runs on both paths, so a failure in the custom values still lets the
            // standard component data load.
            return base.Read(reader);
        }

        /// <summary>
        /// Parses each stored string with Enum.TryParse and throws InvalidCastException at the
        /// first that fails, which Read catches. TryParse also accepts numeric strings, so a parsed
        /// value may still be absent from a dropdown; updateControls handles that by choosing the
        /// first item.
        /// </summary>
        private (BIMExport.LANRITORModelObjects.LANRITORAnalysisCategory, BIMExport.LANRITORModelObjects.SurfaceMeshType, BIMExport.LANRITORModelObjects.SurfaceMeshShape, BIMExport.LANRITORModelObjects.SurfaceMeshElementOrder) getStoredValuesAsEnumValues(string category, string type, string shape, string order)
        {
            BIMExport.LANRITORModelObjects.LANRITORAnalysisCategory newCategory;
            if (!Enum.TryParse(category, out newCategory))
            {
                throw new InvalidCastException("Analysis category " + category + " was not found.");
            }

            BIMExport.LANRITORModelObjects.SurfaceMeshType newType;
            if (!Enum.TryParse(type, out newType))
            {
                throw new InvalidCastException("Surface mesh type " + type + " was not found.");
            }

            BIMExport.LANRITORModelObjects.SurfaceMeshShape newShape;
            if (!Enum.TryParse(shape, out newShape))
            {
                throw new InvalidCastException("Surface mesh shape " + shape + " was not found.");
            }

            BIMExport.LANRITORModelObjects.SurfaceMeshElementOrder newOrder;
            if (!Enum.TryParse(order, out newOrder))
            {
                throw new InvalidCastException("Surface mesh element order " + order + " was not found.");
            }

            return (newCategory, newType, newShape, newOrder);
        }

        private void updateControls(BIMExport.LANRITORModelObjects.LANRITORAnalysisCategory category, BIMExport.LANRITORModelObjects.SurfaceMeshType type, BIMExport.LANRITORModelObjects.SurfaceMeshShape shape, BIMExport.LANRITORModelObjects.SurfaceMeshElementOrder elementOrder, int regularity)
        {
            // Category is applied first, then type, then shape and order, matching the handler
            // chain: trySelectMeshType searches the type tag that categorySelectionChanged fills,
            // and typeSelectionChanged fills the shape and order tags.
            int categoryIndex = ((List<BIMExport.LANRITORModelObjects.LANRITORAnalysisCategory>)m_categoryList.tag).IndexOf(category);
            if (categoryIndex >= 0)
            {
                m_categoryList.selectedIndex = categoryIndex;
            }
            else
            {
                // The category was not found, select the first category.
                m_categoryList.selectedIndex = 0;
            }

            trySelectMeshType(type);

            // The shape and order tags are arrays from getAllowedShapesFor and
            // getAllowedElementOrdersFor, so a stored shape that the current type does not allow
            // gives -1 and falls back to index 0.
            int shapeIndex = Array.IndexOf((BIMExport.LANRITORModelObjects.SurfaceMeshShape[])m_shapeList.tag, shape);
            if (shapeIndex >= 0)
            {
                m_shapeList.selectedIndex = shapeIndex;
            }
            else
            {
                // The shape was not found, select the first shape
                m_shapeList.selectedIndex = 0;
            }

            int orderIndex = Array.IndexOf((BIMExport.LANRITORModelObjects.SurfaceMeshElementOrder[])m_orderList.tag, elementOrder);
            if (orderIndex >= 0)
            {
                m_orderList.selectedIndex = orderIndex;
            }
            else
            {
                // The order was not found, select the first order.
                m_orderList.selectedIndex = 0;
            }

            // The regularity list always holds the three m_regularityOptions entries, so only 0 to
            // 2 are accepted; a stored 5, for example, becomes 0.
            if (regularity >= 0 && regularity < m_regularityList.items.Count)
            {
                m_regularityList.selectedIndex = regularity;
            }
            else
            {
                // regularity was not found, select regular mesh
                m_regularityList.selectedIndex = 0;
            }

            // updateControls happens after Read, so solution wasnt triggered during Read. Need to do it manually
            this.forceRender();
            this.forceSolution();
        }

        public override void CreateAttributes()
        {
            // The control fields exist only after this runs, and SolveInstance, Write and Read all
            // dereference them.
            m_attributes = new CustomControls.CustomControlsAttributes(this);

            attributes.layoutControl.addRow(1);
            CustomControls.CustomLabelControl lblMeshType = new CustomControls.CustomLabelControl("lblMeshType", 20, 20, "Mesh type");
            lblMeshType.fillParent = true;
            lblMeshType.title = true;
            lblMeshType.font = GH_FontServer.StandardBold;
            lblMeshType.tooltip = new CustomControls.CustomControlToolip("Type menu",
                "Settings for the surface mesh type.");
            // Rows 0 to 5 hold the label and then the category, type, shape, order and regularity
            // lists, in that order.
            attributes.layoutControl.addControl(0, 0, lblMeshType, CustomControls.TableLayoutJustify.Center);

            attributes.layoutControl.addRow(1);
            m_categoryList = new CustomControls.CustomDropdownListControl("cboCategory");
            m_categoryList.fillParent = true;

            // Items and tag are filled in the same loop, so item i shows the description of
            // availableCategories[i].
            List<BIMExport.LANRITORModelObjects.LANRITORAnalysisCategory> availableCategories = new List<BIMExport.LANRITORModelObjects.LANRITORAnalysisCategory>();
            foreach (BIMExport.LANRITORModelObjects.LANRITORAnalysisCategory category in Enum.GetValues(typeof(BIMExport.LANRITORModelObjects.LANRITORAnalysisCategory)))
            {
                m_categoryList.addItem(BIMExport.GlobalHelpers.getDescription(category));
                availableCategories.Add(category);
            }
            m_categoryList.tag = availableCategories;
            m_categoryList.tooltip = new CustomControls.CustomControlToolip("Analysis category droplist",
                "Select an analysis category. Must match with the category on the LUSAS model component.");
            // Attached before the default category is selected at the end; the type, shape and
            // order lists receive items and tags only through this handler chain.
            m_categoryList.SelectedIndexChanged += categorySelectionChanged;
            attributes.layoutControl.addControl(1, 0, m_categoryList, CustomControls.TableLayoutJustify.Center);

            attributes.layoutControl.addRow(1);
            // Left empty here; categorySelectionChanged adds its items and sets its tag.
            m_typeList = new CustomControls.CustomDropdownListControl("cboType");
            m_typeList.fillParent = true;
            m_typeList.tooltip = new CustomControls.CustomControlToolip("Type droplist",
                "Select a surface mesh type.");
            m_typeList.SelectedIndexChanged += typeSelectionChanged;
            attributes.layoutControl.addControl(2, 0, m_typeList, CustomControls.TableLayoutJustify.Center);

            attributes.layoutControl.addRow(1);
            // Filled by typeSelectionChanged with the shapes that the selected type allows.
            m_shapeList = new CustomControls.CustomDropdownListControl("cboShape");
            m_shapeList.fillParent = true;
            m_shapeList.tooltip = new CustomControls.CustomControlToolip("Shape droplist",
                "Select a surface mesh shape.");
            m_shapeList.SelectedIndexChanged += shapeSelectionChanged;
            attributes.layoutControl.addControl(3, 0, m_shapeList, CustomControls.TableLayoutJustify.Center);

            attributes.layoutControl.addRow(1);
            // Filled by typeSelectionChanged with the element orders that the selected type
            // allows.
            m_orderList = new CustomControls.CustomDropdownListControl("cboOrder");
            m_orderList.fillParent = true;
            m_orderList.tooltip = new CustomControls.CustomControlToolip("Order droplist",
                "Select the surface mesh element order.");
            m_orderList.SelectedIndexChanged += orderSelectionChanged;
            attributes.layoutControl.addControl(4, 0, m_orderList, CustomControls.TableLayoutJustify.Center);

            attributes.layoutControl.addRow(1);
            m_regularityList = new CustomControls.CustomDropdownListControl("cboRegularity");
            m_regularityList.fillParent = true;
            m_regularityList.tooltip = new CustomControls.CustomControlToolip("Regularity droplist",
               "Select the surface mesh regularity.");
            foreach (string regularity in m_regularityOptions)
            {
                m_regularityList.addItem(regularity);
            }
            // Set before the handler is attached, so this initial choice of Regular cannot reach
            // regularitySelectionChanged and force a solution.
            m_regularityList.selectedIndex = 0;
            m_regularityList.SelectedIndexChanged += regularitySelectionChanged;
            attributes.layoutControl.addControl(5, 0, m_regularityList, CustomControls.TableLayoutJustify.Center);

            // Select the default analysis category and mesh type.
            m_categoryList.selectItem(BIMExport.GlobalHelpers.getDescription(DEFAULT_ANALYSIS_CATEGORY));
        }

        public override void AddedToDocument(GH_Document document)
        {
            if (Instances.ActiveCanvas != null)
            {
                // this solves an issue where the gh canvas.Graphics object would sometimes would be null
                // automatic resizing of the table layout would then fail
                CustomControls.CustomControlGraphics.initScaleFactor(Instances.ActiveCanvas);
            }

            base.AddedToDocument(document);
        }

        public override void RemovedFromDocument(GH_Document document)
        {
            // Disposes the layout control that CreateAttributes built, reached through the
            // attributes property.
            attributes.layoutControl.Dispose();

            base.RemovedFromDocument(document);
        }

//- Private .........................................................................

        private const int DEFAULT_DIVISIONS = 4;
        /// <summary>
        /// Used for the initial category selection in CreateAttributes; DEFAULT_SHAPE and
        /// DEFAULT_ELEMENT_ORDER are used only by the fallback in Read.
        /// </summary>
        private const BIMExport.LANRITORModelObjects.LANRITORAnalysisCategory DEFAULT_ANALYSIS_CATEGORY = BIMExport.LANRITORModelObjects.LANRITORAnalysisCategory.Structural3D;
        private const BIMExport.LANRITORModelObjects.SurfaceMeshElementOrder DEFAULT_ELEMENT_ORDER = BIMExport.LANRITORModelObjects.SurfaceMeshElementOrder.Linear;
        private const BIMExport.LANRITORModelObjects.SurfaceMeshShape DEFAULT_SHAPE = BIMExport.LANRITORModelObjects.SurfaceMeshShape.Quadrilateral;
        private const int DEFAULT_REGULARITY = 0;

        // File saving and retrieval
        private const string STORED_MESH_TYPE = "Stored_MeshType";
        /// <summary>
        /// Saved documents contain these key strings, so renaming any of them makes Read miss the
        /// stored value in existing files.
        /// </summary>
        private const string STORED_MESH_SHAPE = "Stored_MeshShape";
        private const string STORED_MESH_ELEMENT_ORDER = "Stored_MeshElementOrder";
        private const string STORED_MESH_REGULARITY = "Stored_Regularity";
        private const string STORED_MESH_ANALYSIS_CATEGORY = "Stored_AnalysisCategory";

        /// <summary>
        /// Each list's tag holds the enum values behind its items, in the same order; the
        /// regularity list has no tag, and its index is used directly.
        /// </summary>
        private CustomControls.CustomDropdownListControl m_categoryList;
        private CustomControls.CustomDropdownListControl m_typeList;
        private CustomControls.CustomDropdownListControl m_shapeList;
        private CustomControls.CustomDropdownListControl m_orderList;
        private CustomControls.CustomDropdownListControl m_regularityList;

        /// <summary>
        /// The position of each entry is the regularity value that SolveInstance tests and that
        /// files store, so the order must not change.
        /// </summary>
        private readonly string[] m_regularityOptions = { "Regular", "Regular (allow irregular)", "Irregular" };

        private void categorySelectionChanged(object sender, CustomControls.DropdownListSelectedIndexEventArgs e)
        {
            var category = getSelectedAnalysisCategory();

            List<BIMExport.LANRITORModelObjects.SurfaceMeshType> availableMeshTypes = new List<BIMExport.LANRITORModelObjects.SurfaceMeshType>();
            m_typeList.clearItems();
            foreach (BIMExport.LANRITORModelObjects.SurfaceMeshType meshType in Enum.GetValues(typeof(BIMExport.LANRITORModelObjects.SurfaceMeshType)))
            {
                // HasFlag keeps a type when its AnalysisCategory flags include the selected
                // category, so one type can appear under several categories.
                if (meshType.getData().AnalysisCategory.HasFlag(category))
                {
                    m_typeList.addItem(meshType.getData().LongName);
                    availableMeshTypes.Add(meshType);
                }
            }
            m_typeList.tag = availableMeshTypes;

            // If the category's default type is not in the filtered list, trySelectMeshType falls
            // back to the first entry.
            var defaultMeshType = BIMExport.LANRITORModelObjects.LANRITORSurfaceMesh.getDefaultTypeForAnalysisCategory(category);
            trySelectMeshType(defaultMeshType);
        }

        private void regularitySelectionChanged(object sender, CustomControls.DropdownListSelectedIndexEventArgs e)
        {
            this.forceSolution();
        }

        private void shapeSelectionChanged(object sender, CustomControls.DropdownListSelectedIndexEventArgs e)
        {
            this.forceSolution();
        }

        private void orderSelectionChanged(object sender, CustomControls.DropdownListSelectedIndexEventArgs e)
        {
            this.forceSolution();
        }

        /// <summary>
        /// Refills the shape and order lists with what the selected type allows and selects the
        /// first of each, so an earlier shape or order never carries over to a new type.
        /// </summary>
        private void typeSelectionChanged(object sender, CustomControls.DropdownListSelectedIndexEventArgs e)
        {
            BIMExport.LANRITORModelObjects.SurfaceMeshType meshType = getSelectedMeshType();

            m_shapeList.clearItems();
            BIMExport.LANRITORModelObjects.SurfaceMeshShape[] allowedShapes = BIMExport.LANRITORModelObjects.LANRITORSurfaceMesh.getAllowedShapesFor(meshType);
            foreach (var shape in allowedShapes)
            {
                // Shapes and orders are shown by enum name, whereas types are shown by their
                // LongName.
                m_shapeList.addItem(shape.ToString());
            }
            m_shapeList.tag = allowedShapes;

            // select first shape without triggering a solution
            m_shapeList.SelectedIndexChanged -= shapeSelectionChanged;
            m_shapeList.selectedIndex = 0;
            m_shapeList.SelectedIndexChanged += shapeSelectionChanged;

            m_orderList.clearItems();
            var allowedOrders = BIMExport.LANRITORModelObjects.LANRITORSurfaceMesh.getAllowedElementOrdersFor(meshType);
            foreach (var order in allowedOrders)
            {
                m_orderList.addItem(order.ToString());
            }
            m_orderList.tag = allowedOrders;
            // The order handler stays attached, so this selection can trigger a solution, by which
            // point the shape handler is attached again and its tag is current.
            m_orderList.selectedIndex = 0;
        }

        private BIMExport.LANRITORModelObjects.LANRITORAnalysisCategory getSelectedAnalysisCategory()
        {
            // Relies on the tag being aligned with the items; a selectedIndex outside the list
            // throws ArgumentOutOfRangeException.
            List<BIMExport.LANRITORModelObjects.LANRITORAnalysisCategory> availableCategories = (List<BIMExport.LANRITORModelObjects.LANRITORAnalysisCategory>)m_categoryList.tag;
            return availableCategories[m_categoryList.selectedIndex];
        }

        private BIMExport.LANRITORModelObjects.SurfaceMeshType getSelectedMeshType()
        {
            List<BIMExport.LANRITORModelObjects.SurfaceMeshType> availableMeshTypes = (List<BIMExport.LANRITORModelObjects.SurfaceMeshType>)m_typeList.tag;
            return availableMeshTypes[m_typeList.selectedIndex];
        }

        private BIMExport.LANRITORModelObjects.SurfaceMeshElementOrder getSelectedElementOrder()
        {
            // An index outside the array throws IndexOutOfRangeException, so the order list must
            // already be filled.
            BIMExport.LANRITORModelObjects.SurfaceMeshElementOrder[] elOrderValues = (BIMExport.LANRITORModelObjects.SurfaceMeshElementOrder[])m_orderList.tag;
            return elOrderValues[m_orderList.selectedIndex];
        }

        private BIMExport.LANRITORModelObjects.SurfaceMeshShape getSelectedShape()
        {
            BIMExport.LANRITORModelObjects.SurfaceMeshShape[] shapes = (BIMExport.LANRITORModelObjects.SurfaceMeshShape[])m_shapeList.tag;
            return shapes[m_shapeList.selectedIndex];
        }

        private void trySelectMeshType(BIMExport.LANRITORModelObjects.SurfaceMeshType meshType)
        {
            // IndexOf returns -1 when the type is not offered for the current category.
            int meshIndex = ((List<BIMExport.LANRITORModelObjects.SurfaceMeshType>)m_typeList.tag).IndexOf(meshType);
            if (meshIndex >= 0)
            {
                m_typeList.selectedIndex = meshIndex;
            }
            else
            {
                // The meshing type was not found, use the default type
                m_typeList.selectedIndex = 0;
            }
        }
    }
}
