/*
 * Holds a named load of up to six values, labelled in order FX, FY, FZ, MX, MY and MZ. Equality
 * covers all the values and the name. The public constructor keeps the caller's array, so later
 * changes to it show through. deepCopy copies the elements into a new array.
 */
using Grasshopper.Kernel.Types;
using BIMExport.LANRITORGeometry;
using BIMExport.LANRITORModelObjects;
using System;
using System.Linq;

namespace pelrora.DataModels
{
    public class GHLoad : Copyable
    {
        int MAX_LOAD_VALUES = 6;
        
        double[] m_loadValues;
        string m_name = "";

        public GHLoad(string name, double[] loadValues)
        {
            // A longer array throws ArgumentException. Shorter arrays, including empty ones, are
            // allowed and fill fewer labels.
            if (loadValues.Length > MAX_LOAD_VALUES)
                throw new ArgumentException($"Load values can have {MAX_LOAD_VALUES} values at maximum.", nameof(loadValues));

            m_loadValues = loadValues;
            m_name = name;
        }

        GHLoad(GHLoad other) : base()
        {
            m_loadValues = new double[other.loadValues.Length];
            Array.Copy(other.loadValues, m_loadValues, other.loadValues.Length);
            m_name = other.name;
        }


        public double[] loadValues => m_loadValues;
        public string name => m_name;

        public object deepCopy()
        {
            return new GHLoad(this);
        }

        public override string ToString()
        {
            var fieldnames = new string[] { "FX", "FY", "FZ", "MX", "MY", "MZ" };
            var sb = new System.Text.StringBuilder();
            for(int i = 0; i < m_loadValues.Length; i++)
            {
                // Example: values {1, 0, -2} give "FX:1 FY:0 FZ:-2 " with a trailing space.
                sb.Append($"{fieldnames[i]}:{m_loadValues[i]} ");
            }

            return sb.ToString();
        }

        public override bool Equals(object obj)
        {
            var otherLoad = obj as GHLoad;
            if (otherLoad == null)
                return false;

            // The arrays must match in length and in every element exactly, and the names by
            // ordinal comparison.
            return Enumerable.SequenceEqual(loadValues, otherLoad.loadValues)
                && string.Equals(name, otherLoad.name);
        }

        public override int GetHashCode()
        {
            int hash = 17;
            for(int i = 0; i < m_loadValues.Length; i++)
                hash += m_loadValues[i].GetHashCode() * 31;

            return hash + (m_name?.GetHashCode() ?? 0) * 31;
        }
    }
}
