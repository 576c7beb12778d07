/*
 * Wraps a LANRITORReferredAttribute as Grasshopper data. Duplicate and ToString both handle a null
 * Value, the first by returning an empty goo and the second by printing "Null". CastTo hands out
 * the attribute, CastFrom accepts nothing, and equality and hashing defer to the attribute.
 */
using Grasshopper.Kernel.Types;
using System;
using pelrora.Common;

using Rhino.Geometry;
using BIMExport.LANRITORModelObjects;

namespace pelrora.Goos
{
    public class ReferredAttributeGoo : GH_Goo<LANRITORReferredAttribute>
    {
        public ReferredAttributeGoo()
        {
            this.Value = null;
        }

        public ReferredAttributeGoo(LANRITORReferredAttribute referredAttribute)
        {
            this.Value = referredAttribute;
        }

        public override bool IsValid
        {
            get { return this.Value != null; }
        }

        public override string TypeName
        {
            get
            {
                return "Referred attribute";
            }
        }

        public override string TypeDescription
        {
            get
            {
                return "Describes an attribute referred by name and type.";
            }
        }

        public override IGH_Goo Duplicate()
        {
            // Returning a new empty goo avoids calling getDeepCopy on null, so the duplicate of an
            // empty goo stays empty and invalid.
            if (this.Value == null) return new ReferredAttributeGoo();
            return new ReferredAttributeGoo(this.Value.getDeepCopy<LANRITORReferredAttribute>());
        }

        public override string ToString()
        {
            return this.Value == null ? "Null" : this.Value.ToString();
        }

        public override bool CastTo<Q>(ref Q target)
        {
            // Q = object or Q = LANRITORReferredAttribute receives the attribute; a null Value
            // still returns true, with target set to default.
            if (typeof(Q).IsAssignableFrom(typeof(LANRITORReferredAttribute)))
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
            if (!(obj is ReferredAttributeGoo)) return false;

            ReferredAttributeGoo lhs = obj as ReferredAttributeGoo;
            // Unlike Duplicate and ToString, this needs a non-null this.Value.
            return this.Value.Equals(lhs.Value);
        }

        public override int GetHashCode()
        {
            // Hashes the same value that Equals compares, and likewise needs a non-null Value.
            return this.Value.GetHashCode();
        }

    }
}
