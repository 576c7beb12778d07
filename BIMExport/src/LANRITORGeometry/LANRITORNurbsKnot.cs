using BIMExport.LANRITORGeometry;
using System;
using System.Collections.Generic;
using System.Linq;

namespace BIMExport.LANRITORGeometry
{
    /// <summary>
    /// The class represents a NURBS curve knot element. The difference between this class and LANRITORKnot class is that only knots that are maked with number of mullptiplications are stored.
    /// The other parameters of NURBS curve (degree, control points) are stored in the NURBS definition data.
    /// </summary>
    public sealed class LANRITORNurbsKnot : IEquatable<LANRITORNurbsKnot>
    {
        /// <summary>
        /// Collapses a flat knot vector into distinct values with multiplicities, e.g.
        /// [0,0,0,1,2,2,2] gives (0,3),(1,1),(2,3). Needs at least one value; an empty list throws.
        /// </summary>
        public static List<LANRITORNurbsKnot> createFromKnotValues(List<double> knotValues)
        {
            // Tolerance is one millionth of the knot span, e.g. span 10 gives 0.00001.
            var epsilon = (knotValues.Last() - knotValues.First()) * 0.000001;

            var lastKnotValue = knotValues.First();
            int multiplicity = 1;
            var knots = new List<LANRITORNurbsKnot>();
            for (int ii = 1; ii < knotValues.Count; ii++)
            {
                // Only exactly equal values are merged; near-equal values start a new knot and are
                // then spread apart below.
                if (knotValues[ii] == lastKnotValue)
                {
                    multiplicity++;
                }
                else
                {
                    // Nudges a knot that sits within epsilon of the previous one to just over
                    // epsilon past it, so stored knot values stay strictly increasing.
                    if ((knots.Any()) && (MathHelpers.isLessThan(lastKnotValue - knots.Last().value, epsilon)))
                        lastKnotValue = knots.Last().value + epsilon * 1.01;

                    knots.Add(new LANRITORNurbsKnot(lastKnotValue, multiplicity));
                    multiplicity = 1;
                }
                // Max keeps the running value from going backwards if the input is not sorted.
                lastKnotValue = Math.Max(lastKnotValue, knotValues[ii]);
            }
            // The loop only emits a knot when the value changes, so the last run is added here.
            knots.Add(new LANRITORNurbsKnot(lastKnotValue, multiplicity));

            return knots;
        }

        public LANRITORNurbsKnot(double knotValue, int multiplicity)
        {
            this.value = knotValue;
            this.multiplicity = multiplicity;
        }

        public double value { get; }
        public int multiplicity { get; }

        public bool Equals(LANRITORNurbsKnot other)
        {
            return MathHelpers.isEqual(value, other.value) && multiplicity == other.multiplicity;
        }
        public override bool Equals(object obj)
        {
            LANRITORNurbsKnot other = obj as LANRITORNurbsKnot;
            if (other == null)
                return false;

            return Equals(other);
        }

        /// <summary>
        /// Rounds the value before hashing so that knots which compare equal within tolerance are
        /// more likely to share a hash.
        /// </summary>
        public override int GetHashCode()
        {
            unchecked // Overflow is fine, just wrap
            {
                int hash = 17;
                hash += MathHelpers.round(value).GetHashCode() * 31;
                hash += multiplicity * 31;
                return hash;
            }
        }
    }
}
