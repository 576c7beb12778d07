/*
 * Member backed by a single point feature, exposing that point as both a property and its only
 * geometry. Its geometric-attribute override always throws InvalidOperationException, so geometric
 * attributes cannot be attached to a point member through that hook.
 */
using System;
using System.Collections.Generic;
using BIMExport.LANRITORGeometry;

namespace BIMExport.LANRITORModelObjects
{
    public class LANRITORPointMember : LANRITORMember
    {
        private LANRITORPointFeature m_pointFeature;

        // =========================================================
        internal LANRITORPointMember(LANRITORModelData modelData, LANRITORPointFeature pointFeature) : base(modelData, pointFeature)
        {
            m_pointFeature = pointFeature;
        }
        // =========================================================
        internal LANRITORPointFeature pointFeature
        {
            get { return m_pointFeature; }
        }
        // =========================================================
        public LANRITORPoint point
        {
            get { return m_pointFeature.point; }
        }
        // ---------------------------------------------------------
        public override IEnumerable<ILPIGeometry> getGeometry()
        {
            // Lazy iterator that yields exactly one item, the feature's point.
            yield return m_pointFeature.point;
        }
        // ---------------------------------------------------------
        protected override void _assignGeometricAttribute(LANRITORGeometricAssignment geometricAttributeAssignment, Dictionary<string, LANRITORGeometricAssignment> assignments)
        {
            throw new InvalidOperationException("Point members cannot be assigned geometric attributes.");
        }
    }
}
