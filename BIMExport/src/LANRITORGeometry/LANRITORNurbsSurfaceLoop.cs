/*
 * Holds an ordered set of trims that bound a NURBS surface, each pairing a 3D edge curve with a
 * trim curve. Closure, corner points and the curve list all come from the edge curves alone, while
 * translation and copying work on whole trims. Equality and hashing treat the trims as an
 * unordered collection.
 */
using BIMExport.Geometry;
using BIMExport.LANRITORModelObjects;
using System;
using System.Collections.Generic;
using System.Linq;

namespace BIMExport.LANRITORGeometry
{
    public sealed class LANRITORNurbsSurfaceLoop : ILPICurveLoop, Copyable, IEquatable<LANRITORNurbsSurfaceLoop>
    {
        /// <summary>
        /// Trim order matters for getPoints and isClosed but not for Equals or GetHashCode.
        /// </summary>
        private List<LANRITORNurbsSurfaceTrim> m_trims = new List<LANRITORNurbsSurfaceTrim>();

        public LANRITORNurbsSurfaceLoop() { }
        public LANRITORNurbsSurfaceLoop(IEnumerable<LANRITORNurbsSurfaceTrim> trims)
        {
            // Copies the sequence into a new list, but the trim objects themselves stay shared
            // with the caller.
            m_trims = trims.ToList();
        }

        public IReadOnlyList<LANRITORNurbsSurfaceTrim> trims => m_trims;

        public void addTrim(LANRITORNurbsSurfaceTrim trim)
        {
            m_trims.Add(trim);
        }

        /// <summary>
        /// Lazily yields only each trim's edge curve, in trim order; trim curves are not part of
        /// this sequence.
        /// </summary>
        public IEnumerable<LANRITORCurve> getCurves()
        {
            foreach (var trim in m_trims)
            {
                yield return trim.edgeCurve;
            }
        }

        public override bool Equals(object obj)
        {
            LANRITORNurbsSurfaceLoop other = obj as LANRITORNurbsSurfaceLoop;

            if (other == null)
                return false;

            return Equals(other);
        }
        /// <summary>
        /// Counts must match, and each trim here must be found in the other loop through the trim's
        /// Equals. Duplicates are not counted, so trims [a, a, b] and [a, b, b] compare equal.
        /// </summary>
        public bool Equals(LANRITORNurbsSurfaceLoop other)
        {
            if (trims.Count != other.trims.Count)
                return false;

            foreach (var trim in trims)
            {
                if (!other.trims.Contains(trim))
                    return false;
            }

            return true;
        }
        /// <summary>
        /// Adding up the trim hashes makes the result independent of order, which matches the
        /// order-free Equals.
        /// </summary>
        public override int GetHashCode()
        {
            unchecked
            {
                int hash = 17;

                foreach (var trim in trims)
                {
                    hash += trim.GetHashCode() * 31;
                }
                return hash;
            }
        }

        public bool isClosed()
        {
            return LANRITORCurve.curvesFormClosedLoop(getCurves());
        }
        /// <summary>
        /// Takes the start point of each edge curve, which gives one corner per trim for a closed
        /// loop.
        /// </summary>
        public IEnumerable<LANRITORPoint> getPoints()
        {
            foreach (var curve in getCurves())
            {
                yield return curve.startPoint;
            }
        }

        public void translate(Vector3d v)
        {
            foreach (var curve in m_trims)
            {
                curve.translate(v);
            }
        }

        /// <summary>
        /// Builds a new loop from a deep copy of each trim, so translating the copy leaves this
        /// loop unchanged.
        /// </summary>
        public object deepCopy()
        {
            List<LANRITORNurbsSurfaceTrim> trims = new List<LANRITORNurbsSurfaceTrim>();
            foreach (var trim in m_trims)
            {
                trims.Add(GlobalHelpers.getDeepCopy(trim));
            }

            return new LANRITORNurbsSurfaceLoop(trims);
        }
    }
}
