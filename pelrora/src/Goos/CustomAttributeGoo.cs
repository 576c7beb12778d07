/*
 * Wraps a LANRITORCustomAttribute as Grasshopper data. Duplicate copies the attribute through
 * getDeepCopy, CastTo hands out the attribute, and CastFrom accepts nothing. Equality and hashing
 * both defer to the attribute, so two goos compare equal exactly when their attributes do.
 */
using Grasshopper.Kernel.Types;
using System;
using pelrora.Common;

using Rhino.Geometry;
using BIMExport.LANRITORModelObjects;

namespace pelrora.Goos
{
    public class CustomAttributeGoo : GH_Goo<LANRITORCustomAttribute>
    {
        public CustomAttributeGoo()
        {
            this.Value = null;
        }

        public CustomAttributeGoo(LANRITORCustomAttribute  customAttribute)
        {
            this.Value = customAttribute;
        }

        public override bool IsValid
        {
            get { return this.Value != null; }
        }

        public override string TypeName
        {
            get
            {
                return "Custom attribute";
            }
        }

        public override string TypeDescription
        {
            get
            {
                return "Defines a custom attribute.";
            }
        }

        public override IGH_Goo Duplicate()
        {
            return new CustomAttributeGoo(this.Value.getDeepCopy<LANRITORCustomAttribute>());
        }

        public override string ToString()
        {
            return this.Value.ToString();
        }

        /// <summary>
        /// Q = object or Q = LANRITORCustomAttribute receives the attribute; a null Value still
        /// returns true, with target set to default.
        /// </summary>
        public override bool CastTo<Q>(ref Q target)
        {
            if (typeof(Q).IsAssignableFrom(typeof(LANRITORCustomAttribute)))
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
            if (!(obj is CustomAttributeGoo)) return false;

            CustomAttributeGoo lhs = obj as CustomAttributeGoo;
            // this.Value must be non-null here, while a null lhs.Value is passed on to the
            // attribute's own Equals.
            return this.Value.Equals(lhs.Value);
        }

        public override int GetHashCode()
        {
            // Hashes the same value that Equals compares, which keeps the two consistent; this
            // needs a non-null Value.
            return this.Value.GetHashCode();
        }

    }
}
