/*
 * Describes a distributed load on a line member as one or more start/end pairs of point-load
 * parameters, together with an orientation. Both constructors restrict assignment to
 * LANRITORLineMember and reject missing load values. For Projected orientation they also require a
 * curve, which is stored only in that case. projectedLength is derived from that curve: it finds
 * the single force component with any non-zero value, takes the vector from the curve's start
 * point to its end point, projects it onto the plane normal to that component's global axis, and
 * returns the length. Equals compares the pairs in order and, when both loads are projected, their
 * projected lengths.
 */
using System;
using System.Collections.Generic;
using BIMExport.Common.Enums;
using BIMExport.Geometry;
using BIMExport.LANRITORGeometry;

namespace BIMExport.LANRITORModelObjects
{
    /// <summary>
    /// Linearly distributed forces that's applicable to LANRITORLineMember
    /// </summary>
    public class LANRITORInternalBeamDistributedLoad : LANRITORLoad
    {
        private LANRITORLoadOrientation m_orientation;
        private List<LANRITORInternalBeamDistributedLoadParameters> m_parametricLoads;
        private LANRITORCurve m_curve;
        public LANRITORInternalBeamDistributedLoad(LANRITORInternalBeamDistributedLoadParameters parametricLoad, LANRITORLoadOrientation orientation, LANRITORCurve curve = null, string name = "") : base(name)
        {
            // Only LANRITORLineMember is listed, so validateAssignedLoad rejects every other member
            // type.
            m_supportedMemberTypes = new[] { typeof(LANRITORLineMember) };
            // A null single parameter set is rejected here, while the list constructor rejects an
            // empty list instead.
            if (parametricLoad == null)
            {
                throw new Exception("No load values specified.");
            }
            m_orientation = orientation;
            m_parametricLoads = new List<LANRITORInternalBeamDistributedLoadParameters> { parametricLoad };
            // For any other orientation the curve argument is ignored and m_curve stays null.
            // projectedLength needs the curve, so it only applies to projected loads.
            if (orientation == LANRITORLoadOrientation.Projected)
            {
                if (curve == null)
                {
                    throw new ArgumentException("Curve must be specified for projected loads.", nameof(curve));
                }
                m_curve = curve;
            }
        }

        public LANRITORInternalBeamDistributedLoad(List<LANRITORInternalBeamDistributedLoadParameters> parametricLoads, LANRITORLoadOrientation orientation, LANRITORCurve curve = null, string name = "") : base(name)
        {
            m_supportedMemberTypes = new[] { typeof(LANRITORLineMember) };
            if (parametricLoads.Count == 0)
            {
                throw new Exception("No load values specified.");
            }
            m_orientation = orientation;
            // The caller's list is stored as given, not copied, so later changes to that list
            // change this load.
            m_parametricLoads = parametricLoads;
            if (orientation == LANRITORLoadOrientation.Projected)
            {
                if (curve == null)
                {
                    throw new ArgumentException("Curve must be specified for projected loads.", nameof(curve));
                }
                m_curve = curve;
            }
        }

        public LANRITORLoadOrientation orientation
        {
            get
            {
                return m_orientation;
            }
        }

        public List<LANRITORInternalBeamDistributedLoadParameters> parametricLoads
        {
            get
            {
                return m_parametricLoads;
            }
        }

        /// <summary>
        /// Computed on every read, not cached. It throws unless exactly one of Fx, Fy and Fz is
        /// non-zero somewhere in the parameters.
        /// </summary>
        public double projectedLength
        {
            get
            {
                return getProjectedLoadLength(m_curve);
            }
        }

