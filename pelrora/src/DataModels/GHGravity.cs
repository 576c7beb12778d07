/*
 * Describes one gravity load as a factor applied to a named loadcase. A null or empty loadcase
 * means the factor applies to the entire analysis, as ToString reports. Nothing changes it after
 * construction, so deepCopy copies just two values. Equality and the hash code are based on factor
 * and loadcase.
 */
using Grasshopper.Kernel.Types;
using BIMExport;
using BIMExport.LANRITORGeometry;
using BIMExport.LANRITORModelObjects;
using System;

namespace pelrora.DataModels
{
    public class GHGravity : Copyable
    {
        double m_factor;
        string m_loadcase;

        public GHGravity(double factor, string loadcase)
        {
            m_factor = factor;
            m_loadcase = loadcase;
        }

        GHGravity(GHGravity other) : base()
        {
            m_factor = other.factor;
            m_loadcase = other.loadcase;
        }

        public double factor => m_factor;
        public string loadcase => m_loadcase;

        public object deepCopy()
        {
            return new GHGravity(this);
        }

        public override string ToString()
        {
            if(!string.IsNullOrEmpty(loadcase))
                return $"Factor:{this.factor} to {this.loadcase}";
            else
                return $"Factor:{this.factor} to entire analysis";
        }

        public override bool Equals(object obj)
        {
            var other = obj as GHGravity;
            if (other == null)
                return false;
            // Factors are compared through MathHelpers.isEqual rather than ==. Loadcases use
            // ordinal, case-sensitive comparison, and two nulls count as equal.
            return MathHelpers.isEqual(this.factor, other.factor) && string.Equals(this.loadcase, other.loadcase);
        }

        public override int GetHashCode()
        {
            // A null loadcase adds 0 to the sum.
            return 17 + factor.GetHashCode() * 31 + (loadcase?.GetHashCode() ?? 0) * 31;
        }
    }
}
