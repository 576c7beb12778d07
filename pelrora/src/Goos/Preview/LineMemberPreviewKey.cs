/*
 * Acts as a value key for a line member's preview. Two keys are equal when the Rhino curve,
 * geometric assignment and mesh assignment are all equal. The hash code is built from the same
 * three fields, so the key can index hashed collections.
 */
using BIMExport.LANRITORGeometry;
using BIMExport.LANRITORModelObjects;
using Grasshopper.Kernel.Types;
using pelrora.Goos.Preview;
using Rhino.Geometry;
using System;
using System.Collections.Generic;

namespace pelrora.Goos.Preview
{
    internal class LineMemberPreviewKey : IEquatable<LineMemberPreviewKey>
    {
        Curve m_rhinoCurve;
        LANRITORGeometricAssignment m_geometricAssignment;
        LANRITORLineMeshAssignment m_mesh;

        public LineMemberPreviewKey(Curve rhinoCurve, LANRITORGeometricAssignment geometricAssignment, LANRITORLineMeshAssignment mesh)
        {
            m_rhinoCurve = rhinoCurve;
            m_geometricAssignment = geometricAssignment;
            m_mesh = mesh;
        }

        public bool Equals(LineMemberPreviewKey other)
        {
            // The curve is compared with its own Equals. The two assignments use default equality
            // comparers, which accept null on either side.
            return m_rhinoCurve.Equals(other.m_rhinoCurve) &&
                EqualityComparer<LANRITORGeometricAssignment>.Default.Equals(m_geometricAssignment, other.m_geometricAssignment)
                  && EqualityComparer<LANRITORLineMeshAssignment>.Default.Equals(m_mesh, other.m_mesh);
        }

        public override bool Equals(object obj)
        {
            var key = obj as LineMemberPreviewKey;
            if (key == null)
                return false;
            return Equals(key);
        }

        public override int GetHashCode()
        {
            // Null assignments contribute 0. Each field's hash is multiplied by 31 and the results
            // are added to 17.
            return 17 + (m_rhinoCurve.GetHashCode()) * 31
                  + ((m_geometricAssignment?.GetHashCode() ?? 0)) * 31
                  + ((m_mesh?.GetHashCode() ?? 0)) * 31;
        }
    }
}
