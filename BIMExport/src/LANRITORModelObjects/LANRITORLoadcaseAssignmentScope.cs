/*
 * Describes which loadcases an assignment applies to: a range from one loadcase to another or to
 * the end of the analysis, an explicit list, or every loadcase of one named analysis. Each kind
 * implements the abstract deepCopy and its own equality, hashing and text form. Equals casts to
 * its own type, so scopes of different kinds never compare equal.
 */
using System.Collections.Generic;
using System.Linq;

namespace BIMExport.LANRITORModelObjects
{
    /// <summary>
    ///     Represents a Load Case Assignment Range in LANRITOR
    /// </summary>
    public class LANRITORLoadcaseAssignmentScopeRange : LANRITORLoadcaseAssignmentScope
    {
        private string m_fromLoadcase;
        private string m_toLoadcase;

        /// <summary>
        /// One argument means the range runs until the end of the analysis.
        /// </summary>
        public LANRITORLoadcaseAssignmentScopeRange(string fromLoadcase)
            : this( fromLoadcase, null )
        {
        }

        public LANRITORLoadcaseAssignmentScopeRange(string fromLoadcase, string toLoadcase)
        {
            m_fromLoadcase = fromLoadcase;
            m_toLoadcase = toLoadcase;
        }

        internal string fromLoadcase => m_fromLoadcase;
        internal string toLoadcase => m_toLoadcase;
        /// <summary>
        /// Both null and an empty string for toLoadcase select the open-ended form.
        /// </summary>
        internal bool isUntilTheEndOfAnalysis => string.IsNullOrEmpty( toLoadcase );

        public override object deepCopy() { return new LANRITORLoadcaseAssignmentScopeRange( fromLoadcase, toLoadcase ); }

        public override bool Equals(object obj)
        {
            var scope = obj as LANRITORLoadcaseAssignmentScopeRange;
            if (scope == null)
            {
                return false;
            }

            return string.Equals( fromLoadcase, scope.fromLoadcase ) && string.Equals( toLoadcase, scope.toLoadcase );
        }

        public override int GetHashCode()
        {
            // fromLoadcase must be non-null here, and a null toLoadcase adds 0.
            return 17 + fromLoadcase.GetHashCode() * 31 + ( toLoadcase == null ? 0 : toLoadcase.GetHashCode() ) * 31;
        }

        public override string ToString()
        {
            return $"Range of loadcases: from {fromLoadcase} " + ( isUntilTheEndOfAnalysis
                                                                       ? "until the end of analysis"
                                                                       : "to " + toLoadcase );
        }
    }

    public class LANRITORLoadcaseAssignmentScopeSpecific : LANRITORLoadcaseAssignmentScope
    {
        private string[] m_loadcases;

        /// <summary>
        /// Copies the sequence into an array and goes through the params constructor, which checks
        /// that it is not empty.
        /// </summary>
        public LANRITORLoadcaseAssignmentScopeSpecific(IEnumerable<string> loadcases) : this( loadcases.ToArray() ) { }

        public LANRITORLoadcaseAssignmentScopeSpecific(string loadcase) : this( new string[] { loadcase } ) { }

        /// <summary>
        /// Stores its own copy of the array, so later edits to the caller's array do not show here.
        /// </summary>
        public LANRITORLoadcaseAssignmentScopeSpecific(params string[] loadcases)
        {
            if (loadcases.Any() == false)
            {
                throw new System.ArgumentException("At least one loadcase must be specified.");
            }

            m_loadcases = loadcases.ToArray();
        }

        internal IEnumerable<string> loadcases => m_loadcases;

        public override object deepCopy() { return new LANRITORLoadcaseAssignmentScopeSpecific( loadcases.ToArray() ); }

        public override bool Equals(object obj)
        {
            var scope = obj as LANRITORLoadcaseAssignmentScopeSpecific;
            if (scope == null)
            {
                return false;
            }

            if (loadcases.Count() != scope.loadcases.Count())
            {
                return false;
            }

            // Order is ignored and names compare case-insensitively under the invariant culture,
            // so {A,b} equals {B,a}.
            foreach (var loadcase in loadcases)
            {
                if (scope.loadcases.Contains( loadcase, System.StringComparer.InvariantCultureIgnoreCase ) ==
                    false)
                {
                    return false;
                }
            }

            return true;
        }

        public override int GetHashCode()
        {
            // Summing makes the hash independent of order, and the case-insensitive comparer keeps
            // it in step with Equals. A null entry adds 0.
            var hash = 17;
            foreach (var loadcase in loadcases)
            {
                hash += ( loadcase == null ? 0 : System.StringComparer.InvariantCultureIgnoreCase.GetHashCode( loadcase ) ) * 31;
            }

            return hash;
        }

        /// <summary>
        /// Names are joined with commas and no spaces, in stored order.
        /// </summary>
        public override string ToString() { return "Specific loadcases: " + string.Join( ",", loadcases ); }
    }

    public class LANRITORLoadcaseAssignmentScopeAll : LANRITORLoadcaseAssignmentScope
    {
        private string m_analysis;

        public LANRITORLoadcaseAssignmentScopeAll(string analysis)
        {
            // Rejects null and empty names, which keeps GetHashCode from hitting a null.
            if (string.IsNullOrEmpty( analysis ))
            {
                throw new System.ArgumentException("Cannot have an empty analysis name.");
            }

            m_analysis = analysis;
        }

        internal string analysis => m_analysis;

        public override object deepCopy() { return new LANRITORLoadcaseAssignmentScopeAll( this.analysis ); }

        public override bool Equals(object obj)
        {
            var scope = obj as LANRITORLoadcaseAssignmentScopeAll;

            if (scope == null)
            {
                return false;
            }

            // Unlike the specific list, the analysis name compares case-sensitively.
            return string.Equals( this.analysis, scope.analysis );
        }

        public override int GetHashCode() { return 17 + this.analysis.GetHashCode() * 31; }

        public override string ToString() { return "All loadcases in analysis " + this.analysis; }
    }

    /// <summary>
    ///     Loadcase assignments are marked with a line in LANRITOR that dictates what loadcases this assignment belongs to. This is
    ///     the interface for those markups, with the three types defined above.
    /// </summary>
    public abstract class LANRITORLoadcaseAssignmentScope : Copyable
    {
        /// <summary>
        /// Each scope kind returns a new instance of its own type holding the same loadcase data.
        /// </summary>
        public abstract object deepCopy();
    }
}
