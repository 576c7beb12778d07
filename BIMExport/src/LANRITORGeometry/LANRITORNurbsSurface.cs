/*
 * Represents a trimmed NURBS surface made of two degrees, knot vectors stored as value and
 * multiplicity pairs, a rectangular grid of weighted control points, and trim loops for the outer
 * boundary and any holes. Equality and hashing use the control grid, the loops and the degrees,
 * but not the knots. translate moves the grid and the loops in place. deepCopy builds an
 * independent surface by expanding the knots back into flat value lists and copying every point
 * and loop.
 */
using BIMExport.Geometry;
using BIMExport.LANRITORModelObjects;
using System;
using System.Collections.Generic;
using System.Linq;

namespace BIMExport.LANRITORGeometry
{
    /// <summary>
    /// This class defines a NURBS surface geometry in BIMExport engine. 
    /// </summary>
    public sealed partial class LANRITORNurbsSurface : LANRITORSurface, IEquatable<LANRITORNurbsSurface>
    {
        /// <summary>
        /// Polynomial degree in each parametric direction; both Equals and GetHashCode include
        /// them.
        /// </summary>
        private int m_degreeU;
        private int m_degreeV;
        /// <summary>
        /// Knots are held as distinct values with multiplicities; they take no part in Equals or
        /// GetHashCode, and deepCopy expands them back into repeated values.
        /// </summary>
        private List<LANRITORNurbsKnot> m_knotsU;
        private List<LANRITORNurbsKnot> m_knotsV;
        /// <summary>
        /// These loop fields are separate from the base class's loops: the outerLoop and innerLoops
        /// properties below hide the base members of the same name, so code that holds the surface
        /// as LANRITORSurface reads the base fields instead.
        /// </summary>
        private LANRITORNurbsSurfaceLoop m_outerLoop = null;
        private List<LANRITORNurbsSurfaceLoop> m_innerLoops = null;
        /// <summary>
        /// Two-dimensional grid indexed [ii, jj]; Equals compares it cell by cell by position, so
        /// the same points laid out transposed make a different surface.
        /// </summary>
        private LANRITORNurbsControlPoint[,] m_controlPoints;

        /// <summary>
        /// Convenience constructor for a surface without holes; it passes null as the inner loops
        /// to the full constructor.
        /// </summary>
        public LANRITORNurbsSurface(int degreeU, int degreeV, List<double> knotUValues, List<double> knotVValues, LANRITORNurbsControlPoint[,] controlPoints, LANRITORNurbsSurfaceLoop outerLoop) :
            this(degreeU, degreeV, knotUValues, knotVValues, controlPoints, outerLoop, null)
        { }
        public int degreeU => m_degreeU;
        public int degreeV => m_degreeV;
        public IReadOnlyList<LANRITORNurbsKnot> knotsU => m_knotsU.AsReadOnly();
        public IReadOnlyList<LANRITORNurbsKnot> knotsV => m_knotsV.AsReadOnly();
        public LANRITORNurbsControlPoint[,] controlPoints => m_controlPoints;
        /// <summary>
        /// True as soon as any control point's weight differs from exactly 1.0; the comparison has
        /// no tolerance, so a weight of 1.0000001 makes the surface rational.
        /// </summary>
        public bool isRational => controlPoints.Cast<LANRITORNurbsControlPoint>().Any(cp => cp.weight != 1.0);


        public LANRITORNurbsSurfaceLoop outerLoop => m_outerLoop;
        public List<LANRITORNurbsSurfaceLoop> innerLoops => m_innerLoops;

        public override bool Equals(object obj)
        {
            LANRITORNurbsSurface other = obj as LANRITORNurbsSurface;

            if (other == null)
                return false;

            return Equals(other);
        }

