
/*
 * Represents a named Activate statement that compares, hashes and copies by its name through
 * LANRITORAttribute.
 */
namespace BIMExport.LANRITORModelObjects
{
    /// <summary>
    ///     Represents the Activate analysis statement in LANRITOR
    /// </summary>
    public sealed class LANRITORActivate : LANRITORAttribute, Copyable
    {
        public LANRITORActivate(string name) : base( name ) { }

        private LANRITORActivate(LANRITORActivate other) : base( other.name ) { }

        public object deepCopy() { return new LANRITORActivate( this ); }

        public override bool Equals(object obj)
        {
            var activ = obj as LANRITORActivate;
            // Only another LANRITORActivate can match, so a LANRITORDeactivate with the same name
            // stays unequal.
            if (activ == null)
                return false;

            return base.Equals( activ );
        }

        public override int GetHashCode() { return base.GetHashCode(); }

        public override string ToString() { return "Activate " + name; }
    }
}
