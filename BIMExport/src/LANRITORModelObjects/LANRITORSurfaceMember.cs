/*
 * Wraps a surface feature as an analysis member, reading its surface and its bounding line
 * features through that feature. The member also keeps an optional mesh, an optional local
 * coordinate system and geometric assignments keyed per analysis. Meshes and geometric attributes
 * are registered with the shared model data before they are stored on the member. Line members are
 * reached by mapping each line feature to its associated member and casting the result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BIMExport.Geometry;
using BIMExport.LANRITORGeometry;

namespace BIMExport.LANRITORModelObjects
{
    /// <summary>
    /// Member beneath a surface feature.
    /// </summary>
    public class LANRITORSurfaceMember : LANRITORMember
    {
        private LANRITORSurfaceFeature m_surfaceFeature;
        private LANRITORSurfaceMesh m_mesh;
        private LANRITORLocalCoordinateSystem m_localCoordinateSystem;
        private Dictionary<string, LANRITORGeometricSurface> m_geometricAssignments = new Dictionary<string, LANRITORGeometricSurface>();

        /// <summary>
        /// Internal, so only this assembly creates it; the feature goes to the base and is also
        /// kept here for the surface and line lookups.
        /// </summary>
        internal LANRITORSurfaceMember(LANRITORModelData modelData, LANRITORSurfaceFeature surfaceFeature) : base(modelData, surfaceFeature)
        {
            this.m_surfaceFeature = surfaceFeature;
        }

        /// <summary>
        /// Surface.
        /// </summary>
        public LANRITORSurface surface
        {
            // Read through the feature on every access, so it always reflects the feature's
            // current surface.
            get { return m_surfaceFeature.surface; }
        }

        /// <summary>
        /// Surface mesh.
        /// </summary>
        public LANRITORSurfaceMesh mesh
        {
            // Null until assignMesh is called.
            get { return m_mesh; }
        }

        /// <summary>
        /// Local coordinate system.
        /// </summary>
        public LANRITORLocalCoordinateSystem localCoordinateSystem
        {
            // Null until assignLocalCoordinateSystem is called.
            get { return m_localCoordinateSystem; }
        }

        /// <summary>
        /// Surface feature.
        /// </summary>
        internal LANRITORSurfaceFeature surfaceFeature
        {
            get { return m_surfaceFeature; }
        }

        /// <summary>
        /// All line members linked to this surface member.
        /// </summary>
        internal IEnumerable<LANRITORLineMember> lineMembers
        {
            get
            {
                // Includes every line feature that getAllLineFeatures returns; the Cast is lazy
                // and throws during enumeration if an associated member is not a line member.
                return this.m_surfaceFeature.getAllLineFeatures()
                    .Select(lf => lf.associatedMember)
                    .Cast<LANRITORLineMember>();
            }
        }

        internal IEnumerable<LANRITORLineMember> innerLineMembers
        {
            get
            {
                // Flattens the nested inner line-feature collections into one sequence before
                // mapping each feature to its member.
                return this.m_surfaceFeature.lineFeaturesInner
                    .SelectMany(f => f)
                    .Select(lf => lf.associatedMember)
                    .Cast<LANRITORLineMember>();
            }
        }

        internal IEnumerable<LANRITORLineMember> outerLineMembers
        {
            get
            {
                // Outer line features already form a flat sequence, so no flattening is needed.
                return this.m_surfaceFeature.lineFeaturesOuter
                    .Select(lf => lf.associatedMember)
                    .Cast<LANRITORLineMember>();
            }
        }

        /// <summary>
        /// Assigns a local coordinate system to this surface member.
        /// </summary>
        /// <param name="localCoordinateSystem">Local coordinate system.</param>
        public void assignLocalCoordinateSystem(LANRITORLocalCoordinateSystem localCoordinateSystem)
        {
            // Replaces any earlier system; unlike assignMesh, it does not add anything to the
            // model data.
            this.m_localCoordinateSystem = localCoordinateSystem;
        }

        /// <summary>
        /// Assigns a mesh area reference to this surface member.
        /// </summary>
        /// <param name="mesh">Mesh area reference.</param>
        public void assignMesh(LANRITORSurfaceMesh mesh)
        {
            // Registers the mesh with the shared model data first, then keeps the reference; a
            // later call replaces the stored mesh.
            this.lanritorModelData.addToModel(mesh);
            this.m_mesh = mesh;
        }

        /// <summary>
        /// Stores one assignment per analysis in the caller's dictionary. A null analysis is keyed
        /// as the empty string, so null and "" share one slot.
        /// </summary>
        protected override void _assignGeometricAttribute(
            LANRITORGeometricAssignment geometricAttributeAssignment,
            Dictionary<String, LANRITORGeometricAssignment> assignments)
        {
            // Only surface geometrics are accepted; anything else, including a null geometric,
            // throws before the model is changed.
            var geometric = geometricAttributeAssignment.geometric as LANRITORGeometricSurface;
            if (geometric == null)
            {
                throw new ArgumentException("Geometric attribute assignments on surface members must be of type LANRITORGeometricSurface.", "geometricAttributeAssignment");
            }

            var analysis = geometricAttributeAssignment.analysis;
            // A null or empty analysis skips the existence check and is stored under the empty
            // key.
            if (!string.IsNullOrEmpty(analysis) && !lanritorModelData.existsAnalysis(analysis))
            {
                throw new ArgumentException("Analysis " + analysis + " does not exist in the model.");
            }

            // Add to model.
            lanritorModelData.addToModel(geometric);

            // Add/overwrite as required.
            var key = analysis ?? string.Empty;
            // A repeat assignment for the same analysis overwrites the earlier one; two calls with
            // analysis "A" leave only the later assignment.
            if (assignments.ContainsKey(key))
            {
                assignments[key] = geometricAttributeAssignment;
            }
            else
            {
                assignments.Add(key, geometricAttributeAssignment);
            }
        }

        public override IEnumerable<ILPIGeometry> getGeometry()
        {
            // Delegates to the surface, so the member's geometry is exactly the surface's
            // geometry.
            return m_surfaceFeature.surface.getGeometry();
        }
    }
}
