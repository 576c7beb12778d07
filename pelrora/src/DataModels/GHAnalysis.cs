/*
 * Holds one analysis: its name, whether it is the base analysis and an ordered list of unique
 * loadcase names. It also records how gravity applies, either per loadcase with a factor or to the
 * whole analysis. Loadcases enter only through addLoadcase, which rejects duplicates.
 * addGravityToEntireAnalysis switches gravity to the whole analysis and drops any per-loadcase
 * factors. deepCopy goes through the private copy constructor, so the copy has its own loadcase
 * list and factor dictionary.
 */
using Grasshopper.Kernel.Types;
using System.Collections.Generic;
using BIMExport.LANRITORModelObjects;
using BIMExport.LANRITORGeometry;
using BIMExport;
using System;
using System.Linq;
using BIMExport.Common;

namespace pelrora.DataModels
{
    public class GHAnalysis : Copyable
    {
        private string m_name;
        private bool m_isBase;
        private List<string> m_loadcases = new List<string>();
        /// <summary>
        /// Maps a loadcase name to its gravity factor. It may be null, and it is set to null once
        /// gravity covers the entire analysis.
        /// </summary>
        private Dictionary<string, double> m_gravityLoadcaseFactors;
        private bool m_gravityOnEntireAnalysis;

        public GHAnalysis(string name, bool isBase, Dictionary<string, double> gravityLoadcaseFactors = null)
        {
            m_name = name;
            m_isBase = isBase;
            m_gravityLoadcaseFactors = gravityLoadcaseFactors;
        }

        GHAnalysis(GHAnalysis other)
        {
            this.m_name = other.name;
            this.m_isBase = other.m_isBase;
            foreach (var loadcase in other.loadcases)
                this.addLoadcase(loadcase);
            // The null-conditional keeps a null factor map null in the copy instead of throwing.
            this.m_gravityLoadcaseFactors = other.gravityLoadcaseFactors?
                .ToDictionary(g => g.Key, g => g.Value);
            this.m_gravityOnEntireAnalysis = other.m_gravityOnEntireAnalysis;
        }


        public string name => m_name;
        public bool isBase => m_isBase;
        public IReadOnlyList<string> loadcases => m_loadcases.AsReadOnly();

        public IReadOnlyDictionary<string, double> gravityLoadcaseFactors => this.m_gravityLoadcaseFactors;
        public bool gravityOnEntireAnalysis => m_gravityOnEntireAnalysis;

        public object deepCopy()
        {
            return new GHAnalysis(this);
        }

        internal void addLoadcase(string name)
        {
            // The comparison is ordinal and case-sensitive, so "LC1" and "lc1" can both be added.
            if (m_loadcases.Any(lc => string.Equals(lc, name)))
                throw new RestrictedByLANRITORException($"A loadcase with the same name {name} already exists.");
            m_loadcases.Add(name);
        }

        internal void addGravityToEntireAnalysis()
        {
            m_gravityOnEntireAnalysis = true;
            m_gravityLoadcaseFactors = null;
        }

        public override string ToString()
        {
            var sb = new System.Text.StringBuilder();
            sb.AppendLine(name ?? "");
            foreach(var loadcase in this.loadcases)
            {
                sb.Append(loadcase ?? "");
                // Example: name A, loadcases LC1 and LC2, factors {LC1: 1.5} gives the lines "A",
                // "LC1 Gravity:1.5", "LC2". With gravity on the entire analysis, every loadcase
                // line ends in " Gravity" instead.
                if(this.gravityOnEntireAnalysis)
                {
                    sb.Append(" Gravity");
                }
                else if (this.m_gravityLoadcaseFactors != null && this.m_gravityLoadcaseFactors.ContainsKey(loadcase))
                {
                    sb.Append($" Gravity:{this.m_gravityLoadcaseFactors[loadcase]}");
                }
                sb.Append(Environment.NewLine);
            }
            
            return sb.ToString();
        }
    }
}
