/*
 * Defines the parameter types through which the plug-in's components pass model objects, each
 * holding one goo class. A generic base fixes the tab to LORVILOR, item access and hidden
 * exposure, and builds empty goos on request. Each subclass supplies only its goo type, display
 * names, subcategory, a fixed GUID and an icon from the resource file. Grasshopper looks these
 * types up by their GUIDs, so components that register the parameters, and documents that store
 * them, depend on those values.
 */
using System;
using System.Drawing;
using Grasshopper.Kernel;
using pelrora.Goos;
using pelrora.Properties;

namespace pelrora.Parameters
{
    /// <summary>
    /// A parameter that only appears as an input or output of components, holding one kind of goo.
    /// </summary>
    public abstract class HiddenParameter<T> : GH_Param<T> where T : class, Grasshopper.Kernel.Types.IGH_Goo, new()
    {
        /// <summary>
        /// Access starts as item, so the parameter carries one goo per item. The subcategory passed
        /// in only sorts the parameter within the LORVILOR tab.
        /// </summary>
        protected HiddenParameter(string name, string nickname, string description, string subcategory)
            : base(name, nickname, description, "LORVILOR", subcategory, GH_ParamAccess.item)
        {
        }

        /// <summary>
        /// Hidden exposure keeps these parameters off the tab's panels, so users meet them only on
        /// components. Grasshopper still finds them by GUID when it opens a document.
        /// </summary>
        public override GH_Exposure Exposure => GH_Exposure.hidden;

        /// <summary>
        /// Grasshopper calls this when it needs a blank goo, for example before reading stored data
        /// into it or casting a value to T. The new() constraint on T is what lets the base build
        /// one without code for each type.
        /// </summary>
        protected override T InstantiateT()
        {
            // Each call returns a fresh instance, so goos made here are not shared between items.
            return new T();
        }
    }

    public class AnalysisParameter : HiddenParameter<AnalysisGoo>
    {
        public AnalysisParameter() : base("Analysis", "An", "Analysis.", "Model")
        {
        }

        /// <summary>
        /// Grasshopper stores this GUID in saved documents and uses it to recreate the parameter.
        /// Changing it, or giving two classes the same one, makes documents saved earlier lose the
        /// parameter. Each class here has its own.
        /// </summary>
        public override Guid ComponentGuid => new Guid("47fdee5b-c159-47bb-ae35-01aca9cdc2fe");

        /// <summary>
        /// Icons come from the assembly's resource file. A resource renamed there must be renamed
        /// here too, or the project will not build.
        /// </summary>
        protected override Bitmap Icon => Resources.analysis;
    }

    public class AssignLoadPointParameter : HiddenParameter<AssignLoadPointGoo>
    {
        /// <summary>
        /// The Assignments subcategory groups the six load and support assignment types, one each
        /// for points, lines and areas.
        /// </summary>
        public AssignLoadPointParameter() : base("Point load assignment", "APL", "Load assigned to points.", "Assignments")
        {
        }

        public override Guid ComponentGuid => new Guid("7fd1bf8c-536e-4f19-9298-8b674d9c0eff");

        protected override Bitmap Icon => Resources.assign_point_load;
    }

    public class AssignLoadLineParameter : HiddenParameter<AssignLoadLineGoo>
    {
        public AssignLoadLineParameter() : base("Line load assignment", "ALL", "Load assigned to lines.", "Assignments")
        {
        }

        public override Guid ComponentGuid => new Guid("1a899e3e-bf75-4125-a2fa-1fc52f9baa11");

        protected override Bitmap Icon => Resources.assign_line_load;
    }

    public class AssignLoadAreaParameter : HiddenParameter<AssignLoadAreaGoo>
    {
        public AssignLoadAreaParameter() : base("Area load assignment", "AAL", "Load assigned to areas.", "Assignments")
        {
        }

        public override Guid ComponentGuid => new Guid("f2547481-4e50-4e24-82a1-a136c86bcd82");

        protected override Bitmap Icon => Resources.assign_area_load;
    }

    public class AssignSupportPointParameter : HiddenParameter<AssignSupportPointGoo>
    {
        public AssignSupportPointParameter() : base("Point support assignment", "APS", "Support assigned to points.", "Assignments")
        {
        }

        public override Guid ComponentGuid => new Guid("fe5ee138-ce70-496d-9a72-16006c395725");

        protected override Bitmap Icon => Resources.assign_point_support;
    }

    public class AssignSupportLineParameter : HiddenParameter<AssignSupportLineGoo>
    {
        public AssignSupportLineParameter() : base("Line support assignment", "ALS", "Support assigned to lines.", "Assignments")
        {
        }

        public override Guid ComponentGuid => new Guid("784deeeb-4e1a-4c5a-b686-1f50b52511cd");

