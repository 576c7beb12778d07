/*
 * Turns Rhino breps into surface member goos that share the same materials, sections, mesh, custom
 * attributes and groups, and passes the surviving breps through. SolveInstance drops null or
 * invalid breps and checks the remaining inputs. It requires each material and each section to
 * target a distinct analysis, then splits every brep into surfaces and wraps each surface. The
 * m_last fields cache the inputs of the last successful solve. checkForUpdates compares the
 * current inputs against that cache, and only a difference refreshes m_lastModified, so goos are
 * stamped with the time of the last real input change rather than the time of the latest solve.
 */
using BIMExport.LANRITORModelObjects;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using pelrora.Common;
using pelrora.Converter;
using pelrora.Parameters;
using Rhino;
using Rhino.Geometry;
using System;
using System.Collections.Generic;
using System.Linq;

namespace pelrora.Components
{
    public class SurfaceMemberComponent : GH_Component
    {
        private LANRITORSurfaceMesh m_lastMesh;
        /// <summary>
        /// CRCs of the breps from the last successful solve. They are compared as a set, so brep
        /// order does not matter.
        /// </summary>
        private HashSet<uint> m_lastBrepCRCs = new HashSet<uint>();
        private List<Goos.MaterialGoo> m_lastMaterials = new List<Goos.MaterialGoo>();
        private List<Goos.SurfaceSectionGoo> m_lastSections = new List<Goos.SurfaceSectionGoo>();
        private List<IGH_Goo> m_lastCustomAttributes = new List<IGH_Goo>();
        private HashSet<string> m_lastGroups = new HashSet<string>();
        /// <summary>
        /// Stays at -1 until a change is detected. Because the caches start empty, a first solve
        /// with, say, 2 breps sees 0 cached CRCs versus 2 breps and gets a timestamp.
        /// </summary>
        private long m_lastModified = -1;
        public static readonly string COMPONENT_LONG_NAME = "Surface member";

        // Constructor
        public SurfaceMemberComponent()
          : base(COMPONENT_LONG_NAME, "SurfMember", "Create a LORVILOR surface member with all of its attributes.", "LORVILOR", "1.Members")
        {
        }

        public override GH_Exposure Exposure => GH_Exposure.primary;

        protected override System.Drawing.Bitmap Icon => Properties.Resources.surface_member;

        public override Guid ComponentGuid => new Guid("3e477c54-46e2-4034-9ff3-0e998d6e9410");

        // Inputs
        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            // Add brep input parameter
            pManager.AddBrepParameter("Brep", "Brp", "Brep object for the surface geometry.", GH_ParamAccess.list);

            // Add material input parameter, make it a list
            var desc = ComponentTooltips.buildInputParameterTooltipDescription(
              "Member material, which can be assigned multiple times for separate analyses.",
              false,
              IsotropicMaterialComponent.COMPONENT_LONG_NAME, LibraryMaterialComponent.COMPONENT_LONG_NAME,
              AssignMaterialComponent.COMPONENT_LONG_NAME);
            // Several materials are allowed, but SolveInstance rejects two that target the same
            // analysis. Sections follow the same rule.
            pManager.AddParameter(new MaterialParameter(), "Material", "Mat", desc, GH_ParamAccess.list);

            // Add section input parameter, make it a list
            desc = ComponentTooltips.buildInputParameterTooltipDescription(
              "Member section, which can be assigned multiple times for separate analyses.",
              false,
              SurfaceSectionComponent.COMPONENT_LONG_NAME);
            pManager.AddParameter(new SurfaceSectionParameter(), "Section", "Sec", desc, GH_ParamAccess.list);

            // Add surface mesh input parameter
            desc = ComponentTooltips.buildInputParameterTooltipDescription(
              "Surface mesh for the member.",
              false,
              SurfaceMeshComponent.COMPONENT_LONG_NAME);
            pManager.AddParameter(new SurfaceMeshParameter(), "Mesh", "Msh", desc, GH_ParamAccess.item);

            // Add custom attributes input parameter
            desc = ComponentTooltips.buildInputParameterTooltipDescription(
              "Custom attributes assigned to the member.",
              false,
              ReferAttributeComponent.COMPONENT_LONG_NAME, CustomAttributeComponent.COMPONENT_LONG_NAME);
            pManager.AddParameter(new CustomAttributeParameter(), "Custom attributes", "Attrs", desc, GH_ParamAccess.list);

