/*
 * Represents a named Deactivate statement whose identity is its name plus a DeactivateMethod, used
 * for equality, hashing, copying and its text form.
 */
using System;
using BIMExport.Common;
using BIMExport.LANRITORGeometry;

namespace BIMExport.LANRITORModelObjects
{
    /// <summary>
    ///     Represents the Deactivate analysis statement in LANRITOR
    /// </summary>
    public sealed class LANRITORDeactivate : LANRITORAttribute, Copyable
    {
        private DeactivateMethod m_deactivateMethod;

        public LANRITORDeactivate(string name, DeactivateMethod deactivateMethod) : base( name )
        {
            m_deactivateMethod = deactivateMethod;
        }

        /// <summary>
        /// Copy constructor behind deepCopy: the name goes through the base, and the method is
        /// copied across.
        /// </summary>
        private LANRITORDeactivate(LANRITORDeactivate other) : base( other.name ) { m_deactivateMethod = other.deactivateMethod; }
        public DeactivateMethod deactivateMethod => m_deactivateMethod;

        public object deepCopy() { return new LANRITORDeactivate( this ); }

        public override bool Equals(object obj)
        {
            var deactiv = obj as LANRITORDeactivate;
            if (deactiv == null)
                return false;

            // A differing method rejects the match before the base name comparison runs.
            if (deactivateMethod != deactiv.deactivateMethod)
                return false;

            return base.Equals( deactiv ) && deactivateMethod == deactiv.deactivateMethod;
        }

        /// <summary>
        /// Mixes the base hash with the method, so statements with equal names but different
        /// methods usually hash apart.
        /// </summary>
        public override int GetHashCode() { return 17 + base.GetHashCode() * 31 + deactivateMethod.GetHashCode() * 31; }

        public override string ToString() { return $"Deactivate ({deactivateMethod}) {name}"; }
    }
}
