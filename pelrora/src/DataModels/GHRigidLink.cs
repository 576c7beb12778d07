/*
 * Stores a rigid link as its two end points and prints them. Point3d is a value type, so both the
 * copy constructor and deepCopy give a link whose points are independent of the original.
 */
using Grasshopper.Kernel.Types;
using BIMExport.LANRITORGeometry;
using BIMExport.LANRITORModelObjects;
using Rhino.Geometry;

namespace pelrora.DataModels
{
    public class GHRigidLink : Copyable
    {
        Point3d m_point1;
        Point3d m_point2;

        public GHRigidLink(Point3d point1, Point3d point2)
        {
            m_point1 = point1;
            m_point2 = point2;
        }

        public GHRigidLink(GHRigidLink other)
        {
            m_point1 = other.point1;
            m_point2 = other.point2;
        }

        public Point3d point1 => m_point1;
        public Point3d point2 => m_point2;

        public object deepCopy()
        {
            return new GHRigidLink(this);
        }

        public override string ToString()
        {
            return "Rigid link:" + point1.ToString() + " to " + point2.ToString();
        }
    }
}
