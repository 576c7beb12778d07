/*
 * Member backed by a volume feature, exposing the volume, an optional volume mesh and the members
 * associated with the feature's surface features. Assigning a mesh adds it to the shared model
 * data and then replaces any previous mesh. Geometric attributes are refused by an override that
 * always throws. Geometry enumeration is delegated to the volume.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using BIMExport.LANRITORGeometry;

namespace BIMExport.LANRITORModelObjects
{
    public class LANRITORVolumeMember : LANRITORMember
    {
        private LANRITORVolumeFeature m_volumeFeature;
        private LANRITORVolumeMesh m_mesh;
        

        // =========================================================
        internal LANRITORVolumeMember(LANRITORModelData modelData, LANRITORVolumeFeature volumeFeature) : base(modelData, volumeFeature)
        {
            m_volumeFeature = volumeFeature;
        }

        // =========================================================
        // Properties
        // ---------------------------------------------------------
        public LANRITORVolume volume
        {
            get { return m_volumeFeature.volume; }
        }
        // ---------------------------------------------------------
        public LANRITORVolumeMesh mesh
        {
            get { return m_mesh; }
        }
        // ---------------------------------------------------------
        internal LANRITORVolumeFeature volumeFeature
        {
            get { return m_volumeFeature; }
        }
        // ---------------------------------------------------------
        internal IEnumerable<LANRITORSurfaceMember> surfaceMembers
        {
            // The query is rebuilt on every enumeration; Cast throws InvalidCastException when it
            // reaches an associated member that is not a LANRITORSurfaceMember.
            get { return m_volumeFeature.surfaceFeatures.Select((sf) => sf.associatedMember).Cast<LANRITORSurfaceMember>(); }
        }

        // =========================================================
        // Methods
        // ---------------------------------------------------------
        public void assignMesh(LANRITORVolumeMesh mesh)
        {
            // The mesh is added to the model before it is stored; mesh stays null until this is
            // called.
            this.lanritorModelData.addToModel(mesh);
            this.m_mesh = mesh;
        }

        protected override void _assignGeometricAttribute(LANRITORGeometricAssignment geometricAttributeAssignment, Dictionary<string, LANRITORGeometricAssignment> assignments)
        {
            throw new InvalidOperationException("Volumes cannot have geometric attributs.");
        }
        // ---------------------------------------------------------
        public override IEnumerable<ILPIGeometry> getGeometry()
        {
            return volume.getGeometry();
        }
    }
}
