/*
 * Four feature kinds form a hierarchy: a volume holds surface features, a surface holds an outer
 * loop and optional inner loops of line features, a line holds its start and end point features,
 * and a point wraps a geometry point. Each kind overrides Equals and GetHashCode so that the
 * database's hash sets treat features with equal geometry and equal sub-features as one, ignoring
 * id and associated member. Hashes are sums of per-item terms, so they do not depend on the order
 * of sub-features, which matches Equals ignoring order. getLOFs walks down depth-first, yielding
 * each sub-feature and then its own lower features, without removing repeats.
 */
using System.Collections.Generic;
using System.Linq;

namespace BIMExport.LANRITORModelObjects
{
    // VOLUMES //

    internal sealed class LANRITORVolumeFeature : LANRITORFeature
    {
        BIMExport.LANRITORGeometry.LANRITORVolume m_volume;
        LANRITORSurfaceFeature[] m_surfaceFeatures;
        public LANRITORVolumeFeature(BIMExport.LANRITORGeometry.LANRITORVolume volume, IEnumerable<LANRITORSurfaceFeature> surfaceFeatures)
        {
            this.m_volume = volume;
            // Copying into an array materialises the deferred query passed in by the database and
            // keeps later changes to the source sequence out of this feature.
            this.m_surfaceFeatures = surfaceFeatures.ToArray();
        }
        public BIMExport.LANRITORGeometry.LANRITORVolume volume => this.m_volume;
        public IEnumerable<LANRITORSurfaceFeature> surfaceFeatures => this.m_surfaceFeatures;
        /// <summary>
        /// Order does not matter here: each of this volume's surface features must be found among
        /// the other's, and the two volume geometries must be equal.
        /// </summary>
        public override bool Equals(object obj)
        {
            var other = obj as LANRITORVolumeFeature;
            if (other == null)
                return false;
            foreach (var sf in this.surfaceFeatures)
                if (!other.surfaceFeatures.Contains(sf))
                    return false;
            return object.Equals(this.volume, other.volume);
        }
        public override int GetHashCode()
        {
            unchecked
            {
                var hash = 17;
                hash += this.volume.GetHashCode() * 31;
                // Addition is commutative, so listing the same surfaces in another order gives the
                // same hash.
                foreach (var lf in this.surfaceFeatures)
                    hash += lf.GetHashCode() * 31;
                return hash;
            }
        }
        /// <summary>
        /// For a volume the result holds surfaces, their lines and their points; a point shared by
        /// two edges appears once for each edge.
        /// </summary>
        internal override IEnumerable<LANRITORFeature> getLOFs()
        {
            foreach (var surfaceFeature in this.surfaceFeatures)
            {
                yield return surfaceFeature;
                foreach (var lof in surfaceFeature.getLOFs())
                    yield return lof;
            }
        }
    }

    // SURFACES //

    internal sealed class LANRITORSurfaceFeature : LANRITORFeature
    {
        BIMExport.LANRITORGeometry.LANRITORSurface   m_surface;
        LANRITORLineFeature[]            m_lineFeaturesOuter;
        List<LANRITORLineFeature[]>      m_lineFeaturesInner;
        /// <summary>
        /// Inner loops are optional; null becomes an empty list, so the other members never need a
        /// null check.
        /// </summary>
        public LANRITORSurfaceFeature(BIMExport.LANRITORGeometry.LANRITORSurface surface, IEnumerable<LANRITORLineFeature> lineFeaturesOuter, IEnumerable<LANRITORLineFeature[]> lineFeaturesInner = null)
        {
            this.m_surface = surface;
            this.m_lineFeaturesOuter = lineFeaturesOuter.ToArray();
            if (lineFeaturesInner != null)
                this.m_lineFeaturesInner = lineFeaturesInner.ToList();
            else
                this.m_lineFeaturesInner = new List<LANRITORLineFeature[]>();
        }
        public BIMExport.LANRITORGeometry.LANRITORSurface     surface => this.m_surface;
        public IEnumerable<LANRITORLineFeature>  lineFeaturesOuter => this.m_lineFeaturesOuter;
        public IEnumerable<LANRITORLineFeature[]> lineFeaturesInner => this.m_lineFeaturesInner;
        public override bool Equals(object obj)
        {
            var other = obj as LANRITORSurfaceFeature;
            if (other == null)
                return false;
            foreach (var lfo in this.lineFeaturesOuter)
                if (!other.lineFeaturesOuter.Contains(lfo))
                    return false;
            // Inner loops are flattened, so only the set of inner edges matters, not which loop
            // each edge belongs to or the order of the loops.
            foreach (var lfi in this.lineFeaturesInner.SelectMany(f => f))
                if (!other.lineFeaturesInner.SelectMany(f => f).Contains(lfi))
                    return false;
            return object.Equals(this.surface, other.surface);
        }
        public override int GetHashCode()
        {
            unchecked
            {
                var hash = 17;
                hash += this.surface.GetHashCode() * 31;
                foreach (var lf in this.lineFeaturesOuter)
                    hash += lf.GetHashCode() * 31;
                foreach (var lf in this.lineFeaturesInner.SelectMany(f => f))
                    hash += lf.GetHashCode() * 31;
                return hash;
            }
        }
        internal override IEnumerable<LANRITORFeature> getLOFs()
        {
            foreach (var line in this.getAllLineFeatures())
            {
                yield return line;
                foreach (var lof in line.getLOFs())
                    yield return lof;
            }
        }

