/*
 * Extends a line-feature mapping with where a rigid link sits on the line (start point, end point
 * or neither) and the point involved. deepCopy rebuilds the object through the constructor that
 * matches its mapping type, so a copy keeps line-member or surface-edge form. Equality adds
 * location and point coincidence to the base comparison of type and ids.
 */
using BIMExport.LANRITORGeometry;
using System;

namespace BIMExport.LANRITORModelObjects
{
    public class LANRITORRigidLinkMapping : LANRITORMappingToLineFeature, Copyable
    {
        public enum LocationOnLine
        {
            None = 0,
            StartPoint = 1,
            EndPoint = 2,
        };

        private LocationOnLine m_locationOnLine;
        private LANRITORPoint m_point;

        public LANRITORRigidLinkMapping(int mappedMemberId, LocationOnLine locationOnLine, LANRITORPoint point) :
            base(mappedMemberId)
        {
            m_locationOnLine = locationOnLine;
            m_point = point;
        }

        public LANRITORRigidLinkMapping(int mappedMemberId, int surfaceEdgeId, LocationOnLine locationOnLine, LANRITORPoint point) :
            base(mappedMemberId, surfaceEdgeId)
        {
            m_locationOnLine = locationOnLine;
            m_point = point;
        }

        public LocationOnLine locationOnLine { get { return m_locationOnLine; } }

        public LANRITORPoint point { get { return m_point; } }

        public object deepCopy()
        {
            // Branches on the mapping type because only the surface-edge constructor takes an edge
            // id, and reading mappedSurfaceEdgeId on a line-member mapping would throw.
            if (this.mapType == LANRITORMappingToLineFeature.MappingType.ToLineMember)
            {
                // The point goes through its own deepCopy instead of being handed over as the same
                // reference.
                return new LANRITORRigidLinkMapping(
                    this.mappedMemberId, m_locationOnLine, (LANRITORPoint)m_point.deepCopy());
            }
            else if (this.mapType == LANRITORMappingToLineFeature.MappingType.ToSurfaceEdge)
            {
                return new LANRITORRigidLinkMapping(this.mappedMemberId, this.mappedSurfaceEdgeId,
                    m_locationOnLine, (LANRITORPoint)m_point.deepCopy());
            }
            else
                throw new Exception("Unexpected mapping type.");
        }

        public override bool Equals(object obj)
        {
            LANRITORRigidLinkMapping other = obj as LANRITORRigidLinkMapping;

            if (other == null)
                return false;

            // base.Equals settles mapping type and ids first; the point then only has to coincide
            // with the other point, not be the same object.
            return base.Equals(obj) && this.locationOnLine == other.locationOnLine &&
                this.point.coincidesWith(other.point);
        }

        public override int GetHashCode()
        {
            // Location and point are left out, so objects equal here still share a hash, since the
            // base hash uses exactly the values base.Equals compares.
            return base.GetHashCode();
        }
    }
}
