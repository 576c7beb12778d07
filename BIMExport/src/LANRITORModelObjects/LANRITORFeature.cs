/*
 * Defines the base for geometric features and a database that keeps a single instance for each
 * distinct point, line, surface and volume feature. Creation works bottom-up: a volume creates its
 * boundary surfaces, each surface creates the lines of its loops, and each line creates its end
 * points, so shared lower features are reused. Each candidate is looked up in its kind's set by
 * value; an equal stored instance is returned, otherwise the candidate is added and given the next
 * id from that kind's counter. The get...At lookups match the same way without adding anything.
 * Removal is refused while a higher feature still uses the target, so callers must remove volumes
 * first, then surfaces, lines and points.
 */
using System.Collections.Generic;
using System.Linq;

namespace BIMExport.LANRITORModelObjects
{
    /// <summary>
    /// Value equality is left to the concrete kinds; the id and the associated member are set after
    /// creation and are not part of any kind's Equals or GetHashCode.
    /// </summary>
    internal abstract class LANRITORFeature : LANRITORUniqueIdObject
    {
        /// <summary>
        /// -1 marks a feature that has not been added to a database yet.
        /// </summary>
        int                     m_id = -1;
        LANRITORMember               m_associatedMember = null;
        public int              id => this.m_id;
        public LANRITORMember        associatedMember => this.m_associatedMember;
        internal void           setAssociatedMember(LANRITORMember member) { this.m_associatedMember = member; }
        internal void           removeAssociatedMember() { this.m_associatedMember = null; }
        public void             setId(int id) { this.m_id = id; }
        /// <summary>
        /// Each kind yields the features it is built from, recursively; the removal checks in the
        /// database rely on this.
        /// </summary>
        internal abstract IEnumerable<LANRITORFeature> getLOFs();
    }

    internal sealed class LANRITORFeatureDatabase
    {
        /// <summary>
        /// These sets depend on the value equality of the feature kinds, so TryGetValue can map a
        /// freshly built probe to the stored instance that already carries an id.
        /// </summary>
        HashSet<LANRITORPointFeature>    m_pointFeatures = new HashSet<LANRITORPointFeature>();
        HashSet<LANRITORLineFeature>     m_lineFeatures = new HashSet<LANRITORLineFeature>();
        HashSet<LANRITORSurfaceFeature>  m_surfaceFeatures = new HashSet<LANRITORSurfaceFeature>();
        HashSet<LANRITORVolumeFeature>   m_volumeFeatures = new HashSet<LANRITORVolumeFeature>();

        internal HashSet<LANRITORPointFeature>  pointFeatures => this.m_pointFeatures;
        internal HashSet<LANRITORLineFeature>   lineFeatures => this.m_lineFeatures;
        internal HashSet<LANRITORSurfaceFeature> surfaceFeatures => this.m_surfaceFeatures;
        internal HashSet<LANRITORVolumeFeature>  volumeFeatures => this.m_volumeFeatures;

        internal LANRITORPointFeature getPointFeatureAt(BIMExport.LANRITORGeometry.LANRITORPoint point)
        {
            // The probe is only used for the search; the instance returned from the set is the one
            // that carries the id and any associated member.
            var pointToTest = new LANRITORPointFeature(point);
            if (this.m_pointFeatures.TryGetValue(pointToTest, out LANRITORPointFeature actualPoint))
                return actualPoint;
            return null;
        }

        internal LANRITORLineFeature getLineFeatureAt(BIMExport.LANRITORGeometry.LANRITORCurve line)
        {
            // End points are resolved first because line equality compares point features; if
            // either point is unknown, no stored line can match.
            var startPoint = this.getPointFeatureAt(line.startPoint);
            var endPoint = this.getPointFeatureAt(line.endPoint);
            if (startPoint == null || endPoint == null)
                return null;
            var lineToTest = new LANRITORLineFeature(line, startPoint, endPoint);
            if (this.m_lineFeatures.TryGetValue(lineToTest, out LANRITORLineFeature actualLine))
                return actualLine;
            return null;
        }

        internal LANRITORSurfaceFeature getSurfaceFeatureAt(BIMExport.LANRITORGeometry.LANRITORSurface surface)
        {
            // These Select queries are deferred, so the line lookups run once for the null check
            // and again when the surface constructor copies them. That is harmless because lookups
            // never modify the sets. A single unknown edge in any loop makes the whole lookup
            // return null.
            var outerLines = surface.outerLoop.getCurves().Select(c => this.getLineFeatureAt(c));
            var innerLines = new List<LANRITORLineFeature[]>();
            foreach (var loop in surface.innerLoops)
            {
                var currentLoop = loop.getCurves().Select(c => this.getLineFeatureAt(c)).ToArray();
                innerLines.Add(currentLoop);
            }

            // check for nulls
            if (outerLines.Any(f => f == null) || innerLines.Any(f => f.Any(l => l == null)))
                return null;

            var surfaceToTest = new LANRITORSurfaceFeature(surface, outerLines, innerLines);
            if (this.m_surfaceFeatures.TryGetValue(surfaceToTest, out LANRITORSurfaceFeature actualSurface))
                return actualSurface;
            return null;
        }

        /// <summary>
        /// Returns the stored feature when an equal one exists, so calling it twice with the same
        /// point yields the same instance and the same id.
        /// </summary>
        internal LANRITORPointFeature createPointFeature(BIMExport.LANRITORGeometry.LANRITORPoint point)
        {
            LANRITORPointFeature pointFeature = new LANRITORPointFeature(point);
            if (m_pointFeatures.TryGetValue(pointFeature, out LANRITORPointFeature actualFeature))
                return actualFeature;
            this.m_pointFeatures.Add(pointFeature);
            // The id is set after Add, which is possible because hashes ignore the id.
            // Pre-increment makes the first id 1, and counters never go down, so ids freed by
            // removal are not reused.
            pointFeature.setId(++this.m_nextPointId);
            return pointFeature;
        }

