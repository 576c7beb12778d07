/*
 * Holds twelve parameter values for an initial stress and strain load, indexed by the nested
 * StressAndStrainParameter enum. The load can be assigned to line, surface or volume members. The
 * values start at zero and change through setParameterValue or by writing into the array that
 * parameterValues returns. Equals compares all twelve values exactly, without tolerance, and
 * GetHashCode uses only the base hash.
 */
using System;

namespace BIMExport.LANRITORModelObjects
{
    /// <summary>
    /// Represent a initial stress and strain load applied on thick beam volume members
    /// </summary>
    public class LANRITORStressAndStrainThickBeamLoad : LANRITORLoad
    {
        private double[] m_parameterValues = new double[12];

        public LANRITORStressAndStrainThickBeamLoad(string name = "") : base(name)
        {
            m_supportedMemberTypes = new[] { typeof(LANRITORLineMember), typeof(LANRITORSurfaceMember), typeof(LANRITORVolumeMember) };
        }

        #region Members

        public double[] parameterValues
        {
            get
            {
                return m_parameterValues;
            }
        }
        #endregion

        #region Methods

        public void setParameterValue(StressAndStrainParameter parameter, double value)
        {
            m_parameterValues[(int)parameter] = value;
        }

        public override bool Equals(object obj)
        {
            var other = obj as LANRITORStressAndStrainThickBeamLoad;
            if (other == null)
            {
                return false;
            }
            if (parameterValues.Length != other.parameterValues.Length)
            {
                return false;
            }
            for (int i=0; i<parameterValues.Length;i++)
            {
                if (parameterValues[i] != other.parameterValues[i])
                {
                    return false;
                }
            }
            return base.Equals(other);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        #endregion

        /// <summary>
        /// The twelve members map in order to indices 0 to 11 of the parameter array. Adding a
        /// member would therefore need a larger array.
        /// </summary>
        public enum StressAndStrainParameter : int
        {
            Fx, Fy, Fz, Mx, My, Mz, Ex, Ey, Ez, Bx, By, Bz
        }
    }
}
