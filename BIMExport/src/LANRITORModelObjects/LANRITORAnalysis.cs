/*
 * Holds one analysis: a validated name, an ordered list of loadcases whose names are unique
 * ignoring case, a gravity flag, and an id that stays -1 until setId is called. Within this class,
 * loadcases are added only through addLoadcase, which the copy constructor also uses, so the
 * uniqueness rule holds for copies too. Equality and hashing cover the name, the gravity flag and
 * the loadcases, but not the id, so two analyses with different ids can still compare equal.
 */
using System.Linq;
using System.Collections.Generic;
using BIMExport.Common;

namespace BIMExport.LANRITORModelObjects
{
    public sealed class LANRITORAnalysis : LANRITORUniqueIdObject, System.IEquatable<LANRITORAnalysis>, Copyable
    {
        /// <summary>
        /// Starts with a letter, so it passes the constructor's name check.
        /// </summary>
        public const string DEFAULT_ANALYSIS_NAME = "Analysis 1";

        private List<LANRITORLoadcase> m_loadcases = new List<LANRITORLoadcase>();
        private string m_name;
        private bool m_gravity;
        /// <summary>
        /// -1 until setId is called; not copied by deepCopy and not part of Equals or GetHashCode.
        /// </summary>
        private int m_id = -1;

        // =========================================================
        internal LANRITORAnalysis(string name)
        {
            // IsNullOrEmpty is tested first, so First() never runs on an empty string; "1st run"
            // throws while "Run 1" is accepted.
            if (string.IsNullOrEmpty(name) || char.IsDigit(name.First()))
            {
                throw new RestrictedByLANRITORException("Analysis names cannot be empty or start with a number");
            }
            m_name = name;
        }
        // ---------------------------------------------------------
        private LANRITORAnalysis(LANRITORAnalysis other)
        {
            this.m_name = other.name;
            // Each loadcase is deep-copied and re-added through addLoadcase in the original order,
            // so the copy holds its own loadcase objects; the id is not copied and stays -1.
            foreach (var lc in other.loadcases)
            {
                addLoadcase((LANRITORLoadcase)lc.deepCopy());
            }
            m_gravity = other.hasGravity;
        }
        // =========================================================
        // Properties
        // ---------------------------------------------------------
        public int id
        {
            get { return m_id; }
        }
        // ---------------------------------------------------------
        public string name
        {
            get { return m_name; }
        }
        // ---------------------------------------------------------
        public IReadOnlyList<LANRITORLoadcase> loadcases
        {
            get { return m_loadcases; }
        }
        // ---------------------------------------------------------
        public bool hasGravity
        {
            get { return m_gravity; }
        }
        // ---------------------------------------------------------
        public void setId(int id)
        {
            this.m_id = id;
        }
        // ---------------------------------------------------------
        internal void addLoadcase(LANRITORLoadcase loadcase)
        {
            // analysis cant have two loads with the same name
            if (!loadcases.Any(lc => string.Equals(lc.name, loadcase.name, System.StringComparison.InvariantCultureIgnoreCase)))
            {
                m_loadcases.Add(loadcase);
            }
            else
            {
                // The comparison uses the invariant culture and ignores case, so "Dead" and "DEAD"
                // collide; the list is unchanged when this throws.
                throw new RestrictedByLANRITORException("Loadcase names within an analysis must be unique");
            }
        }
        // ---------------------------------------------------------
        internal int getLoadcaseIndex(string loadcase)
        {
            // Linear search using the same case-insensitive rule as addLoadcase; returns the
            // position of the first match, or -1 when no name matches, including on an empty list.
            for (int i = 0; i < m_loadcases.Count; ++i)
            {
                if (string.Equals(m_loadcases[i].name, loadcase, System.StringComparison.InvariantCultureIgnoreCase))
                {
                    return i;
                }
            }
            return -1;
        }
        // ---------------------------------------------------------
        internal int getLoadcaseIndex(LANRITORLoadcase loadcase)
        {
            // Matches by name only, so a different loadcase object with the same name gets the
            // same index.
            return getLoadcaseIndex(loadcase.name);
        }
        // ---------------------------------------------------------
        public void addGravity()
        {
            m_gravity = true;
        }
        // ---------------------------------------------------------
        public void removeGravity()
        {
            m_gravity = false;
        }
        // =========================================================
        // Methods
        // ---------------------------------------------------------
        public bool Equals(LANRITORAnalysis other)
        {
            // The count check comes first, then every loadcase here must be found in other through
            // loadcase equality, so order does not matter: [A,B] equals [B,A].
            if (this.loadcases.Count != other.loadcases.Count)
            {
                return false;
            }
            foreach (var l in this.loadcases)
            {
                if (!other.loadcases.Contains(l))
                {
                    return false;
                }
            }
            // The analysis name is compared ordinally and case-sensitively, unlike loadcase names.
            return this.name.Equals(other.name) && this.hasGravity == other.hasGravity;
        }
        // ---------------------------------------------------------
        public override bool Equals(object obj)
        {
            var other = obj as LANRITORAnalysis;
            if (other == null) return false;
            return Equals(other);
        }
        // ---------------------------------------------------------
        public override int GetHashCode()
        {
            int hash = 17;
            hash = hash + name.GetHashCode() * 31;

            // Loadcase hashes are summed, so the result does not depend on their order, which
            // matches the order-free Equals.
            foreach (var l in this.loadcases)
            {
                hash += l.GetHashCode() * 31;
            }

            return (hash * this.hasGravity.GetHashCode() * 31);
        }
        // ---------------------------------------------------------
        public override string ToString()
        {
            // The name is followed by a colon, then one loadcase per line, joined with CRLF.
            var lcs = string.Join("\r\n", loadcases.Select(l => l.ToString()));
            return name + ":\r\n" + lcs;
        }
        // ---------------------------------------------------------
        public object deepCopy()
        {
            // The private copy constructor does the deep work, including the per-loadcase copies.
            return new LANRITORAnalysis(this);
        }
    }
}
