using System;
using BIMExport.Common.Enums;

namespace BIMExport.LANRITORModelObjects
{
    /// <summary>
    /// Class represents a LANRITOR load which is located at a single global location
    /// </summary>
    public abstract class LANRITORGlobalLoad : LANRITORLoad
    {
        #region Fields
        private string m_lanritorLoadType; //CONSTANT
        private int m_lanritorMaxLoadParameters; //CONSTANT
        private double[] m_loadValues;
        private int m_nLoadComponents = -1;
        #endregion

        #region Constructors

        /// <summary>
        /// Constructor for use by subclasses
        /// </summary>
        /// <param name="name"></param>
        /// <param name="loadValues"></param>
        /// <param name="nLoadComponents"></param>
        /// <param name="lanritorLoadType"></param>
        /// <param name="lanritorMaxLoadParameters"></param>
        public LANRITORGlobalLoad(string name, double[] loadValues, int nLoadComponents, string lanritorLoadType, int lanritorMaxLoadParameters) : base(name)
        {
            // At most six components are accepted; nLoadComponents is stored as given and is not
            // checked against the array length.
            if ((loadValues.Length) > 6)
            {
                //this is an LANRITOR constraint
                throw new Exception(string.Format("Load components should be {0} at maximum.", 6));
            }
            m_nLoadComponents = nLoadComponents;
            m_lanritorLoadType = lanritorLoadType;
            m_lanritorMaxLoadParameters = lanritorMaxLoadParameters;
            m_loadValues = loadValues;
        }
        #endregion

        #region Members
        /// <summary>
        /// Number of load components
        /// </summary>
        public int nLoadComponents
        {
            get
            {
                return m_nLoadComponents;
            }
        }
        /// <summary>
        /// Maximum number of load parameters (LANRITOR constant)
        /// </summary>
        public int maxLoadParameters
        {
            get
            {
                return m_lanritorMaxLoadParameters;
            }
        }

        /// <summary>
        /// LANRITOR load type (LANRITOR constant)
        /// </summary>
        public string type
        {
            get
            {
                return m_lanritorLoadType;
            }
        }

        public double[] loadValues
        {
            get
            {
                return m_loadValues;
            }
        }
        #endregion

        #region Methods

        /// <summary>
        /// Gets the load value for the specified component
        /// </summary>
        /// <param name="component"></param>
        /// <returns></returns>
        public double getValue(LoadComponent component)
        {
            // The component enum value is used as the array index, so a shorter loadValues array
            // throws for higher components.
            return m_loadValues[(int)component];
        }

        /// <summary>
        /// Checks if this load has moment(rotational) components
        /// </summary>
        /// <returns></returns>
        public bool hasMoments()
        {
            return (MathHelpers.isEqual(getValue(LoadComponent.Mx), 0) == false
                || MathHelpers.isEqual(getValue(LoadComponent.My), 0) == false
                || MathHelpers.isEqual(getValue(LoadComponent.Mz), 0) == false);
        }

        public override bool Equals(object obj)
        {
            var other = obj as LANRITORGlobalLoad;
            if (other == null)
            {
                return false;
            }
            // Values are compared with tolerance, so GetHashCode hashes only their count,
            // not the values themselves.
            if (m_loadValues.Length != other.m_loadValues.Length)
            {
                return false;
            }
            for (int i = 0; i < m_loadValues.Length; i++)
            {
                if (!MathHelpers.isEqual(m_loadValues[i], other.m_loadValues[i]))
                {
                    return false;
                }
            }
            return (base.Equals(obj) && this.type == other.type && this.nLoadComponents == other.nLoadComponents && this.maxLoadParameters == other.maxLoadParameters);
        }

        public override int GetHashCode()
        {
            var hashBase = 17 + base.GetHashCode() * 31;
            for (int i = 0; i < m_loadValues.Length; i++)
            {
                hashBase += 31;
            }
            return hashBase + this.type.GetHashCode() * 31 + this.nLoadComponents.GetHashCode() * 31 + this.maxLoadParameters.GetHashCode() * 31;
        }
        #endregion
    }
}
