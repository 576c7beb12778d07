/*
 * Holds a list of point loads placed at parametric distances along a line member, with one
 * orientation shared by all of them. Only LANRITORLineMember accepts this load, and the
 * constructor rejects Projected orientation. The single-value constructor wraps its argument in a
 * new list and delegates to the list constructor. The list constructor keeps the caller's list
 * itself, not a copy. Equals compares the entries pairwise in order and then the orientation.
 * GetHashCode uses only the base hash.
 */
using System;
using System.Collections.Generic;

namespace BIMExport.LANRITORModelObjects
{
    /// <summary>
    /// Load axially acting along the actual LANRITORMember
    /// </summary>
    public class LANRITORInternalBeamPointLoad : LANRITORLoad
    {
        private LANRITORLoadOrientation m_orientation;
        private List<LANRITORInternalBeamPointLoadParameters> m_loadValuesAtParametricDistance;

        public LANRITORInternalBeamPointLoad(LANRITORInternalBeamPointLoadParameters loadAtParametricDistance, LANRITORLoadOrientation orientation, string name = "") : this(new List<LANRITORInternalBeamPointLoadParameters>{ loadAtParametricDistance }, orientation, name)
        {
            m_supportedMemberTypes = new[] { typeof(LANRITORLineMember) };
        }

        public LANRITORInternalBeamPointLoad(List<LANRITORInternalBeamPointLoadParameters> loadsAtParametricDistance, LANRITORLoadOrientation orientation, string name = "") : base(name)
        {
            m_supportedMemberTypes = new[] { typeof(LANRITORLineMember) };
            // The exception is thrown before any field is set, so the single-value constructor,
            // which delegates here, rejects Projected too.
            if (orientation == LANRITORLoadOrientation.Projected)
            {
                throw new Exception("Internal beam point loads cannot have projected orientation.");
            }
            m_orientation = orientation;
            m_loadValuesAtParametricDistance = loadsAtParametricDistance;
        }

        public LANRITORLoadOrientation orientation
        {
            get
            {
                return m_orientation;
            }
        }

        public List<LANRITORInternalBeamPointLoadParameters> loadValuesAtParametricDistance
        {
            get
            {
                return m_loadValuesAtParametricDistance;
            }
        }

        public override bool Equals(object obj)
        {
            var other = obj as LANRITORInternalBeamPointLoad;
            if (other == null)
            {
                return false;
            }
            if (loadValuesAtParametricDistance.Count != other.loadValuesAtParametricDistance.Count)
            {
                return false;
            }
            for (int i=0; i<loadValuesAtParametricDistance.Count; i++)
            {
                // Entry order matters: the same loads listed in another order compare unequal.
                if (!loadValuesAtParametricDistance[i].Equals(other.loadValuesAtParametricDistance[i]))
                {
                    return false;
                }
            }
            return base.Equals(obj) && this.orientation == other.orientation;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
    }
}
