/*
 * Collects the inputs for one model: analyses, member and assignment goo, a unit set name, the
 * analysis category and a model id. The lists are exposed read-only as views over the caller's
 * lists. getMemberGroups summarises the members that track modification. It groups them by the
 * component that produced them and by member type. For each group it returns the latest
 * modification time and the member count.
 */
using System.Collections.Generic;
using System.Linq;
using BIMExport;
using BIMExport.LANRITORModelObjects;
using pelrora.Goos;
using Grasshopper.Kernel.Types;
using pelrora.LiveUpdate;

namespace pelrora.DataModels
{
    public class GHModelData
    {
        List<AnalysisGoo> m_analyses;
        List<IGH_Goo> m_members;
        List<IGH_Goo> m_assignments;
        string m_unitSet;
        System.Guid m_uniqueModelId;
        LANRITORAnalysisCategory m_analysisCategory;

        public GHModelData(List<AnalysisGoo> analyses, List<IGH_Goo> members, 
            List<IGH_Goo> assignments, string unitSet, LANRITORAnalysisCategory analysisCategory, System.Guid uniqueModelId) 
        {
            m_analyses = analyses;
            m_members = members;
            m_assignments = assignments;
            m_unitSet = unitSet;
            m_uniqueModelId = uniqueModelId;
            m_analysisCategory = analysisCategory;
        }

        public IReadOnlyList<AnalysisGoo> analyses => m_analyses.AsReadOnly();
        public IReadOnlyList<IGH_Goo> members => m_members.AsReadOnly();
        public IReadOnlyList<IGH_Goo> assignments => m_assignments.AsReadOnly();
        public string unitSet => m_unitSet;
        public LANRITORAnalysisCategory analysisCategory => m_analysisCategory; 
        public System.Guid uniqueModelId => m_uniqueModelId;

        internal HashSet<AutomatedMemberGroup> getMemberGroups()
        {
            //(ComponentId, member type) -> (Time last modified, count of items)
            Dictionary<(System.Guid, MemberType), (long, int)> dict = new Dictionary<(System.Guid, MemberType), (long, int)>();

            // Members that do not implement IModificationAwareGoo are skipped.
            foreach (var item in members.Where(m => m is IModificationAwareGoo).Cast<IModificationAwareGoo>())
            {
                // Any member that is neither line nor surface member goo is counted as a point
                // member.
                var memberType = item is LineMemberGoo ? MemberType.Line : item is SurfaceMemberGoo ? MemberType.Surface : MemberType.Point;
                var key = (item.componentId, memberType);
                // Example: three line members from one component with lastModified 5, 9 and 7 end
                // as (9, 3) under that key.
                if (!dict.ContainsKey(key))
                {
                    dict.Add(key, (item.lastModified, 1));
                }
                else
                {
                    var lastModified = dict[key].Item1;
                    var count = dict[key].Item2+1;
                    if(item.lastModified > dict[key].Item1)
                    {
                        lastModified = item.lastModified;
                    }
                    dict[key] = (lastModified, count);
                }
            }

            // Each key becomes one AutomatedMemberGroup of component id, latest time, member type
            // and count.
            return dict.Select(g => new AutomatedMemberGroup(g.Key.Item1, g.Value.Item1, g.Key.Item2, g.Value.Item2)).ToHashSet();
        }
    }
}
