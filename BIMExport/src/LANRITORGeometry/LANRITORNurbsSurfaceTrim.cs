/*
 * Pairs a 3D edge curve with a trim curve and an edge index, and keeps its own copies of both
 * curves. Two trims are equal when both curves coincide and the indices match.
 */
using BIMExport.Geometry;
using BIMExport.LANRITORModelObjects;

namespace BIMExport.LANRITORGeometry
{
    public sealed class LANRITORNurbsSurfaceTrim : Copyable
    {
        private LANRITORCurve m_edgeCurve;
        private LANRITORCurve m_trimCurve;
        private int m_edgeCurveIndex;

        /// <summary>
        /// Both curves are deep-copied, so later changes to the caller's curves do not reach this
        /// trim; deepCopy depends on this copying.
        /// </summary>
        public LANRITORNurbsSurfaceTrim(LANRITORCurve edgeCurve, LANRITORCurve trimCurve, int edgeCurveIndex)
        {
            m_edgeCurve = GlobalHelpers.getDeepCopy(edgeCurve);
            m_trimCurve = GlobalHelpers.getDeepCopy(trimCurve);
            m_edgeCurveIndex = edgeCurveIndex;
        }


        public LANRITORCurve edgeCurve => m_edgeCurve;
        public LANRITORCurve trimCurve => m_trimCurve;
        public int edgeCurveIndex => m_edgeCurveIndex;

        public object deepCopy()
        {
            return new LANRITORNurbsSurfaceTrim(edgeCurve, trimCurve, edgeCurveIndex);
        }

        public override bool Equals(object obj)
        {
            LANRITORNurbsSurfaceTrim other = obj as LANRITORNurbsSurfaceTrim;

            if (other == null)
                return false;

            // Curves are compared with coincidesWith rather than by reference, while the index
            // must match exactly.
            return edgeCurve.coincidesWith(other.edgeCurve) && trimCurve.coincidesWith(other.trimCurve)
                    && edgeCurveIndex == other.edgeCurveIndex;
        }
        public override int GetHashCode()
        {
            unchecked
            {
                int hash = 17;

                hash += edgeCurve.GetHashCode() * 31;
                hash += trimCurve.GetHashCode() * 31;
                hash += edgeCurveIndex * 31;
                return hash;
            }
        }
        /// <summary>
        /// Moves both curves by the same vector, in place.
        /// </summary>
        internal void translate(Vector3d v)
        {
            trimCurve.translate(v);
            edgeCurve.translate(v);
        }
    }
}
