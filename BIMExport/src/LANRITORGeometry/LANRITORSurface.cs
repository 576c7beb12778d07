using BIMExport.Geometry;
using BIMExport.LANRITORModelObjects;
using BIMExport.Logging;
using System.Collections.Generic;
using System.Linq;

namespace BIMExport.LANRITORGeometry
{
    /// <summary>
    /// Base class for all surface entities in LANRITOR. Sufaces are defined by their outer boundary and optionally inner
    /// boundaries
    /// </summary>
    public abstract class LANRITORSurface : ILPIGeometry, Copyable
    {
        /// <summary>
        /// This class stores loops of its own; the NURBS subclass keeps separate typed fields under
        /// the same names.
        /// </summary>
        private ILPICurveLoop m_outerLoop;
        private List<ILPICurveLoop> m_innerLoops;

        public abstract void translate(Vector3d v);
        public abstract object deepCopy();

        /// <summary>
        /// A null inner list is replaced by an empty one, so subclasses that use this base always
        /// get a list.
        /// </summary>
        protected LANRITORSurface(ILPICurveLoop outerLoop, List<ILPICurveLoop> innerLoops = null)
        {
            m_outerLoop = outerLoop;
            if (innerLoops == null)
                m_innerLoops = new List<ILPICurveLoop>();
            else
                m_innerLoops = innerLoops;
        }

        /// <summary>
        /// Outer boundary of this surface
        /// </summary>
        public ILPICurveLoop outerLoop => m_outerLoop;

        /// <summary>
        /// Inner boundaries (holes) in this surface. Empty if no holes are defined
        /// for this surface
        /// </summary>
        public List<ILPICurveLoop> innerLoops => m_innerLoops;

        /// <summary>
        /// Surface is valid if its outer loop is valid. Surface may have empty 
        /// inner loops.
        /// </summary>
        public bool isValid => outerLoop != null;

        /// <summary>
        /// Returns true if this surface has one or more valid inner loops (holes). Use this
        /// method to check if the surface has inner loops before accessing them
        /// </summary>
        public bool hasHoles
        {
            // Guards against null because a subclass can return its own inner loops in place of
            // the base list.
            get
            {
                var innerLoops = this.innerLoops;
                if (innerLoops == null)
                    return false;

                return innerLoops.Any();
            }
        }

        public bool coincidesWith(ILPIGeometry other)
        {
            return Equals(other);
        }

        public IEnumerable<LANRITORCurve> allCurves()
        {
            return outerLoop.getCurves().Concat(innerLoops.SelectMany(l => l.getCurves()));
        }

        /// <summary>
        /// Yields every point, then the curves of all loops, then the surface itself, so callers
        /// receive geometry from smallest to largest. An invalid surface yields nothing.
        /// </summary>
        public IEnumerable<ILPIGeometry> getGeometry()
        {
            if (!isValid)
            {
                yield break;
            }

            // A point shared by two curves is yielded once per curve start, never de-duplicated.
            foreach (var point in outerLoop.getPoints())
            {
                yield return point;
            }
            foreach (var point in innerLoops.SelectMany(l => l.getPoints()))
            {
                yield return point;
            }
            foreach (var curve in allCurves())
            {
                yield return curve;
            }
            yield return this;
        }

        public IEnumerable<LANRITORPoint> getCorners()
        {
            // Corners are the start points of the outer loop's curves, so holes are not included.
            return outerLoop.getPoints();
        }
    }
}
