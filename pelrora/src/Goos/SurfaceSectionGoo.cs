/*
 * Wraps a LANRITORGeometricSurface for Grasshopper together with an optional analysis name.
 * Duplicate copies the surface through getDeepCopy and keeps the name, CastTo hands out the
 * surface, and CastFrom accepts nothing. Equality and hashing both use the surface and the name.
 */
using BIMExport.LANRITORModelObjects;
using Grasshopper.Kernel.Types;
using pelrora.Common;
using System;

namespace pelrora.Goos
{
    public class SurfaceSectionGoo: GH_Goo<LANRITORGeometricSurface>
    {
        /// <summary>
        /// Null when omitted; Equals treats two nulls as a match, and the hash counts null as 0.
        /// </summary>
        private string m_analysis;

        public SurfaceSectionGoo()
        {
            this.Value = null;
        }

        public SurfaceSectionGoo(LANRITORGeometricSurface surfaceGeometricAttribute, string analysis = null)
        {
            this.Value = surfaceGeometricAttribute;
            this.m_analysis = analysis;
        }

        public String analysis
        {
            get
            {
                return this.m_analysis;
            }
        }

        public override bool IsValid
        {
            get { return this.Value != null; }
        }

        public override string TypeName
        {
            get
            {
                return "Surface section";
            }
        }

        public override string TypeDescription
        {
            get
            {
                return "Defines a surface section.";
            }
        }
        public override IGH_Goo Duplicate()
        {
            // The section is deep-copied and the analysis name is carried over.
            return new SurfaceSectionGoo(this.Value.getDeepCopy<LANRITORGeometricSurface>(), this.m_analysis);
        }

        public override string ToString()
        {
            return this.Value.ToString();
        }

        public override bool CastTo<Q>(ref Q target)
        {
            // Q = object or Q = LANRITORGeometricSurface receives the surface; a null Value still
            // returns true, with target set to default.
            if (typeof(Q).IsAssignableFrom(typeof(LANRITORGeometricSurface)))
            {
                if (this.Value == null)
                {
                    target = default;
                }
                else
                {
                    target = (Q)(object)this.Value;
                }

                return true;
            }
            target = default;
            return false;
        }

        public override bool CastFrom(object source)
        {
            return false;
        }

        public override bool Equals(object obj)
        {
            // If the passed object is null or not the same type, return false.
            if (!(obj is SurfaceSectionGoo)) return false;

            SurfaceSectionGoo lhs = obj as SurfaceSectionGoo;
            // The static String.Equals accepts nulls, so two unnamed goos match on the name.
            // this.Value must be non-null.
            return this.Value.Equals(lhs.Value) && String.Equals(this.analysis, lhs.analysis);
        }

        public override int GetHashCode()
        {
            // For example, a surface hash of 3 with a null name gives 17 + 93 + 0 = 110.
            return 17 + this.Value.GetHashCode() * 31 + (this.m_analysis?.GetHashCode() ?? 0) * 31;
        }

    }
}
