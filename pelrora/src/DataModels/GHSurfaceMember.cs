/*
 * Bundles the parts of one surface member: its surface, surface mesh, material and surface section
 * goo lists, custom attribute goo and group names. It stores the given references without copying
 * and returns them through its getters, so changes are shared with the caller. addToGroup is the
 * only method that changes its state.
 */
using Grasshopper.Kernel.Types;
using System.Collections.Generic;
using BIMExport.LANRITORGeometry;
using BIMExport.LANRITORModelObjects;
using pelrora.Goos;

namespace pelrora.DataModels
{
    public class GHSurfaceMember
    {
        private LANRITORSurface m_surface;
        private LANRITORSurfaceMesh m_surfaceMesh;
        private List<MaterialGoo> m_materials;
        private List<SurfaceSectionGoo> m_sections;
        List<IGH_Goo> m_customAttributes;
        private HashSet<string> m_groupNames;

        public GHSurfaceMember(LANRITORSurface surface,
            List<MaterialGoo> materials, List<SurfaceSectionGoo> sections, LANRITORSurfaceMesh surfaceMesh,
            List<IGH_Goo> customAttributes, HashSet<string> groups)
        {
            m_surface = surface;
            m_materials = materials;
            m_sections = sections;
            m_surfaceMesh = surfaceMesh;
            m_customAttributes = customAttributes;
            m_groupNames = groups;
        }
        
        public LANRITORSurface surface => m_surface;
        public List<MaterialGoo> materials => m_materials;
        public List<SurfaceSectionGoo> sections => m_sections;
        public LANRITORSurfaceMesh surfaceMesh => m_surfaceMesh;
        public List<IGH_Goo> customAttributes => m_customAttributes;
        public HashSet<string> groupNames => m_groupNames;

        public override string ToString()
        {
            return "Surface member";
        }

        public void addToGroup(string groupName)
        {
            // The group set may be null from the constructor and is then created on first use. A
            // name already present is not added twice.
            if (m_groupNames == null)
                m_groupNames = new HashSet<string>();
            m_groupNames.Add(groupName);
        }
    }
}
