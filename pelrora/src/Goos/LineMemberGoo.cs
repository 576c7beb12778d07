/*
 * Wraps a GHLineMember for Grasshopper together with a separate Rhino curve, the id of the
 * component that made it and a modification stamp. Duplicate builds a fresh GHLineMember from the
 * current member's parts and copies the Rhino curve. CastTo returns either the member or a
 * GH_Curve around the stored curve, trying them in that order. CastFrom takes only a GHLineMember
 * and replaces Value, while the curve, id and stamp keep their old values. ToString reports the
 * type name, not the member.
 */
using System;
using Grasshopper;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;

using Rhino;
using Rhino.Geometry;

using pelrora.Properties;
using pelrora.Common;
using pelrora.DataModels;

namespace pelrora.Goos
{
    public class LineMemberGoo : GH_Goo<GHLineMember>, IModificationAwareGoo
    {
        /// <summary>
        /// Set only by the constructor; CastFrom replaces Value but leaves this curve as it was.
        /// </summary>
        private Curve m_rhinoCurve;
        private Guid m_componentId;
        private long m_lastModified;

        public LineMemberGoo()
        {
            this.Value = null;
        }

        public LineMemberGoo(GHLineMember lineMember, Curve rhinoCurve, Guid instanceGuid, long lastModified)
        {
            this.Value = lineMember;
            this.m_rhinoCurve = rhinoCurve;
            this.m_componentId = instanceGuid;
            this.m_lastModified = lastModified;
        }

        /// <summary>
        /// Returns the stored curve itself, not a copy, so a caller that edits it changes this goo.
        /// </summary>
        public Curve rhinoCurve
        {
            get
            {
                return m_rhinoCurve;
            }
        }

        public Guid componentId
        {
            get
            {
                return this.m_componentId;
            }
        }

        public long lastModified
        {
            get
            {
                return this.m_lastModified;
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
                return "Line member";
            }
        }

        public override string TypeDescription
        {
            get
            {
                return "Defines a structural line member with all of its attributes.";
            }
        }

        public BoundingBox ClippingBox
        {
            get { return BoundingBox.Empty; }
        }


        public override IGH_Goo Duplicate()
        {
            // A new member is built from the same curve, material, section, mesh, attribute and
            // group references. Only the Rhino curve is duplicated, and a null m_rhinoCurve stays
            // null.
            return new LineMemberGoo(new GHLineMember(this.Value.curve, this.Value.materials, this.Value.sections, this.Value.mesh, this.Value.customAttributes, this.Value.groupNames), 
                this.m_rhinoCurve?.DuplicateCurve(), this.m_componentId, this.m_lastModified);
        }

        /// <summary>
        /// TypeName is the fixed text "Line member", so every line member prints the same text
        /// whatever its Value, and a null Value prints without error.
        /// </summary>
        public override string ToString()
        {
            return this.TypeName.ToString();
        }

        public override bool CastTo<Q>(ref Q target)
        {
            // Order matters here: object can hold both a GHLineMember and a GH_Curve, so Q =
            // object takes this branch and receives the member.
            if (typeof(Q).IsAssignableFrom(typeof(GHLineMember)))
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
            else if (typeof(Q).IsAssignableFrom(typeof(GH_Curve)))
            {
                if (this.Value == null)
                {
                    target = default;
                }
                else
                {
                    // The GH_Curve is built around m_rhinoCurve, not Value.curve. The branch tests
                    // Value, not the curve, so the curve itself is not checked.
                    target = (Q)(object)new GH_Curve(this.m_rhinoCurve);
                }
                return true;

            }
            target = default;
            return false;
        }

        public override bool CastFrom(object source)
        {
            if (source == null)
            {
                return false;
            }
            // A GHLineMember replaces Value, and the other fields stay untouched. On a goo built
            // with the parameterless constructor, they therefore remain a null curve, Guid.Empty
            // and 0.
            if (source is GHLineMember)
            {
                this.Value = (GHLineMember)source;
                return true;
            }
            return false;
        }

        public void DrawViewportWires(GH_PreviewWireArgs args)
        {
    
        }

        public void DrawViewportMeshes(GH_PreviewMeshArgs args)
        {
    
        }
    }

}
