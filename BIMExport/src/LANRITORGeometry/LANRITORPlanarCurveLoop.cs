/*
 * Builds a closed, planar loop of curves through the create factory, which rejects input that is
 * not closed or not planar by logging a message and returning null. The loop keeps deep copies of
 * its curves and stores the plane normal found during validation. Equality compares the curves as
 * an unordered set by geometric coincidence, and translation moves the owned curves in place.
 */
using BIMExport.Geometry;
using BIMExport.LANRITORModelObjects;
using BIMExport.Logging;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace BIMExport.LANRITORGeometry
{
    /// <summary>
    /// This class defines a loop of curves in 3D space that all lie on the same plane defined by an XY plane.
    /// </summary>
    public sealed class LANRITORPlanarCurveLoop : ILPICurveLoop, Copyable, IEquatable<LANRITORPlanarCurveLoop>
    {
        /// <summary>
        /// Normal reported by curvesArePlanar when the loop was created. translate leaves it
        /// unchanged because a shift does not rotate the plane, and Equals does not compare it.
        /// </summary>
        private Vector3d m_normal;

        /// <summary>
        /// Closure is checked before planarity, so input that is both open and non-planar logs only
        /// the closure message; callers must handle a null result.
        /// </summary>
        public static LANRITORPlanarCurveLoop create(IEnumerable<LANRITORCurve> curves)
        {
            if (!LANRITORCurve.curvesFormClosedLoop(curves))
            {
                OperationLog.addMessage($"{MethodBase.GetCurrentMethod().DeclaringType.Name}.{MethodBase.GetCurrentMethod().Name}: Failed to create curve loop. Specified curves do not form a closed loop.");
                return null;
            }
            Vector3d normal;
            if (!LANRITORCurve.curvesArePlanar(curves, out normal))
            {
                OperationLog.addMessage($"{MethodBase.GetCurrentMethod().DeclaringType.Name}.{MethodBase.GetCurrentMethod().Name}: Failed to create curve loop. Curves used in the definition do not lie on the same XY plane.");
                return null;
            }
            return new LANRITORPlanarCurveLoop(curves.ToList(), normal);
        }

        private List<LANRITORCurve> m_curves = new List<LANRITORCurve>();
        /// <summary>
        /// Private, so instances come only from create, after its checks, or from deepCopy; each
        /// curve is deep-copied on the way in.
        /// </summary>
        private LANRITORPlanarCurveLoop(List<LANRITORCurve> curves, Vector3d normal)
        {
            this.m_curves = curves.Select(c => GlobalHelpers.getDeepCopy(c)).ToList();
            m_normal = normal;
        }

        /// <summary>
        /// Returns a new read-only list of the owned curve objects themselves, not copies of them.
        /// </summary>
        public IReadOnlyList<LANRITORCurve> curves => getCurves().ToList().AsReadOnly();
        public Vector3d normal => m_normal;

        public IEnumerable<LANRITORCurve> getCurves()
        {
            foreach (var curve in m_curves)
            {
                yield return curve;
            }
        }
        /// <summary>
        /// Order-free comparison: counts must match, and each curve here must coincide with some
        /// curve in the other loop; the normal is ignored.
        /// </summary>
        public bool Equals(LANRITORPlanarCurveLoop other)
        {
            var curves = getCurves().ToList();
            var otherCurves = other.getCurves().ToList();
            if (curves.Count != otherCurves.Count)
                return false;
            foreach (var curve in curves)
            {
                if (!otherCurves.Any(c => c.coincidesWith(curve)))
                    return false;
            }
            return true;
        }
        public override bool Equals(object obj)
        {
            LANRITORPlanarCurveLoop other = obj as LANRITORPlanarCurveLoop;

            if (other == null)
                return false;

            return Equals(other);
        }
        /// <summary>
        /// Adds up curve hashes so that order does not matter, as in Equals.
        /// </summary>
        public override int GetHashCode()
        {
            unchecked
            {
                int hash = 17;
                foreach (var curve in getCurves())
                {
                    hash += curve.GetHashCode() * 31;
                }
                return hash;
            }
        }


        public bool isClosed()
        {
            return LANRITORCurve.curvesFormClosedLoop(m_curves);
        }

        public IEnumerable<LANRITORPoint> getPoints()
        {
            foreach (var curve in getCurves())
            {
                yield return curve.startPoint;
            }
        }

        /// <summary>
        /// Shifts every owned curve in place.
        /// </summary>
        public void translate(Vector3d v)
        {
            foreach (var curve in getCurves())
            {
                curve.translate(v);
            }
        }

        /// <summary>
        /// The new loop shares no curve objects with this one, so either can be translated without
        /// affecting the other.
        /// </summary>
        public object deepCopy()
        {
            return new LANRITORPlanarCurveLoop(curves.Select(c => GlobalHelpers.getDeepCopy(c)).ToList(), m_normal);
        }
    }
}
