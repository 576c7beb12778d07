/*
 * Pairs a load with the scope of loadcases it applies to; the string constructor wraps a single
 * loadcase name in a specific scope. Equality and hashing use both the load and the scope.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace BIMExport.LANRITORModelObjects
{
    public class LANRITORLoadAssignment
    {
        private LANRITORLoad m_load;
        private LANRITORLoadcaseAssignmentScope m_loadAssignmentScope;

        public LANRITORLoadAssignment(LANRITORLoad load, string loadcase)
        {
            m_load = load;
            // A plain name always becomes a specific scope, so the loadcase property returns that
            // name again.
            m_loadAssignmentScope = new LANRITORLoadcaseAssignmentScopeSpecific(loadcase);
        }

        public LANRITORLoadAssignment(LANRITORLoad load, LANRITORLoadcaseAssignmentScope loadcaseAssignmentScope)
        {
            m_load = load;
            m_loadAssignmentScope = loadcaseAssignmentScope;
        }

        public LANRITORLoad load { get { return m_load; } }
        public LANRITORLoadcaseAssignmentScope loadAssignmentScope { get { return m_loadAssignmentScope; } }
        /// <summary>
        /// The first loadcase of a specific scope, such as the one given by name; null for other scopes.
        /// </summary>
        public string loadcase { get { return (m_loadAssignmentScope as LANRITORLoadcaseAssignmentScopeSpecific)?.loadcases.FirstOrDefault(); } }

        public override bool Equals(object obj)
        {
            LANRITORLoadAssignment other = obj as LANRITORLoadAssignment;

            if (other == null)
                return false;

            // EqualityComparer.Default lets two null loads or scopes compare equal here.
            return EqualityComparer<LANRITORLoad>.Default.Equals(this.m_load, other.m_load) && EqualityComparer<LANRITORLoadcaseAssignmentScope>.Default.Equals(this.m_loadAssignmentScope, other.m_loadAssignmentScope);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                // The load is folded in before the scope, giving (17 * 31 + loadHash) * 31 +
                // scopeHash.
                return (17 * 31
                    + this.load.GetHashCode()) * 31
                    + this.loadAssignmentScope.GetHashCode();
            }
        }
    }
}