        internal LANRITORLineFeature createLineFeature(BIMExport.LANRITORGeometry.LANRITORCurve curve)
        {
            // Points are created first so that the line probe refers to the canonical point
            // instances, which line equality and hashing depend on.
            LANRITORPointFeature startPoint = this.createPointFeature(curve.startPoint);
            LANRITORPointFeature endPoint = this.createPointFeature(curve.endPoint);
            LANRITORLineFeature lineFeature = new LANRITORLineFeature(curve, startPoint, endPoint);
            if (this.m_lineFeatures.TryGetValue(lineFeature, out LANRITORLineFeature actualFeature))
                return actualFeature;
            this.m_lineFeatures.Add(lineFeature);
            lineFeature.setId(++this.m_nextLineId);
            return lineFeature;
        }

        internal LANRITORSurfaceFeature createSurfaceFeature(BIMExport.LANRITORGeometry.LANRITORSurface surface)
        {
            // This deferred query runs createLineFeature only when the surface constructor
            // materialises it with ToArray, so each edge is created once per call.
            var outerLines = surface.outerLoop.getCurves().Select(c => this.createLineFeature(c));
            var innerLines = new List<LANRITORLineFeature[]>();
            foreach (var loop in surface.innerLoops)
            {
                var currentLoop = loop.getCurves().Select(c => this.createLineFeature(c)).ToArray();
                innerLines.Add(currentLoop);
            }
            LANRITORSurfaceFeature surfaceFeature = new LANRITORSurfaceFeature(surface, outerLines, innerLines);
            if (this.m_surfaceFeatures.TryGetValue(surfaceFeature, out LANRITORSurfaceFeature actualFeature))
                return actualFeature;
            this.m_surfaceFeatures.Add(surfaceFeature);
            surfaceFeature.setId(++this.m_nextSurfaceId);
            return surfaceFeature;
        }

        internal LANRITORVolumeFeature createVolumeFeature(BIMExport.LANRITORGeometry.LANRITORVolume volume)
        {
            // As with surfaces, the boundary surfaces are created when the volume constructor
            // copies this deferred sequence.
            var boundarySurfaces = volume.boundarySurfaces.Select(sur => this.createSurfaceFeature(sur));
            LANRITORVolumeFeature volumeFeature = new LANRITORVolumeFeature(volume, boundarySurfaces);
            if (this.m_volumeFeatures.TryGetValue(volumeFeature, out LANRITORVolumeFeature actualFeature))
                return actualFeature;
            this.m_volumeFeatures.Add(volumeFeature);
            volumeFeature.setId(++this.m_nextVolumeId);
            return volumeFeature;
        }

        /// <summary>
        /// One counter per feature kind, so a point and a line can share the same numeric id.
        /// </summary>
        int m_nextPointId = 0;
        int m_nextLineId = 0;
        int m_nextSurfaceId = 0;
        int m_nextVolumeId = 0;

        /// <summary>
        /// Volumes sit at the top, so nothing can depend on them; removal does not cascade down to
        /// their surfaces.
        /// </summary>
        internal bool removeVolumeFeature(LANRITORVolumeFeature volumeFeature)
        {
            if (!this.m_volumeFeatures.Contains(volumeFeature))
                return false;
            this.m_volumeFeatures.Remove(volumeFeature);  
            return true;
        }

        internal bool removeSurfaceFeature(LANRITORSurfaceFeature surfaceFeature)
        {
            if (!this.m_surfaceFeatures.Contains(surfaceFeature))
                return false;

            // Linear scan of every volume; a surface used by any volume stays.
            foreach (var v in this.m_volumeFeatures)
            {
                if (v.surfaceFeatures.Any(sf => object.Equals(sf, surfaceFeature)))
                    return false;
            }

            this.m_surfaceFeatures.Remove(surfaceFeature);
            return true;
        }

        internal bool removeLineFeature(LANRITORLineFeature lineFeature)
        {
            if (!this.m_lineFeatures.Contains(lineFeature))
                return false;

            foreach (var s in this.m_surfaceFeatures)
            {
                if (s.getAllLineFeatures().Any(lf => object.Equals(lf, lineFeature)))
                    return false;
            }
            foreach (var v in this.m_volumeFeatures)
            {
                // Also checks lines reached through volume surfaces, which covers surface features
                // held by a volume but not present in the surface set.
                if (v.surfaceFeatures.SelectMany(sf => sf.getAllLineFeatures()).Any(lf => object.Equals(lf, lineFeature)))
                    return false;
            }

            this.m_lineFeatures.Remove(lineFeature);
            return true;
        }

        internal bool removePointFeature(LANRITORPointFeature pointFeature)
        {
            if (!this.m_pointFeatures.Contains(pointFeature))
                return false;

            foreach (var l in this.m_lineFeatures)
            {
                // getLOFs of surfaces and volumes reaches points through their lines; the null
                // that point features yield never equals a real point, so it does not block
                // removal.
                if (l.getLOFs().Any(lf => object.Equals(lf, pointFeature)))
                    return false;
            }
            foreach (var s in this.m_surfaceFeatures)
            {
                if (s.getLOFs().Any(lf => object.Equals(lf, pointFeature)))
                    return false;
            }
            foreach (var v in this.m_volumeFeatures)
            {
                if (v.getLOFs().Any(lf => object.Equals(lf, pointFeature)))
                    return false;
            }

            this.m_pointFeatures.Remove(pointFeature);
            return true;
        }
    }
}
