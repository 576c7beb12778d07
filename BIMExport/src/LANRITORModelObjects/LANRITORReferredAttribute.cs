/*
 * Attribute that refers to something by a name and a type string, with optional script text that
 * is sanitised through GlobalHelpers.getSanitisedLanritorScript when the object is constructed.
 * Equality and hashing cover the name, the type and the sanitised text, while ToString shows only
 * the name and the type.
 */
using System;

namespace BIMExport.LANRITORModelObjects
{
    public sealed class LANRITORReferredAttribute : LANRITORAttribute, Copyable
    {
        private string m_type;
        private string m_assignmentLANRITOR = null;

        // =========================================================
        // Constructors
        // ---------------------------------------------------------
        public LANRITORReferredAttribute(string name, string type, string assignmentLANRITOR = null)
            : base(name)
        {
            // Name and type must both be non-empty, and this runs after the base constructor has
            // already taken the name; assignmentLANRITOR may be null.
            if (string.IsNullOrEmpty(name) || string.IsNullOrEmpty(type))
            {
                throw new ArgumentException("Name or type cannot be null or empty.");
            }
            this.m_type = type;
            // Holds whatever getSanitisedLanritorScript returns, not the raw argument.
            m_assignmentLANRITOR = GlobalHelpers.getSanitisedLanritorScript(assignmentLANRITOR);
        }
        // =========================================================
        // Properties
        // ---------------------------------------------------------
        public string type
        {
            get { return m_type; }
        }
        // ---------------------------------------------------------
        public string assignmentLANRITOR
        {
            get { return m_assignmentLANRITOR; }
        }

        // =========================================================
        // Methods
        // ---------------------------------------------------------
        public object deepCopy()
        {
            // Passes the already sanitised text back through the constructor, so it goes through
            // sanitising a second time.
            return new LANRITORReferredAttribute(name, type, assignmentLANRITOR);
        }
        // ---------------------------------------------------------
        public override bool Equals(object obj)
        {
            var other = obj as LANRITORReferredAttribute;
            if (other == null) return false;
            // Name and type are compared ordinally and case-sensitively; string.Equals treats two
            // null scripts as equal.
            return name.Equals(other.name) && type.Equals(other.type) && string.Equals(assignmentLANRITOR, other.assignmentLANRITOR);
        }
        // ---------------------------------------------------------
        public override int GetHashCode()
        {
            // A null script adds 0, matching Equals, where two nulls are equal.
            return (17 + name.GetHashCode() * 31 + type.GetHashCode() * 31 + (assignmentLANRITOR?.GetHashCode() ?? 0) * 31);
        }
        // ---------------------------------------------------------
        public override string ToString()
        {
            return string.Format("{0} {1}", name, type);
        }
    }
}