            // Add group input parameter
            pManager.AddTextParameter("Groups", "Grps", "Define group names to add this member to.", GH_ParamAccess.list);

            // Specify optional inputs for sections, material, mesh, custom attributes and groups
            pManager[1].Optional = true;
            pManager[2].Optional = true;
            pManager[3].Optional = true;
            pManager[4].Optional = true;
            // Only the brep input (index 0) is mandatory; indices 1 to 5 may be left unconnected.
            pManager[5].Optional = true;
        }

        // Outputs
        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            // Each brep can convert into several surfaces, so this list may hold more goos than
            // there are breps.
            pManager.AddParameter(new SurfaceMemberParameter(), "Surface member", "Mem", "Surface member for a LORVILOR model.", GH_ParamAccess.list);
            // Outputs the filtered breps, so null or invalid breps removed in SolveInstance do not
            // appear here.
            pManager.AddBrepParameter("Brep", "Brp", "Outputs the input member breps for convenience.", GH_ParamAccess.list);
        }

        /// <summary>
        /// Validates in two passes, each of which can stop the solve. It then refreshes the change
        /// timestamp, converts every brep and finally updates the cache.
        /// </summary>
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            // Input variables
            List<Brep> breps = new List<Brep>();
            List<Goos.MaterialGoo> materials = new List<Goos.MaterialGoo>();
            List<Goos.SurfaceSectionGoo> sections = new List<Goos.SurfaceSectionGoo>();
            LANRITORSurfaceMesh surfaceMesh = null;
            List<IGH_Goo> customAttributes = new List<IGH_Goo>();
            List<string> groups = new List<string>();

            // Access the inputs
            bool anyInvalidInputs = false;
            if (!DA.GetDataList(0, breps))
            {
                return;
            }

            // Check materials.
            if (DA.GetDataList(1, materials) && materials.Count == 0)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Invalid material specified.");
                anyInvalidInputs = true;
            }

            // Check sections.
            if (DA.GetDataList(2, sections) && sections.Count == 0)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Invalid section specified.");
                anyInvalidInputs = true;
            }

            // Check surface mesh.
            if (DA.GetData(3, ref surfaceMesh) && surfaceMesh == null)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Invalid surface mesh specified.");
                anyInvalidInputs = true;
            }

            //Check custom attributes.
            DA.GetDataList(4, customAttributes);

            //Check groups.
            DA.GetDataList(5, groups);

            //Ensure there are no invalid inputs.
            breps = breps.Where(b => b != null && b.isValid(out var invalidReasons)).ToList();

            // Check for mandatory input.
            if (breps.Count == 0)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "At least one brep or surface must be specified.");
                anyInvalidInputs = true;
            }
            if (materials.Any(m => m == null))
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "At least one of the materials specified are invalid.");
                anyInvalidInputs = true;
            }
            if (sections.Any(s => s == null))
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "At least one of the sections specified are invalid.");
                anyInvalidInputs = true;
            }
            // Catches both null and empty group names.
            if (groups.Any(s => String.IsNullOrEmpty(s)))
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Group names cannot be empty.");
                anyInvalidInputs = true;
            }

            if (anyInvalidInputs)
            {
                return;
            }

            //Ensure materials and sections for the same analysis are not repeated.
            var materialAnalyses = materials.Select(m => m.analysis).ToHashSet().Count;
            var sectionAnalyses = sections.Select(s => s.analysis).ToHashSet().Count;
            if (materialAnalyses != materials.Count)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Different materials must be assigned to different analyses.");
                anyInvalidInputs = true;
            }
            if (sectionAnalyses != sections.Count)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Different sections must be assigned to different analyses.");
                anyInvalidInputs = true;
            }
            if (anyInvalidInputs)
            {
                return;
            }

            //Remove duplicates from the tags.
            var uniqueGroups = groups.ToHashSet();

            //Indicate whether inputs have changed from last time we executed.
            if (checkForUpdates(breps, materials, sections, surfaceMesh, customAttributes, uniqueGroups))
            {
                // Ticks are in 100-nanosecond units; the value only needs to grow between changes.
                m_lastModified = DateTime.Now.Ticks;
            }

            // Execute business logic.
            List<Goos.SurfaceMemberGoo> goos = new List<Goos.SurfaceMemberGoo>();
            bool anyErrors = false;
            foreach (var brep in breps)
            {
                // Each brep converts independently, and its messages list may be null.
                var suList = GeometryConversions.rhinoBrepToLANRITORSurfaces(brep, out var conversionMessages);

                //Create messages to return to the user.
                if (conversionMessages != null)
                {
                    conversionMessages.ForEach(m => AddRuntimeMessage(m.Item1, m.Item2));
                    // Warnings also set the flag, but the flag is used only to add the subdivision
                    // hint below.
                    if (conversionMessages.Any(m => m.Item1 == GH_RuntimeMessageLevel.Warning || m.Item1 == GH_RuntimeMessageLevel.Error))
                    {
                        anyErrors = true;
                    }
                }

                // Create the goos and append to the output.
                foreach (var su in suList)
                {
                    // Every surface receives the same list and set instances of materials,
                    // sections, custom attributes and groups.
                    var surface = new DataModels.GHSurfaceMember(su.Item1, materials, sections, surfaceMesh, customAttributes, uniqueGroups);
                    // Pairs each goo with the second item of its conversion result and with the
                    // shared timestamp.
                    goos.Add(new Goos.SurfaceMemberGoo(surface, su.Item2, this.InstanceGuid, m_lastModified));
                }
            }

            //Create a custom warning if conversion issues were found.
            if (anyErrors)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "Try to subdivide the surfaces to fix the conversion issues.");
            }

            // Finally assign the surface member goos to the output parameter and some pass-through members.
            DA.SetDataList(0, goos);
            DA.SetDataList(1, breps);

            //Update CRCs.
            m_lastBrepCRCs = Utils.getGeometryCRCs<Brep>(breps);
            m_lastMaterials = materials;
            m_lastSections = sections;
            m_lastMesh = surfaceMesh;
            m_lastCustomAttributes = customAttributes;
            m_lastGroups = uniqueGroups;
        }

        /// <summary>
        /// Checks whether component inputs have changed from last time by comparing CRCs where applicable.
        /// </summary>
        private bool checkForUpdates(List<Brep> breps, List<Goos.MaterialGoo> materials, List<Goos.SurfaceSectionGoo> sections,
          LANRITORSurfaceMesh mesh, List<IGH_Goo> customAttributes, HashSet<string> uniqueGroups)
        {
            // Cheap count and equality checks run first, and the expensive CRC computation runs
            // last.
            if (m_lastBrepCRCs.Count != breps.Count)
            {
                return true;
            }
            // Set equality, so reordering or repeating group names does not count as a change.
            if (!m_lastGroups.SetEquals(uniqueGroups))
            {
                return true;
            }
            if (m_lastMaterials.Count != materials.Count)
            {
                return true;
            }
            else
            {
                // With equal counts, each cached material must still appear in the new list under
                // default equality; order is ignored.
                foreach (var mat in m_lastMaterials)
                {
                    if (!materials.Contains(mat))
                    {
                        return true;
                    }
                }
            }
            if (m_lastSections.Count != sections.Count)
            {
                return true;
            }
            else
            {
                foreach (var s in m_lastSections)
                {
                    if (!sections.Contains(s))
                    {
                        return true;
                    }
                }
            }
            // The default comparer treats two null meshes as equal, so leaving the mesh
            // unconnected twice is not a change.
            if (!EqualityComparer<LANRITORSurfaceMesh>.Default.Equals(m_lastMesh, mesh))
            {
                return true;
            }
            if (m_lastCustomAttributes.Count != customAttributes.Count)
            {
                return true;
            }
            else
            {
                foreach (var a in m_lastCustomAttributes)
                {
                    if (!customAttributes.Contains(a))
                    {
                        return true;
                    }
                }
            }

            //Geometry CRCs - note we must do this last to avoid expensive computation where possible.
            var brepCRCs = Utils.getGeometryCRCs<Brep>(breps);
            // A reordered but otherwise identical set of breps yields the same CRC set and is not
            // a change.
            if (!brepCRCs.SetEquals(m_lastBrepCRCs))
            {
                return true;
            }

            // No difference was found, so the caller keeps the previous m_lastModified.
            return false;
        }
    }
}
