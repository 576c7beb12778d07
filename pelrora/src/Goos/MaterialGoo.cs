/*
 * Wraps a LANRITORMaterial for Grasshopper together with an optional analysis name. Duplicate and
 * ToString both allow a null Value, giving a goo with a null material or the text "Null Material".
 * Equality needs equal materials and equal analysis names, and the hash combines the same two
 * parts.
 */
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using System;
using pelrora.Common;

using RH = Rhino;
using Rhino.Geometry;
using BIMExport.LANRITORModelObjects;

namespace pelrora.Goos
{
    public class MaterialGoo : GH_Goo<LANRITORMaterial>
    {
        /// <summary>
        /// Null when no name is given; both Equals and GetHashCode treat null as an ordinary value.
        /// </summary>
        private string m_analysis;

        public MaterialGoo()
        {
            this.Value = null;
        }

        public MaterialGoo(LANRITORMaterial material, string analysis=null)
        {
            this.Value = material;
            this.m_analysis = analysis;
        }

        public string analysis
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
                return "Material";
            }
        }

        public override string TypeDescription
        {
            get
            {
                return "Defines a material.";
            }
        }

        public override IGH_Goo Duplicate()
        {
            // The material is deep-copied and the analysis name is passed on.
            return new MaterialGoo(this.Value == null ? null : this.Value.getDeepCopy<LANRITORMaterial>(), this.m_analysis);
        }

        public override string ToString()
        {
            return this.Value == null ? "Null Material" : this.Value.ToString();
        }

        /// <summary>
        /// Q = object or Q = LANRITORMaterial receives the material; a null Value still returns
        /// true, with target set to default.
        /// </summary>
        public override bool CastTo<Q>(ref Q target)
        {
            if (typeof(Q).IsAssignableFrom(typeof(LANRITORMaterial)))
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
            if (!(obj is MaterialGoo)) return false;

            MaterialGoo lhs = obj as MaterialGoo;
            // The static String.Equals accepts nulls, so two goos without an analysis name match
            // on that part. Unlike Duplicate, this needs a non-null this.Value.
            return this.Value.Equals(lhs.Value) && String.Equals(this.analysis, lhs.analysis);
        }

        public override int GetHashCode()
        {
            // For example, a material hash of 1 with a null analysis gives 17 + 31 + 0 = 48, and
            // an analysis hash of 2 would add 62, for 110.
            return 17 + this.Value.GetHashCode() * 31 + (this.analysis?.GetHashCode() ?? 0) * 31;
        }
    }
}
