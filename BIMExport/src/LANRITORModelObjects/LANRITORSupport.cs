/*
 * Describes a support condition as one SupportState per degree of freedom, plus optional spring
 * stiffness values and a spring distribution type. The public constructor checks that the states
 * and spring values agree. The private copy constructor, used by deepCopy, copies both arrays so
 * that a copy does not share them with its source. Equality compares the number of DOFs, every
 * state, the spring values, the distribution type (only when a Spring state is present) and the
 * name. ToString prints each state labelled by its DegreeOfFreedom.
 */
using System;
using BIMExport.Common.Enums;
using System.Linq;
using System.Text;

namespace BIMExport.LANRITORModelObjects
{
    public class LANRITORSupport : LANRITORAttribute, LANRITORUniqueIdObject, Copyable
    {
        /// <summary>
        /// Equals the length of the supportStates array. Every loop over the states and spring
        /// values is bounded by it.
        /// </summary>
        private int m_maxDofs;

        private string m_nameOverride;
        private SupportState[] m_supportStates;
        private double[] m_springValues;
        /// <summary>
        /// Stays Unspecified until setSpringDistributionType is called. The copy constructor
        /// carries it over.
        /// </summary>
        private LANRITORSupportSpringDistribution m_springDistributionType = LANRITORSupportSpringDistribution.Unspecified;

        /// <summary>
        /// Each access builds a new instance with all six states Fixed, so callers never share
        /// arrays between calls.
        /// </summary>
        public static LANRITORSupport @fixed => getFixedSupport();
        /// <summary>
        /// Six states: the first three Fixed and the last three Free. Each access creates a new
        /// instance.
        /// </summary>
        public static LANRITORSupport pinned => getPinnedSupport();

        private static LANRITORSupport getFixedSupport()
        {
            return new LANRITORSupport(new SupportState[] {SupportState.Fixed, SupportState.Fixed, SupportState.Fixed, SupportState.Fixed, SupportState.Fixed, SupportState.Fixed});
        }

        private static LANRITORSupport getPinnedSupport()
        {
            return new LANRITORSupport(new SupportState[] {SupportState.Fixed, SupportState.Fixed, SupportState.Fixed, SupportState.Free, SupportState.Free, SupportState.Free});
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="supportStates">Support condition values.</param>
        /// <param name="springValues">Values for spring stiffness if any of the support conditions is set to spring.</param>
        /// <param name="name">Support name.</param>
        public LANRITORSupport(SupportState[] supportStates, double[] springValues = null, string name = "") : base(name)
        {
            // If spring values are given, there must be exactly one per state. For example, six
            // states with five values throws here.
            if (springValues != null && supportStates.Length != springValues.Length)
            {
                throw new ArgumentException("Length of arrays for support definition don't match.");
            }

            // Spring values are required only when at least one state is Spring. A support with no
            // Spring states may still carry values, and they are then compared in Equals.
            if (supportStates.Contains(SupportState.Spring) && springValues == null)
            {
                throw new ArgumentException("Spring values must be defined when any of the support states is set to Spring.");
            }
            m_maxDofs = supportStates.Length;
            m_supportStates = supportStates;
            m_springValues = springValues;
        }
        
        /// <summary>
        /// Copy constructor.
        /// </summary>
        private LANRITORSupport(LANRITORSupport other) : base(other.name)
        {
            // The lengths are taken from the source arrays. When spring values exist, the public
            // constructor's check guarantees both arrays have the same length, so the copies fit.
            m_maxDofs = other.supportStates.Length;
            m_supportStates = new SupportState[m_maxDofs];
            Array.Copy(other.supportStates, m_supportStates, other.supportStates.Length);
            if (other.springValues != null)
            {
                m_springValues = new double[m_maxDofs];
                Array.Copy(other.springValues, m_springValues, other.springValues.Length);
            }
            m_springDistributionType = other.springDistributionType;
        }

        public int maxDOFs => m_maxDofs;

        public SupportState[] supportStates => m_supportStates;

        public double[] springValues => m_springValues;

        public LANRITORSupportSpringDistribution springDistributionType => m_springDistributionType;
        
        /// <summary>
        /// Scans the states and returns true at the first Spring state.
        /// </summary>
        public bool hasSpring
        {
            get
            {
                for (int i = 0; i < m_maxDofs; i++)
                {
                    if (m_supportStates[i] == SupportState.Spring)
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        public override bool Equals(object obj)
        {
            if (!(obj is LANRITORSupport support))
            {
                return false;
            }

            // Supports with different numbers of DOFs are never equal. This also keeps the index
            // loops below inside both arrays.
            if (m_maxDofs != support.m_maxDofs)
            {
                return false;
            }
            
            for (int i = 0; i < m_maxDofs; i++)
            {
                if (m_supportStates[i] != support.m_supportStates[i])
                {
                    return false;
                }
            }

            // XOR is true when exactly one of the two supports has spring values.
            if (m_springValues == null ^ support.m_springValues == null)
            {
                return false; // One defined, the other not
            } 
            if (m_springValues!=null && support.m_springValues!=null)
            {
                for (int i = 0; i < m_maxDofs; i++)
                {
                    if (m_springValues[i] != support.m_springValues[i])
                    {
                        return false;
                    }
                }
            }

            // The distribution type matters only when this support has a Spring state. Two
            // supports with no Spring states are equal even if their distribution types differ.
            if (supportStates.Any(s => s == SupportState.Spring) && springDistributionType != support.springDistributionType)
            {
                return false; // Both specified in which case they are not equal or one specified and other unspecified
            }

            // The name is compared last with ordinal string equality. For example, two unnamed
            // pinned supports compare equal.
            return string.Equals(name, support.name);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        /// <summary>
        /// dof must be in the range 0 to maxDOFs−1.
        /// </summary>
        public SupportState getSupportState(int dof)
        {
            return m_supportStates[dof];
        }

        /// <summary>
        /// m_springValues is null when the support was built without spring values, so this call
        /// needs values to have been supplied.
        /// </summary>
        public double getSpringValue(int dof)
        {
            return m_springValues[dof];
        }

        public object deepCopy()
        {
            return new LANRITORSupport(this);
        }

        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();

            sb.AppendLine("Support " + name + ":");
            for (int i = 0; i < supportStates.Length; i++)
            {
                // The index is cast to DegreeOfFreedom to label each state, and a spring value in
                // parentheses follows only Spring states.
                sb.Append($"{(DegreeOfFreedom)i}:{supportStates[i]} ");
                if (supportStates[i] == SupportState.Spring)
                {
                    sb.Append($"({springValues[i]}) ");
                }
            }

            return sb.ToString();
        }

        /// <summary>
        /// Internal setter, and the only way to change the distribution type after construction.
        /// </summary>
        internal void setSpringDistributionType(LANRITORSupportSpringDistribution type)
        {
            m_springDistributionType = type;
        }
    }
}
