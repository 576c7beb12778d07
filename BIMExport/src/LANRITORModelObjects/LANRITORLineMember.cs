/*
 * Member backed by a line feature. It exposes the feature's curve and the point members at its two
 * ends, and records a geometric-line assignment per analysis and a single line-mesh assignment.
 * The geometric override checks the attribute type and the analysis, adds any sections and then
 * the geometric to the shared model data, and stores the assignment in the caller's dictionary
 * under the analysis name. All three assignLineMesh overloads funnel into one private method,
 * which checks the mesh type's analysis category against the model before adding the mesh and
 * replacing any earlier assignment.
 */
using System;
using System.Collections.Generic;
using BIMExport.Common;
using BIMExport.LANRITORGeometry;

namespace BIMExport.LANRITORModelObjects
{
    public class LANRITORLineMember : LANRITORMember
    {
        private LANRITORLineFeature m_lineFeature;
        private LANRITORLineMeshAssignment m_lineMeshAssignment;

        // =========================================================
        internal LANRITORLineMember(LANRITORModelData modelData, LANRITORLineFeature lineFeature) : base(modelData, lineFeature)
        {
            m_lineFeature = lineFeature;
        }
        // =========================================================
        // Methods
        // ---------------------------------------------------------
        protected override void _assignGeometricAttribute(LANRITORGeometricAssignment geometricAttributeAssignment, Dictionary<string, LANRITORGeometricAssignment> assignments)
        {
            // Only a LANRITORGeometricLine is accepted; any other geometric, or a null one, throws
            // before anything is added to the model.
            var gAssignment = geometricAttributeAssignment.geometric as LANRITORGeometricLine;
            if (gAssignment == null)
            {
                throw new ArgumentException("Geometric attribute assignments on line members must be of type LANRITORGeometricLine.", nameof(geometricAttributeAssignment));
            }
            var analysis = geometricAttributeAssignment.analysis;
            // A null or empty analysis name skips the existence check and stands for the default
            // analysis; a non-empty name must already exist in the model.
            if (!string.IsNullOrEmpty(analysis) && !lanritorModelData.existsAnalysis(analysis))
            {
                throw new ArgumentException("Analysis " + analysis + " does not exist in the model.");
            }
            // Start and end sections are optional; each non-null one is added to the model ahead
            // of the geometric itself.
            if (gAssignment.startSection != null)
            {
                lanritorModelData.addToModel(gAssignment.startSection);
            }
            if (gAssignment.endSection != null)
            {
                lanritorModelData.addToModel(gAssignment.endSection);
            }
            lanritorModelData.addToModel(geometricAttributeAssignment.geometric);
            // using empty string for default analysis
            var lookupByAnalysisName = analysis == null ? string.Empty : analysis;
            // Null and "" both map to the "" key, so they share a slot; assigning again for the
            // same analysis overwrites the earlier entry instead of throwing.
            if (assignments.ContainsKey(lookupByAnalysisName))
            {
                assignments[lookupByAnalysisName] = geometricAttributeAssignment;
            }
            else
            {
                assignments.Add(lookupByAnalysisName, geometricAttributeAssignment);
            }
        }
        // ---------------------------------------------------------
        public void assignLineMesh(LANRITORLineMeshAssignment lineMeshAssignment)
        {
            _assignLineMesh(lineMeshAssignment);
        }
        // ---------------------------------------------------------
        public void assignLineMesh(LANRITORLineMesh lineMesh, double betaAngle = 0)
        {
            var assignment = new LANRITORLineMeshAssignment(lineMesh, betaAngle);
            _assignLineMesh(assignment);
        }
        // ---------------------------------------------------------
        public void assignLineMesh(LANRITORLineMesh lineMesh, LANRITORLocalCoordinateSystem alignedWithCoordinateSystem)
        {
            // Same path as the beta-angle overload, but the orientation comes from a local
            // coordinate system instead of an angle.
            var assignment = new LANRITORLineMeshAssignment(lineMesh, alignedWithCoordinateSystem);
            _assignLineMesh(assignment);
        }
        // ---------------------------------------------------------
        private void _assignLineMesh(LANRITORLineMeshAssignment assignment)
        {
            // HasFlag requires every bit of the model's category to be set in the mesh type's
            // category, so a type flagged for several categories passes in a model of any one of
            // them.
            var category = assignment.lineMesh.type.getData().AnalysisCategory;
            if (!category.HasFlag(this.lanritorModelData.analysisCategory))
            {
                throw new RestrictedByLANRITORException($"A line mesh of type {assignment.lineMesh.type} cannot be used in a model with {this.lanritorModelData.analysisCategory} analysis category.");
            }
            // The category check runs before the mesh is added, so a rejected mesh never reaches
            // the model; the new assignment replaces any previous one.
            lanritorModelData.addToModel(assignment.lineMesh);
            m_lineMeshAssignment = assignment;
        }
        // =========================================================
        // Properties
        // ---------------------------------------------------------
        public LANRITORLineMeshAssignment lineMeshAssignment
        {
            get { return m_lineMeshAssignment; }
        }
        // ---------------------------------------------------------
        internal LANRITORLineFeature lineFeature
        {
            get { return m_lineFeature; }
        }
        // ---------------------------------------------------------
        public LANRITORCurve curve
        {
            get { return m_lineFeature.curve; }
        }
        // ---------------------------------------------------------
        public LANRITORPointMember startPointMember
        {
            // Null when the start point's associated member is not a LANRITORPointMember;
            // endPointMember follows the same rule.
            get { return m_lineFeature.startPoint.associatedMember as LANRITORPointMember; }
        }
        // ---------------------------------------------------------
        public LANRITORPointMember endPointMember
        {
            get { return m_lineFeature.endPoint.associatedMember as LANRITORPointMember; }
        }
        // ---------------------------------------------------------
        public override IEnumerable<ILPIGeometry> getGeometry()
        {
            // Lazy iterator: yields the curve, then its start point, then its end point, each time
            // it is enumerated.
            yield return m_lineFeature.curve;
            yield return m_lineFeature.curve.startPoint;
            yield return m_lineFeature.curve.endPoint;
        }
    }
}
