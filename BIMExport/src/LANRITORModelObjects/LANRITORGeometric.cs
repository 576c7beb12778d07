/*
 * Abstract base for named geometric attributes. Its object Equals treats any two LANRITORGeometric
 * instances as equal when their names match ordinally and case-sensitively, while hashing defers
 * to LANRITORAttribute.
 */
namespace BIMExport.LANRITORModelObjects
{
    public abstract class LANRITORGeometric : LANRITORAttribute, LANRITORUniqueIdObject
    {
        // =========================================================
        protected LANRITORGeometric(string name) : base(name)
        {
        }
        public override bool Equals(object obj)
        {
            var other = obj as LANRITORGeometric;
            if (other == null) { return false; }
            return string.Equals(this.name, other.name);
        }
        public override int GetHashCode()
        {
            return (base.GetHashCode());
        }
    }
}