        /// <summary>
        /// Control points must match cell by cell in the same grid position, inner loops must match
        /// as a set in any order, and the outer loop and both degrees must match.
        /// </summary>
        public bool Equals(LANRITORNurbsSurface other)
        {
            // Check dimensions
            if (controlPoints.GetLength(0) != other.controlPoints.GetLength(0) || controlPoints.GetLength(1) != other.controlPoints.GetLength(1))
                return false;

            for (int ii = 0; ii < controlPoints.GetLength(0); ii++)
                for (int jj = 0; jj < controlPoints.GetLength(1); jj++)
                    if (!controlPoints[ii, jj].Equals(other.controlPoints[ii, jj]))
                        return false;

            // Check inner and outer loops
            if (innerLoops.Count != other.innerLoops.Count)
                return false;
            // Contains uses LANRITORNurbsSurfaceLoop.Equals, so inner loops listed in a different
            // order still compare equal.
            foreach (var loop in innerLoops)
            {
                if (!other.innerLoops.Contains(loop))
                    return false;
            }

            if (!outerLoop.Equals(other.outerLoop))
                return false;

            // Between knot representation we cannot simply check if the knots coincide, it is beyond the scope of this comparison function.
            // Since the knots need to be derived from the control points, the comparison of control points will cover this.
            if (degreeU != other.degreeU)
                return false;
            if (degreeV != other.degreeV)
                return false;

            return true;
        }
        /// <summary>
        /// Uses the same members as Equals and adds their weighted hashes, so the result does not
        /// depend on grid position or on inner-loop order, and equal surfaces get equal hashes.
        /// </summary>
        public override int GetHashCode()
        {
            unchecked // Overflow is fine, just wrap
            {
                int hash = 17;
                for (int ii = 0; ii < controlPoints.GetLength(0); ii++)
                    for (int jj = 0; jj < controlPoints.GetLength(1); jj++)
                        hash += controlPoints[ii, jj].GetHashCode() * 31;
                hash += outerLoop.GetHashCode() * 31;
                foreach (var loop in innerLoops)
                    hash += loop.GetHashCode() * 31;
                hash += degreeU * 31;
                hash += degreeV * 31;

                return hash;
            }
        }

        /// <summary>
        /// Changes the existing loop and control point objects in place rather than creating new
        /// ones.
        /// </summary>
        public override void translate(Vector3d v)
        {
            outerLoop.translate(v);
            foreach (var loop in innerLoops)
            {
                loop.translate(v);
            }
            for (int ii = m_controlPoints.GetLowerBound(0); ii <= m_controlPoints.GetUpperBound(0); ii++)
            {
                for (int jj = m_controlPoints.GetLowerBound(1); jj <= m_controlPoints.GetUpperBound(1); jj++)
                {
                    m_controlPoints[ii, jj].translate(v);
                }
            }
        }

        public override object deepCopy()
        {
            var newControlPoints = new LANRITORNurbsControlPoint[controlPoints.GetLength(0), controlPoints.GetLength(1)];
            for (int i = 0; i < controlPoints.GetLength(0); i++)
            {
                for (int j = 0; j < controlPoints.GetLength(1); j++)
                {
                    LANRITORNurbsControlPoint newControlPoint = GlobalHelpers.getDeepCopy(controlPoints[i, j]);
                    newControlPoints[i, j] = newControlPoint;
                }
            }
            // Flattens each knot into repeated values: for example, knots (0.0, 3) and (1.0, 3)
            // become [0, 0, 0, 1, 1, 1], which is the list form the constructors take.
            var knotUValues = knotsU.SelectMany(k => Enumerable.Repeat(k.value, k.multiplicity)).ToList();
            var knotVValues = knotsV.SelectMany(k => Enumerable.Repeat(k.value, k.multiplicity)).ToList();
            // A null hole list and an empty hole list both lead to the hole-free constructor
            // overload.
            if ((innerLoops != null) && (innerLoops.Any()))
                return new LANRITORNurbsSurface(degreeU, degreeV, knotUValues, knotVValues,
                    newControlPoints, GlobalHelpers.getDeepCopy(outerLoop), innerLoops.Select(l => GlobalHelpers.getDeepCopy(l)).ToList());

            return new LANRITORNurbsSurface(degreeU, degreeV, knotUValues, knotVValues, newControlPoints, GlobalHelpers.getDeepCopy(outerLoop));
        }
    }
}
