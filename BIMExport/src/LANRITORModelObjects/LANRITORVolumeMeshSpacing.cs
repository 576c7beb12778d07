/*
 * Volume mesh spacing of one of two kinds: Automatic, with a transition-pattern flag, or
 * Divisions, with positive counts along X, Y and Z. Which fields matter depends on the kind, and
 * Equals, GetHashCode, ToString and deepCopy all branch on it, with Equals, GetHashCode and
 * deepCopy throwing for any other VolumeMeshSpacing value. Fields are set only in the
 * constructors, so a spacing does not change after it is built.
 */
using System;

namespace BIMExport.LANRITORModelObjects
{
    public sealed class LANRITORVolumeMeshSpacing : Copyable
    {
        private VolumeMeshSpacing m_type;
        private int m_divisionsX;
        private int m_divisionsY;
        private int m_divisionsZ;
        private bool m_allowTransitionPattern;

        // =========================================================
        // Constructors
        // ---------------------------------------------------------
        public LANRITORVolumeMeshSpacing(bool allowTransitionPattern = false)
        {
            // Automatic leaves all three division counts at 0.
            m_type = VolumeMeshSpacing.Automatic;
            m_allowTransitionPattern = allowTransitionPattern;
        }
        // ---------------------------------------------------------
        public LANRITORVolumeMeshSpacing(int divisionsX, int divisionsY, int divisionsZ)
        {
            // The type is set before the counts are validated; any count of 0 or less throws, as
            // with (4, 0, 2), and allowTransitionPattern stays false for this kind.
            m_type = VolumeMeshSpacing.Divisions;
            if (divisionsX <= 0 || divisionsY <= 0 || divisionsZ <= 0)
            {
                throw new ArgumentException("Divisions must be a positive number.");
            }
            m_divisionsX = divisionsX;
            m_divisionsY = divisionsY;
            m_divisionsZ = divisionsZ;
        }
        // =========================================================
        // Properties
        // ---------------------------------------------------------
        public int divisionsX
        {
            get { return m_divisionsX; }
        }
        // ---------------------------------------------------------
        public int divisionsY
        {
            get { return m_divisionsY; }
        }
        // ---------------------------------------------------------
        public int divisionsZ
        {
            get { return m_divisionsZ; }
        }
        // ---------------------------------------------------------
        public bool allowTransitionPattern
        {
            get { return m_allowTransitionPattern; }
        }
        // ---------------------------------------------------------
        internal VolumeMeshSpacing type
        {
            get { return m_type; }
        }

        // =========================================================
        // Methods
        // ---------------------------------------------------------
        public override bool Equals(object obj)
        {
            var other = obj as LANRITORVolumeMeshSpacing;
            if (other == null) { return false; }
            // Different kinds are never equal; within a kind only its own fields are compared, so
            // Automatic ignores the counts and Divisions ignores the flag.
            if (type != other.type) { return false; }
            if (type == VolumeMeshSpacing.Automatic)
            {
                return allowTransitionPattern == other.allowTransitionPattern;
            }
            else if (type == VolumeMeshSpacing.Divisions)
            {
                return divisionsX == other.divisionsX && divisionsY == other.divisionsY && divisionsZ == other.divisionsZ;
            }
            throw new Exception("Unexpected spacing type.");
        }
        // ---------------------------------------------------------
        public override int GetHashCode()
        {
            int hash = 17;
            // The flag and the type always feed the hash, and the counts are added only for
            // Divisions, each times 31, so (1,2,3) and (3,2,1) hash alike while Equals still tells
            // them apart.
            hash = hash + allowTransitionPattern.GetHashCode() * 31;
            hash = hash + ((int)type) * 31;
            if (type == VolumeMeshSpacing.Divisions)
            {
                hash = hash + divisionsX * 31 + divisionsY * 31 + divisionsZ * 31;
            }
            else if (type != VolumeMeshSpacing.Automatic)
            {
                throw new Exception("Unexpected spacing type.");
            }
            return hash;
        }
        // ---------------------------------------------------------
        public override string ToString()
        {
            var str = type.ToString();
            // Gives "Automatic allowTransPattern: False" or "Divisions divX:2 divY:3 divZ:4".
            if (type == VolumeMeshSpacing.Automatic)
            {
                str += String.Format(" allowTransPattern: {0}", allowTransitionPattern);                
            }
            else if (type == VolumeMeshSpacing.Divisions)
            {
                str += String.Format(" divX:{0} divY:{1} divZ:{2}", divisionsX, divisionsY, divisionsZ);
            }
            return str;
        }
        // ---------------------------------------------------------
        public static LANRITORVolumeMeshSpacing Default
        {
            // Returns a new Automatic spacing, without a transition pattern, on each access.
            get { return new LANRITORVolumeMeshSpacing(); }
        }
        // ---------------------------------------------------------
        public object deepCopy()
        {
            // Rebuilds through the public constructors, so a Divisions copy is validated again and
            // an Automatic copy keeps its flag.
            if (type == VolumeMeshSpacing.Automatic)
            {
                return new LANRITORVolumeMeshSpacing(allowTransitionPattern);
            }
            else if (type == VolumeMeshSpacing.Divisions)
            {
                return new LANRITORVolumeMeshSpacing(divisionsX, divisionsY, divisionsZ);
            }
            throw new Exception("Unexpected spacing type.");
        }
    }
}