        public override bool Equals(object obj)
        {
            var other = obj as LANRITORInternalBeamDistributedLoad;
            if (other == null)
            {
                return false;
            }
            // Order matters: the same pairs listed in another order compare unequal.
            if (parametricLoads.Count != other.parametricLoads.Count)
            {
                return false;
            }
            for (int i=0; i<parametricLoads.Count;i++)
            {
                // Each start and end parameter uses
                // LANRITORInternalBeamPointLoadParameters.Equals, which compares the six values
                // and the parametric distance with tolerance.
                if (!parametricLoads[i].startParametricLoad.Equals(other.parametricLoads[i].startParametricLoad)
                    || !parametricLoads[i].endParametricLoad.Equals(other.parametricLoads[i].endParametricLoad))
                {
                    return false;
                }
            }
            // Lengths are compared only when both loads are projected. The orientation check in
            // the return handles a projected load compared with a non-projected one. The curves
            // themselves are not compared, only the lengths derived from them.
            if (orientation == LANRITORLoadOrientation.Projected && other.orientation == LANRITORLoadOrientation.Projected
                && (MathHelpers.isEqual(projectedLength, other.projectedLength) == false))
            {
                return false;
            }
            return base.Equals(obj) && this.orientation == other.orientation;
        }

        public override int GetHashCode()
        {
            // Only the base hash is used. Loads that are equal here must also pass base.Equals, so
            // they share this hash as long as the base class keeps its hash consistent with its
            // equality.
            return base.GetHashCode();
        }

        private double getProjectedLoadLength(LANRITORCurve curve)
        {
            LoadComponent activeComponent;
            if (hasOnlyOneForceComponentActive(out activeComponent))
            {
                Vector3d planeNormal = getPlaneNormalVectorFromActiveComponent(activeComponent);
                // Example: an active Fz gives the normal (0,0,1). A chord from (0,0,0) to (3,0,4)
                // then projects to (3,0,0), so the length is 3.
                return Vector3d.fromPoints(curve.startPoint, curve.endPoint).projectVectorOnPlane(planeNormal).magnitude;
            }
            // Reached when no force component is active or when more than one is. Moment
            // components are not examined.
            throw new Exception("Projected load should only have one active force component.");
        }

        private Vector3d getPlaneNormalVectorFromActiveComponent(LoadComponent activeComponent)
        {
            Vector3d planeNormal;
            if (activeComponent == LoadComponent.Fx)
            {
                planeNormal = Vector3d.getX();
            }
            else if (activeComponent == LoadComponent.Fy)
            {
                planeNormal = Vector3d.getY();
            }
            else if (activeComponent == LoadComponent.Fz)
            {
                planeNormal = Vector3d.getZ();
            }
            else
            {
                // getProjectedLoadLength only passes Fx, Fy or Fz, so this branch is not reached
                // from there.
                throw new Exception("Projected load should have at least one active force component.");
            }
            return planeNormal;
        }

        /// <summary>
        /// A component counts as active if any pair has a non-zero start or end value for it. The
        /// method returns true only when exactly one of the three force components is active.
        /// </summary>
        private bool hasOnlyOneForceComponentActive(out LoadComponent activeComponent)
        {
            if (hasActiveLoadValues(LoadComponent.Fx) && !(hasActiveLoadValues(LoadComponent.Fy) || hasActiveLoadValues(LoadComponent.Fz)))
            {
                activeComponent = LoadComponent.Fx;
                return true;
            }
            if (hasActiveLoadValues(LoadComponent.Fy) && !(hasActiveLoadValues(LoadComponent.Fx) || hasActiveLoadValues(LoadComponent.Fz)))
            {
                activeComponent = LoadComponent.Fy;
                return true;
            }
            if (hasActiveLoadValues(LoadComponent.Fz) && !(hasActiveLoadValues(LoadComponent.Fx) || hasActiveLoadValues(LoadComponent.Fy)))
            {
                activeComponent = LoadComponent.Fz;
                return true;
            }
            // Unspecified goes with false, whether no force is active or two or more are.
            activeComponent = LoadComponent.Unspecified;
            return false;
        }

        private bool hasActiveLoadValues(LoadComponent component)
        {
            foreach (var parameter in m_parametricLoads)
            {
                // Values are compared with MathHelpers.isEqual, so a value within its tolerance of
                // zero counts as inactive.
                if (!(MathHelpers.isEqual(parameter.startParametricLoad.getValue((int)component), 0) && MathHelpers.isEqual(parameter.endParametricLoad.getValue((int)component), 0)))
                {
                    return true;
                }
            }
            return false;
        }
    }
}