        /// <summary>
        /// Inner-loop edges come first, then the outer loop.
        /// </summary>
        public IEnumerable<LANRITORLineFeature> getAllLineFeatures()
        {
            return this.m_lineFeaturesInner.SelectMany(f => f).Concat(this.m_lineFeaturesOuter);
        }
    }

    // LINES //

    internal sealed class LANRITORLineFeature : LANRITORFeature
    {
        BIMExport.LANRITORGeometry.LANRITORCurve    m_curve;
        LANRITORPointFeature     m_startPoint;
        LANRITORPointFeature     m_endPoint;
        public LANRITORLineFeature(BIMExport.LANRITORGeometry.LANRITORCurve curve, LANRITORPointFeature startPoint, LANRITORPointFeature endPoint)
        {
            this.m_curve = curve;
            this.m_startPoint = startPoint;
            this.m_endPoint = endPoint;
        }
        public BIMExport.LANRITORGeometry.LANRITORCurve   curve => this.m_curve;
        public LANRITORPointFeature  startPoint => this.m_startPoint;
        public LANRITORPointFeature  endPoint => this.m_endPoint;
        /// <summary>
        /// A reversed line matches: a line A→B equals B→A as long as the curves coincide, because
        /// both end points are only tested for membership in the other's pair.
        /// </summary>
        public override bool Equals(object obj)
        {
            var other = obj as LANRITORLineFeature;
            if (other == null)
                return false;
            var otherPoints = new[] { other.startPoint, other.endPoint };
            return this.curve.coincidesWith(other.curve) && otherPoints.Contains(this.startPoint) && otherPoints.Contains(this.endPoint);
        }
        public override int GetHashCode()
        {
            unchecked
            {
                // Start and end points carry the same weight, so swapping them leaves the hash
                // unchanged, which is consistent with Equals accepting reversed lines.
                return 17 + this.curve.GetHashCode() * 31 + this.startPoint.GetHashCode() * 31 + this.endPoint.GetHashCode() * 31;
            }
        }
        internal override IEnumerable<LANRITORFeature> getLOFs()
        {
            yield return this.m_startPoint;
            yield return this.m_endPoint;
        }
    }

    // POINTS //

    internal sealed class LANRITORPointFeature : LANRITORFeature
    {
        BIMExport.LANRITORGeometry.LANRITORPoint  m_point;
        public LANRITORPointFeature(BIMExport.LANRITORGeometry.LANRITORPoint point)
        {
            this.m_point = point;
        }
        public BIMExport.LANRITORGeometry.LANRITORPoint point => this.m_point;
        public override bool Equals(object obj)
        {
            var other = obj as LANRITORPointFeature;
            if (other == null)
                return false;
            // Equality and hash both come straight from the geometry point, so two features at an
            // equal point are one entry in the database.
            return this.point.Equals(other.point);
        }
        public override int GetHashCode()
        {
            return this.point.GetHashCode();
        }
        internal override IEnumerable<LANRITORFeature> getLOFs()
        {
            // Yields one null element rather than an empty sequence, so every getLOFs result of a
            // line, surface or volume also contains a null for each point visited.
            yield return null;
        }
    }
}
