/*
 * Holds a section as a list of points. The copy constructor builds a new list with the same
 * points, while the other constructor keeps the caller's list.
 */
using Grasshopper.Kernel.Types;
using System.Collections.Generic;
using Rhino.Geometry;

namespace pelrora.DataModels
{
    public class GHSection
    {
        List<Point3d> m_sectionDefinition = new List<Point3d>();

        public GHSection(List<Point3d> sectionDefinition)
        {
            m_sectionDefinition = sectionDefinition;
        }

        public GHSection(GHSection other)
        {
            m_sectionDefinition = new List<Point3d>(other.m_sectionDefinition);
        }

        public List<Point3d> sectionDefinition => m_sectionDefinition;
    }
}
