/*
 * Marks a geometric line that carries a section name but a null section object; equality and
 * hashing come from the base class, and the type check limits equality to other instances of this
 * class.
 */
using System;

namespace BIMExport.LANRITORModelObjects
{
    public sealed class LANRITORGeometricEmpty : LANRITORGeometricLine, IEquatable<LANRITORGeometricEmpty>
    {
        public LANRITORGeometricEmpty(string sectionName) :
            base(sectionName, (LANRITORSection)null)
        { }

        public bool Equals(LANRITORGeometricEmpty other)
        {
            return base.Equals(other as object);
        }

        public override bool Equals(object obj)
        {
            // Any object that is not of this exact type, including a plain base-class line,
            // compares unequal.
            var other = obj as LANRITORGeometricEmpty;
            if (other == null)
            {
                return false;
            }
            return Equals(other);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
    }
}
