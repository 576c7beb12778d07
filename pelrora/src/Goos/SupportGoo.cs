/*
 * Wraps a LANRITORSupport for Grasshopper with nothing else attached. Duplicate copies it through
 * getDeepCopy, CastTo hands out the support, CastFrom accepts nothing, and Equals compares the
 * wrapped supports.
 */
using Grasshopper.Kernel.Types;
using System;
using pelrora.Common;

using Rhino.Geometry;
using BIMExport.LANRITORModelObjects;

namespace pelrora.Goos
{
    public class SupportGoo : GH_Goo<LANRITORSupport>
    {
        public SupportGoo()
        {
            this.Value = null;
        }

        /// <summary>
        /// The argument is stored as is, and the goo counts as valid when it is non-null.
        /// </summary>
        public SupportGoo(LANRITORSupport load)
        {
            this.Value = load;
        }

        public override bool IsValid
        {
            get { return this.Value != null; }
        }

        public override string TypeName
        {
            get
            {
                return "Support";
            }
        }

        public override string TypeDescription
        {
            get
            {
                return "Defines a support.";
            }
        }

        public override IGH_Goo Duplicate()
        {
            return new SupportGoo(this.Value.getDeepCopy<LANRITORSupport>());
        }

        public override string ToString()
        {
            // Value must be non-null, or this call throws a NullReferenceException.
            return this.Value.ToString();
        }

        public override bool CastTo<Q>(ref Q target)
        {
            // Q = object or Q = LANRITORSupport receives the support; a null Value still returns
            // true, with target set to default.
            if (typeof(Q).IsAssignableFrom(typeof(LANRITORSupport)))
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
            if (!(obj is SupportGoo)) return false;

            SupportGoo lhs = obj as SupportGoo;
            // Equality is judged by the support's own Equals, and this.Value must be non-null.
            return this.Value.Equals(lhs.Value);
        }

        public override int GetHashCode()
        {
            // The hash comes from the base implementation and does not read the support, so it
            // also works on an empty goo.
            return base.GetHashCode();
        }

    }
}
