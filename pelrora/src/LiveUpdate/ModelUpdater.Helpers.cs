/*
 * Helpers that read model data back into identifiers and compare automated groups. Analyses carry
 * their group GUID as a stored value under a fixed key, while members carry it as a suffix on a
 * prefixed group name. A comparer treats automated member groups as equal when their group IDs
 * match.
 */
using BIMExport.LANRITORGeometry;
using BIMExport.LANRITORModelObjects;
using Grasshopper.Kernel.Types;
using Microsoft.Win32;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media.Media3D;

namespace pelrora.LiveUpdate
{
    //-------------------------------------------------------------------------
    /// <summary>
    /// Update model, if necessary create new group in model for new automated links
    /// </summary>
    public partial class ModelUpdater
    {
        /// <summary>
        /// Key under which an analysis stores its GUID text; used both to filter analyses and to
        /// read the value.
        /// </summary>
        private const string ANALYSIS_INTERNAL_ID = "GH_Analysis_InternalId";

        #region Input processing (from GH to model)

        internal static List<(Guid, dynamic)> GetAnalysisGroupIds(dynamic[] _analyses)
        {
            // Analyses without the key are dropped, so the result can be shorter than the input,
            // or empty.
            var analyses = _analyses
                    .Where(a => a.existsValue(ANALYSIS_INTERNAL_ID))
                    .ToList();

            var analysisGroupIds = new List<(Guid, dynamic)>();

            foreach (var analysis in analyses)
            {
                // Guid.Parse throws FormatException if the stored text is not a valid GUID.
                analysisGroupIds.Add((
                    Guid.Parse(Convert.ToString(analysis.getValue(ANALYSIS_INTERNAL_ID))),
                    analysis
                ));
            }

            return analysisGroupIds;
        }

        /// <summary>
        /// True when the point coincides with either end of the curve, as judged by coincidesWith.
        /// </summary>
        internal static bool IsEndPointOfCurve(LANRITORCurve curve, LANRITORPoint point) => point.coincidesWith(curve.startPoint) || point.coincidesWith(curve.endPoint);


        /// <summary>
        /// Get model ID for group that this member is part of
        /// </summary>
        /// <param name="member"></param>
        /// <returns></returns>
        internal static Guid GetAutomatedGroupId(LANRITORMember member)
        {
            // Takes the first group name with the prefix and strips it, so "GH_Auto_" followed by
            // GUID text yields the GUID text; with no such name FirstOrDefault gives null and
            // Substring throws.
            var guid = member.groupNames
                        .Where(g => g.StartsWith("GH_Auto_"))
                        .FirstOrDefault()
                        .Substring("GH_Auto_".Length);

            return new Guid(guid);
        }

        #endregion

        #region Helper Methods

        /// <summary>
        /// Class checking for equal of guid on automated groups
        /// only
        /// </summary>
        private class AutomatedGroupGuidComparer : IEqualityComparer<AutomatedMemberGroup>
        {
            /// <summary>
            /// Only groupId is compared; the hash uses the same field, so Distinct or a HashSet
            /// merges groups sharing an ID.
            /// </summary>
            public bool Equals(AutomatedMemberGroup x, AutomatedMemberGroup y)
            {
                return x.groupId.Equals(y.groupId);
            }

            public int GetHashCode(AutomatedMemberGroup obj)
            {
                return obj.groupId.GetHashCode();
            }
        }
        #endregion
    }
}