        protected override Bitmap Icon => Resources.assign_line_support;
    }

    public class AssignSupportAreaParameter : HiddenParameter<AssignSupportAreaGoo>
    {
        public AssignSupportAreaParameter() : base("Area support assignment", "AAS", "Support assigned to areas.", "Assignments")
        {
        }

        public override Guid ComponentGuid => new Guid("cd322bc3-79a7-4f6e-91c7-fb5791a69c03");

        protected override Bitmap Icon => Resources.assign_area_support;
    }

    /// <summary>
    /// Gravity shares the Model subcategory with Analysis rather than sitting under Attributes.
    /// </summary>
    public class GravityParameter : HiddenParameter<GravityGoo>
    {
        public GravityParameter() : base("Gravity", "G", "Gravity load.", "Model")
        {
        }

        public override Guid ComponentGuid => new Guid("0b14db6d-602c-4c07-b67d-467fcfa044d0");

        protected override Bitmap Icon => Resources.load_gravity;
    }

    /// <summary>
    /// From here through the surface section type, the parameters sit under Attributes, the
    /// subcategory with the most of these types (eight).
    /// </summary>
    public class LineMeshParameter : HiddenParameter<LineMeshGoo>
    {
        public LineMeshParameter() : base("Line mesh", "LM", "Line mesh.", "Attributes")
        {
        }

        public override Guid ComponentGuid => new Guid("e390f621-2aa4-4911-9619-9acd5244e68f");

        protected override Bitmap Icon => Resources.line_mesh;
    }

    public class LineMeshReleasesParameter : HiddenParameter<LineMeshReleasesGoo>
    {
        public LineMeshReleasesParameter() : base("Line mesh releases", "LMR", "End releases of a line mesh.", "Attributes")
        {
        }

        public override Guid ComponentGuid => new Guid("1973bee6-7998-4ca7-98c7-ef2057e27983");

        protected override Bitmap Icon => Resources.line_mesh_release;
    }

    public class LoadParameter : HiddenParameter<LoadGoo>
    {
        public LoadParameter() : base("Load", "L", "Load.", "Attributes")
        {
        }

        public override Guid ComponentGuid => new Guid("88821f00-2637-4294-9794-809691479573");

        protected override Bitmap Icon => Resources.load;
    }

    public class MaterialParameter : HiddenParameter<MaterialGoo>
    {
        public MaterialParameter() : base("Material", "Mat", "Material.", "Attributes")
        {
        }

        public override Guid ComponentGuid => new Guid("7f8a395c-fa9e-4ce0-839f-e996477218a2");

        protected override Bitmap Icon => Resources.isotropic_material;
    }

    public class SectionParameter : HiddenParameter<SectionGoo>
    {
        public SectionParameter() : base("Section", "Sec", "Section.", "Attributes")
        {
        }

        public override Guid ComponentGuid => new Guid("de183ee2-272a-43f8-924a-400ac8d70a43");

        protected override Bitmap Icon => Resources.arbitrary_section;
    }

    public class SupportParameter : HiddenParameter<SupportGoo>
    {
        public SupportParameter() : base("Support", "S", "Support.", "Attributes")
        {
        }

        public override Guid ComponentGuid => new Guid("4bb5a502-5c48-4701-9e19-931c490ba294");

        protected override Bitmap Icon => Resources.support;
    }

    public class SurfaceMeshParameter : HiddenParameter<SurfaceMeshGoo>
    {
        public SurfaceMeshParameter() : base("Surface mesh", "SM", "Surface mesh.", "Attributes")
        {
        }

        public override Guid ComponentGuid => new Guid("091e3a6a-7167-45d5-8a51-710884662ea4");

        protected override Bitmap Icon => Resources.surface_mesh;
    }

    public class SurfaceSectionParameter : HiddenParameter<SurfaceSectionGoo>
    {
        public SurfaceSectionParameter() : base("Surface section", "SS", "Surface section.", "Attributes")
        {
        }

        public override Guid ComponentGuid => new Guid("fd7349ba-c2f9-4cd7-8ea3-97aeeb0a35d5");

        protected override Bitmap Icon => Resources.surface_thickness;
    }

    /// <summary>
    /// Tendon profiles alone sit under Members, and their icon is the custom-attribute image.
    /// </summary>
    public class TendonProfileParameter : HiddenParameter<TendonProfileGoo>
    {
        public TendonProfileParameter() : base("Tendon profile", "TP", "Tendon profile.", "Members")
        {
        }

        public override Guid ComponentGuid => new Guid("1c779756-c979-4972-b36c-72345b0c0fb0");

        protected override Bitmap Icon => Resources.custom_attribute;
    }
}
