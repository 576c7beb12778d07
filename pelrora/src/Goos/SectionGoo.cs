/*
 * Wraps a LANRITORSection for Grasshopper together with an optional analysis name and two offsets,
 * ez and ey, both 0 by default. Duplicate copies the section through getDeepCopy and keeps the
 * name and both offsets, CastTo hands out the section, and CastFrom accepts nothing. Equality
 * needs both offsets to pass MathHelpers.isEqual, equal analysis names and equal sections, and the
 * hash combines all four parts.
 */
using System;

using Grasshopper;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;

using Rhino;
using Rhino.Geometry;
using BIMExport;
using BIMExport.LANRITORModelObjects;
using pelrora.Common;

namespace pelrora.Goos
{
    public class SectionGoo : GH_Goo<LANRITORSection>, IEquatable<SectionGoo>
    {
        private string m_analysis;
        private double m_ez;
        private double m_ey;

        public SectionGoo()
        {
            this.Value = null;
        }

        /// <summary>
        /// The constructor takes ez before ey, so positional callers must keep that order. For
        /// example, new SectionGoo(s, null, 1, 2) sets ez to 1 and ey to 2.
        /// </summary>
        public SectionGoo(LANRITORSection section, string analysis = null, double ez=0, double ey = 0)
        {
            this.Value = section;
            this.m_analysis = analysis;
            this.m_ey = ey;
            this.m_ez = ez;
        }

        public string analysis
        {
            get
            {
                return this.m_analysis;
            }
        }

        public double ez
        {
            get
            {
                return this.m_ez;
            }
        }
        public double ey
        {
            get
            {
                return this.m_ey;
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
                return "Section";
            }
        }

        public override string TypeDescription
        {
            get
            {
                return "Defines a section.";
            }
        }

        public override IGH_Goo Duplicate()
        {
            // The section is deep copied; the analysis name and both offsets are carried over.
            return new SectionGoo(this.Value.getDeepCopy<LANRITORSection>(), this.m_analysis, this.m_ez, this.m_ey);
        }

        public override string ToString()
        {
            return this.Value.ToString();
        }

        /// <summary>
        /// Q = object or Q = LANRITORSection receives the section; a null Value still returns true,
        /// with target set to default.
        /// </summary>
        public override bool CastTo<Q>(ref Q target)
        {
            if (typeof(Q).IsAssignableFrom(typeof(LANRITORSection)))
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

        public bool Equals(SectionGoo other)
        {
            // The offsets are compared first, through MathHelpers.isEqual rather than ==. Both
            // other and this.Value must be non-null.
            return MathHelpers.isEqual(this.m_ey, other.m_ey) && MathHelpers.isEqual(this.m_ez, other.m_ez) &&
                String.Equals(this.analysis, other.analysis) && this.Value.Equals(other.Value);
        }

        public override bool Equals(object obj)
        {
            // Check if other is null
            var other = obj as SectionGoo;
            if (other is null)
            {
                return false;
            }

            return this.Equals(other);
        }

        public override int GetHashCode()
        {
            // For example, a section hash of 1 with a null analysis and both offsets at 0.0, whose
            // double hash is 0, gives 17 + 31 = 48.
            return 17 + this.Value.GetHashCode() * 31 + (this.m_analysis?.GetHashCode() ?? 0) * 31 +
                this.m_ey.GetHashCode() * 31 + this.m_ez.GetHashCode() * 31;
        }


    }
} 
