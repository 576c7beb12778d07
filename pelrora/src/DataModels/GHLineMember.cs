/*
 * Bundles the parts of one line member: its curve, material and section goo lists, a line mesh,
 * custom attribute goo and the names of the groups it belongs to. The constructor stores the given
 * objects and lists without copying, and the getters return those same references. A change made
 * by the caller or through a getter is therefore seen on both sides. The group set is the only
 * state changed here, through addToGroup.
 */
using Grasshopper.Kernel.Types;
using System.Collections.Generic;
using BIMExport.LANRITORGeometry;
using pelrora.Goos;

namespace pelrora.DataModels
{
    public class GHLineMember
    {
        private LANRITORCurve m_curve;
        private List<MaterialGoo> m_materials;
        private List<SectionGoo> m_sections;
        private LineMeshGoo m_mesh;
        private HashSet<string> m_groupNames;
        List<IGH_Goo> m_customAttributes;

        public GHLineMember(LANRITORCurve curve,
            List<MaterialGoo> materials, List<SectionGoo> sections, LineMeshGoo mesh,
            List<IGH_Goo> customAttributes, HashSet<string> groups)
        {
            m_curve = curve;
            m_materials = materials;
            m_sections = sections;
            m_mesh = mesh;
            m_customAttributes = customAttributes;
            m_groupNames = groups;
        }

        public LANRITORCurve curve => m_curve;
        public List<MaterialGoo> materials => m_materials;
        public List<SectionGoo> sections => m_sections;
        public LineMeshGoo mesh => m_mesh;
        public List<IGH_Goo> customAttributes => m_customAttributes;
        public HashSet<string> groupNames => m_groupNames;

        public override string ToString()
        {
            return "Line member";
        }

        public void addToGroup(string groupName)
        {
            // The group set may come in null from the constructor, in which case it is created on
            // first use. A name already present leaves the set unchanged.
            if (m_groupNames == null)
                m_groupNames = new HashSet<string>();
            m_groupNames.Add(groupName);
        }
    }
}
