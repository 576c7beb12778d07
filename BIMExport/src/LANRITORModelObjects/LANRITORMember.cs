/*
 * Base class for structural members that records what is assigned to them: loads, supports,
 * materials, geometric attributes, activate/deactivate attributes, referred and custom attributes,
 * and group names. Most assign methods first register the assigned object with the shared
 * LANRITORModelData. They then store it in a dictionary keyed by loadcase or analysis name, where
 * the empty string stands for all, and a later assignment with the same key replaces the earlier
 * one. The lookup methods fall back from the named loadcase or analysis to earlier loadcases, then
 * the base one, then the global entry. Subclasses supply the geometry and store geometric
 * attributes through _assignGeometricAttribute.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using BIMExport.Common;
using BIMExport.LANRITORGeometry;
using BIMExport.Logging;

namespace BIMExport.LANRITORModelObjects
{
    /// <summary>
    /// Releasable structural member
    /// </summary>
    public abstract class LANRITORMember : LANRITORUniqueIdObject
    {
        #region Fields

        /// <summary>
        /// Stays -1 until setId is called.
        /// </summary>
        private int m_id = -1;

        /// <summary>
        /// Kept as a list, so the same load can be assigned more than once and every assignment is
        /// kept, in order.
        /// </summary>
        private List<LANRITORLoadAssignment> m_loadAssignments = new List<LANRITORLoadAssignment>();

        /// <summary>
        /// Keyed by analysis name, with the empty string for a material that has no analysis.
        /// </summary>
        private Dictionary<string, LANRITORMaterialAssignment> m_materialAssignments = new Dictionary<string, LANRITORMaterialAssignment>();

        /// <summary>
        /// Filled only through the subclass's _assignGeometricAttribute, and read by analysis name,
        /// with the empty string meaning all analyses.
        /// </summary>
        private Dictionary<string, LANRITORGeometricAssignment> m_geometricAssignments = new Dictionary<string, LANRITORGeometricAssignment>();

        /// <summary>
        /// Keyed by loadcase name, with the empty string for supports valid in all loadcases.
        /// Supports tied to an analysis or a geometry go to the list below instead.
        /// </summary>
        private Dictionary<string, LANRITORSupportAssignment> m_supportAssignments = new Dictionary<string, LANRITORSupportAssignment>();
        /// <summary>
        /// Supports given for an analysis or on a geometry: a member may hold several, each on its
        /// own geometry.
        /// </summary>
        private List<LANRITORSupportAssignment> m_analysisSupportAssignments = new List<LANRITORSupportAssignment>();

        /// <summary>
        /// Keyed by loadcase. Each entry is either a LANRITORActivate or a LANRITORDeactivate, and
        /// isActiveInLoadcase reads them in loadcase order.
        /// </summary>
        private Dictionary<string, LANRITORAttribute> m_activateDeactivateAssignments = new Dictionary<string, LANRITORAttribute>();

        private List<LANRITORReferredAttribute> m_referredAttributes = new List<LANRITORReferredAttribute>();

        private List<LANRITORCustomAttribute> m_customAttributes = new List<LANRITORCustomAttribute>();

        /// <summary>
        /// Null until the first addToGroup call.
        /// </summary>
        private HashSet<string> m_groupNames;

        private LANRITORModelData m_lanritorModelData;

        LANRITORFeature m_feature;
        #endregion

        #region Constructors

        internal LANRITORMember(LANRITORModelData modelData, LANRITORFeature feature)
        {
            m_lanritorModelData = modelData;
            m_feature = feature;
            // A null feature fails construction, so getDependentLOFMembers can use m_feature
            // without a check.
            if (feature == null)
            {
                throw new InvalidOperationException("Member feature cannot be null.");
            }
        }
        #endregion

        #region Members

        public int id
        {
            get
            {
                return m_id;
            }
        }

        public IEnumerable<LANRITORSupportAssignment> supportAssignments
        {
            get
            {
                // Loadcase-keyed supports come first, then the analysis or geometry supports in
                // the order they were added.
                return m_supportAssignments.Values.Concat(m_analysisSupportAssignments);
            }
        }

        public IReadOnlyList<LANRITORLoadAssignment> loadAssignments
        {
            get
            {
                // A read-only wrapper over the live list, so loads added later by assignLoad show
                // up through it.
                return m_loadAssignments.AsReadOnly();
            }
        }

        public IEnumerable<LANRITORMaterialAssignment> materialAssignments
        {
            get
            {
                return m_materialAssignments.Values;
            }
        }

        public IEnumerable<LANRITORGeometricAssignment> geometricAttributeAssignments
        {
            get
            {
                return m_geometricAssignments.Values;
            }
        }

        protected LANRITORModelData lanritorModelData
        {
            get
            {
                return m_lanritorModelData;
            }
        }

        public HashSet<string> groupNames
        {
            get
            {
                // Returns null when addToGroup has never been called.
                return m_groupNames;
            }
        }

        public IEnumerable<LANRITORReferredAttribute> referredAttributes
        {
            get
            {
                return m_referredAttributes;
            }
        }

        public IReadOnlyDictionary<string, LANRITORAttribute> activateDeactivateAssignments
        {
            get
            {
                // Returns the dictionary itself behind a read-only type, so callers see later
                // assignments.
                return m_activateDeactivateAssignments;
            }
        }

        public IEnumerable<LANRITORCustomAttribute> customAttributes
        {
            get
            {
                return m_customAttributes;
            }
        }
        #endregion

        #region Methods

        /// <summary>
        /// Matches the exact runtime type against the load's list. A subclass of a listed member
        /// type is rejected unless it is listed itself.
        /// </summary>
        protected void validateAssignedLoad(LANRITORLoadAssignment loadAssignment)
        {
            var supportedMemberTypes = loadAssignment.load.getAssignableMemberTypes();
            var thisType = GetType();
            if (!supportedMemberTypes.Contains(thisType))
            {
                throw new RestrictedByLANRITORException($"Loads of type {loadAssignment.load.GetType()} cannot be assigned to members of type {GetType()}");
            }
        }

        public IEnumerable<LANRITORMember> getDependentLOFMembers()
        {
            // LOFs without an associated member are skipped.
            return m_feature.getLOFs()
                .Where(f => f.associatedMember != null)
                .Select(f => f.associatedMember);
        }

        public void assignActivateAttribute(LANRITORActivate attribute, string loadcase)
        {
            m_lanritorModelData.addToModel(attribute);
            // Only one attribute is kept per loadcase. This dictionary is shared with
            // assignDeactivateAttribute, so a later activate or deactivate for the same loadcase
            // replaces the earlier one. The replaced attribute stays registered with the model.
            if (m_activateDeactivateAssignments.ContainsKey(loadcase))
            {
                m_activateDeactivateAssignments[loadcase] = attribute;
            }
            else
            {
                m_activateDeactivateAssignments.Add(loadcase, attribute);
            }
        }

        public void assignDeactivateAttribute(LANRITORDeactivate attribute, string loadcase)
        {
            m_lanritorModelData.addToModel(attribute);
            if (m_activateDeactivateAssignments.ContainsKey(loadcase))
            {
                m_activateDeactivateAssignments[loadcase] = attribute;
            }
            else
            {
                m_activateDeactivateAssignments.Add(loadcase, attribute);
            }
        }


        public void assignLoads(IEnumerable<LANRITORLoadAssignment> loadAssignments)
        {
            foreach (var loadAssignment in loadAssignments)
            {
                // Each load goes through assignLoad in turn. An invalid load throws after the
                // earlier ones have already been stored.
                assignLoad(loadAssignment);
            }
        }

        public void assignSupports(IEnumerable<LANRITORSupportAssignment> supportAssignments)
        {
            foreach (var supportAssignment in supportAssignments)
            {
                // Each support goes through assignSupport in turn. A support with an unknown
                // loadcase throws after the earlier ones have been stored.
                assignSupport(supportAssignment);
            }
        }

        /// <summary>
        /// Assigns a load to be applied in all loadcases.
        /// </summary>
        public void assignLoad(LANRITORLoadAssignment loadAssignment)
        {
            // A point load at one of the member's points is kept with the member and written to the
            // point member there, so it is checked as the point member's.
            LANRITORMember loadedMember = loadAssignment is LANRITORLoadAssignmentPoint pointLoad ? m_lanritorModelData.getPointMemberAt(pointLoad.point) ?? this : this;
            // Validation runs first, so a rejected load is neither registered with the model nor
            // stored.
            loadedMember.validateAssignedLoad(loadAssignment);
            m_lanritorModelData.addToModel(loadAssignment.load);
            // There is no duplicate check, so the same assignment added twice is kept twice.
            m_loadAssignments.Add(loadAssignment);
        }

        public void assignSupport(LANRITORSupportAssignment supportAssignment)
        {
            // A null loadcase means all loadcases and skips the existence check.
            if (supportAssignment.loadcase != null && !m_lanritorModelData.existsLoadcase(supportAssignment.loadcase))
            {
                throw new ArgumentException($"Loadcase {supportAssignment.loadcase} does not exist in the model.");
            }
            m_lanritorModelData.addToModel(supportAssignment.support);
            // Supports tied to an analysis or a geometry go to the list, skipping ones already
            // held by equality. They never enter the loadcase dictionary, so
            // getSupportAssignmentActiveInLoadcase does not see them.
            if (supportAssignment.analysis != null || supportAssignment.geometry != null)
            {
                if (!m_analysisSupportAssignments.Contains(supportAssignment)) m_analysisSupportAssignments.Add(supportAssignment);
                return;
            }
            // dictionary is not an ordered collection
            string key = supportAssignment.loadcase ?? string.Empty;
            // A null loadcase becomes the empty key, and a second support for the same key
            // replaces the first.
            if (!m_supportAssignments.ContainsKey(key))
            {
                m_supportAssignments.Add(key, supportAssignment);
            }
            else
            {
                m_supportAssignments[key] = supportAssignment;
            }
        }

        /// <summary>
        /// Resolves the support in this order: an exact entry for the loadcase, then the last entry
        /// among the loadcases before it in its analysis, then the base loadcase entry, then the
        /// global entry, and otherwise null. Example: an analysis has loadcases A, B and C, with
        /// supports on A and on the empty key. Asking for C returns A's support, and asking for A
        /// also returns A's own.
        /// </summary>
        public LANRITORSupportAssignment getSupportAssignmentActiveInLoadcase(string loadcase)
        {
            //loadcase can be null for assignments that are valid for all loadcases
            loadcase = loadcase ?? string.Empty;
            if (m_supportAssignments.ContainsKey(loadcase))
            {
                return m_supportAssignments[loadcase];
            }
            if (!string.IsNullOrEmpty(loadcase))
            {
                //loadcases are ordered sequentially, take care not to take an assignment from a later one
                //than the required one
                string analysis = m_lanritorModelData.getAnalysisFromLoadcase(loadcase);
                LANRITORAnalysis foundAnalysis = m_lanritorModelData.getAnalysis(analysis);
                LANRITORSupportAssignment prevAssignment = null;
                // Loadcases are walked in the analysis's order and the walk stops at the requested
                // one, so the support of a later loadcase is never used.
                foreach (var lcase in foundAnalysis.loadcases)
                {
                    if (string.Equals(lcase.name, loadcase))  // this is the current loadcase, break out
                    {
                        break;
                    }
                    if (m_supportAssignments.ContainsKey(lcase.name))
                    {
                        prevAssignment = m_supportAssignments[lcase.name];
                    }
                }
                if (prevAssignment != null)
                {
                    return prevAssignment;
                }
            }
            // if no assignment exists till this loadcase, return base loadcase assignment if it exists, or global assignment which can be null
            string baseLoadcase = m_lanritorModelData.baseLoadcase ?? string.Empty;
            // When no base loadcase is set, this looks up the empty key, the same as the next
            // check.
            if (m_supportAssignments.ContainsKey(baseLoadcase))
            {
                return m_supportAssignments[baseLoadcase];
            }
            if (m_supportAssignments.ContainsKey(string.Empty))
            {
                return m_supportAssignments[string.Empty];
            }
            return null;
        }

        /// <summary>
        /// The supports given for the analysis; where it has none, those of the base analysis, then
        /// those given for all analyses.
        /// </summary>
        public IEnumerable<LANRITORSupportAssignment> getSupportAssignmentsActiveInAnalysis(string analysis)
        {
            // The candidates are tried in turn, and the first that has any supports wins; groups
            // are never merged. Example: for an analysis with no supports of its own, the base
            // analysis's supports are returned, or failing those, the supports that have no
            // analysis.
            foreach (string candidate in new[] { analysis ?? string.Empty, m_lanritorModelData.baseAnalysis ?? string.Empty, string.Empty })
            {
                // A null analysis on a support matches the empty candidate, so geometry-only
                // supports form the last fallback group.
                var found = m_analysisSupportAssignments.Where(s => string.Equals(s.analysis ?? string.Empty, candidate)).ToList();
                if (found.Count > 0) return found;
            }
            return Enumerable.Empty<LANRITORSupportAssignment>();
        }

        /// <summary>
        /// For the base analysis, or for no analysis, when both a base entry and a global entry
        /// exist, the base entry wins, and a log message is written if the two differ. Otherwise
        /// the checks below override one another in the order global, base, then the named
        /// analysis. The most specific existing entry is returned, or null if there is none.
        /// </summary>
        public LANRITORGeometricAssignment getGeometricAssignmentActiveInAnalysis(string analysis)
        {
            //analysis can be null for assignments that are valid for all analyses - base analysis in this case
            analysis = analysis ?? string.Empty;
            LANRITORGeometricAssignment curAssignment = null;

            string baseAnalysis = m_lanritorModelData.baseAnalysis ?? string.Empty;

            bool hasBaseAssignment = m_geometricAssignments.ContainsKey(baseAnalysis);
            bool hasGlobalAssignment = m_geometricAssignments.ContainsKey(string.Empty);
            if (string.IsNullOrEmpty(analysis) || string.Equals(analysis, baseAnalysis))
            {
                if (hasBaseAssignment && hasGlobalAssignment)
                {
                    if (m_geometricAssignments[baseAnalysis] != m_geometricAssignments[string.Empty])
                    {
                        OperationLog.addMessage($"{MethodBase.GetCurrentMethod().DeclaringType.Name}.{MethodBase.GetCurrentMethod().Name}: {this.GetType().Name} has ambiguous geometric assignments in the base analysis. Defaulting to the assignment which states the base analysis explicitly.");
                    }
                    return m_geometricAssignments[baseAnalysis];
                }
            }

            if (hasGlobalAssignment)
            {
                curAssignment = m_geometricAssignments[string.Empty];
            }

            if (hasBaseAssignment)
            {
                curAssignment = m_geometricAssignments[baseAnalysis];
            }

            if (m_geometricAssignments.ContainsKey(analysis))
            {
                curAssignment = m_geometricAssignments[analysis];
            }
            return curAssignment;
        }

        public void assignMaterials(IEnumerable<LANRITORMaterialAssignment> materialAssignments)
        {
            foreach (var materialAssigment in materialAssignments)
            {
                assignMaterial(materialAssigment.material, materialAssigment.analysis);
            }
        }

        public void assignMaterial(LANRITORMaterial material, string analysis = null)
        {
            // A null or empty analysis means all analyses and skips the check. It is stored under
            // the empty key, and any earlier material for the same key is replaced.
            if (!string.IsNullOrEmpty(analysis) && !m_lanritorModelData.existsAnalysis(analysis))
            {
                throw new ArgumentException($"Analysis {analysis} does not exist in the model.");
            }
            m_lanritorModelData.addToModel(material);
            analysis = analysis ?? string.Empty;
            var materialAssignment = new LANRITORMaterialAssignment(material, analysis);
            if (m_materialAssignments.ContainsKey(analysis))
            {
                m_materialAssignments[analysis] = materialAssignment;
            }
            else
            {
                m_materialAssignments.Add(analysis, materialAssignment);
            }
        }

        /// <summary>
        /// Subclasses decide how an assignment enters the dictionary. Both public geometric assign
        /// methods route through here with this member's dictionary.
        /// </summary>
        protected abstract void _assignGeometricAttribute(LANRITORGeometricAssignment geometricAttributeAssignment, Dictionary<string, LANRITORGeometricAssignment> assignments);

        public void assignGeometricAttributes(IEnumerable<LANRITORGeometricAssignment> geometricAttributeAssignments)
        {
            foreach (var attributeAssignment in geometricAttributeAssignments)
            {
                // Assignments are handed over one at a time, in input order.
                _assignGeometricAttribute(attributeAssignment, m_geometricAssignments);
            }
        }

        public void assignGeometricAttribute(LANRITORGeometric geometricAttribute, string analysis = null)
        {
            // Unlike in assignMaterial, a null analysis is not converted to the empty string here.
            var geometricAssignment = new LANRITORGeometricAssignment(geometricAttribute, analysis);
            _assignGeometricAttribute(geometricAssignment, m_geometricAssignments);
        }

        public void setId(int id)
        {
            m_id = id;
        }

        /// <summary>
        /// Return geometry to be used in LANRITOR translation
        /// </summary>
        /// <returns></returns>
        public abstract IEnumerable<ILPIGeometry> getGeometry();



        public void addToGroup(string groupName)
        {
            if (m_groupNames == null)
            {
                m_groupNames = new HashSet<string>();
            }
            // The set ignores a group name that is already present.
            m_groupNames.Add(groupName);
        }

        /// <summary>
        /// Duplicates are skipped using LANRITORReferredAttribute equality, so repeated assignments keep
        /// one entry.
        /// </summary>
        public void assignReferredAttribute(string name, string type, string assignmentLANRITOR = null)
        {
            // Unlike custom attributes, referred attributes are not registered with the model
            // data.
            var referredAttribute = new LANRITORReferredAttribute(name, type, assignmentLANRITOR);
            // same attribute assigned multiple times?
            if (!m_referredAttributes.Contains(referredAttribute))
            {
                m_referredAttributes.Add(referredAttribute);
            }
        }

        public void assignReferredAttributes(IEnumerable<LANRITORReferredAttribute> referredAttributes)
        {
            foreach (var referredAttribute in referredAttributes)
            {
                // same attribute assigned multiple times?
                if (!m_referredAttributes.Contains(referredAttribute))
                {
                    m_referredAttributes.Add(referredAttribute);
                }
            }
        }

        public void assignCustomAttribute(string creationLANRITOR, string assignmentLANRITOR)
        {
            var customAttribute = new LANRITORCustomAttribute(creationLANRITOR, assignmentLANRITOR);
            // The attribute is registered with the model even when the member already holds an
            // equal one and skips adding it.
            m_lanritorModelData.addToModel(customAttribute);
            if (!m_customAttributes.Contains(customAttribute))
            {
                m_customAttributes.Add(customAttribute);
            }
        }

        public void assignCustomAttributes(IEnumerable<LANRITORCustomAttribute> customAttributes)
        {
            foreach (var customAttribute in customAttributes)
            {
                m_lanritorModelData.addToModel(customAttribute);
                if (!m_customAttributes.Contains(customAttribute))
                {
                    m_customAttributes.Add(customAttribute);
                }
            }
        }

        /// <summary>
        /// Walks the loadcases of the loadcase's analysis in order, up to and including the
        /// requested one. The member starts active, and each activate or deactivate entry met along
        /// the way overwrites the state. Example: with loadcases L1, L2 and L3, a deactivate on L1
        /// and an activate on L3, asking for L2 gives false and asking for L3 gives true. A
        /// loadcase that belongs to no analysis gives false.
        /// </summary>
        public bool isActiveInLoadcase(string loadcase)
        {
            //is the given loadcase in an analysis?
            string analysis = m_lanritorModelData.getAnalysisFromLoadcase(loadcase);
            if (string.IsNullOrEmpty(analysis))
            {
                return false;
            }
            //get all the loadcases in the analysis up to and including the given one
            var analysisLoadcaseNames = m_lanritorModelData.analyses.FirstOrDefault(a => string.Equals(a.name, analysis))
                                               .loadcases.Select(lc => lc.name);
            bool active = true; // default is unless otherwise specified
            foreach (var lcName in analysisLoadcaseNames)
            {
                //if activated or deactivated, has the loadcase been defined?
                //a loadcase need not be assigned an attribute
                if (m_activateDeactivateAssignments.ContainsKey(lcName))
                {
                    var attr = m_activateDeactivateAssignments[lcName];
                    switch (attr)
                    {
                        case LANRITORActivate _:
                            active = true;
                            break;

                        case LANRITORDeactivate _:
                            active = false;
                            break;

                        default:
                            // The assign methods store only LANRITORActivate or LANRITORDeactivate
                            // values, so this branch is not reached through them.
                            throw new Exception("Unexpected attribute type.");
                    }
                }
                if (string.Equals(lcName, loadcase))
                {
                    break;
                }
            }
            return active;
        }

        #endregion
    }
}
