/*
 * Turns the supports, loads, meshes, materials and other attribute assignments held on point,
 * line, surface and volume members and on rigid links into script lines appended to a shared
 * StringBuilder. Most of these lines end in a call of the form attribute.assignTo(target,
 * assignment). Before that call, lines are written that reset and configure one script object
 * named assignment, using the entry's analysis, loadcase or loadcase scope, or falling back to the
 * first loadset of baseAnalysis. Variable names come from LANRITORVariableNames, and the text
 * expects assignment, db, baseAnalysis and textWin to be defined in the script.
 */
using System;
using System.Text;
using System.Linq;
using LANRITORModelObjects = BIMExport.LANRITORModelObjects;

namespace BIMExport.LANRITORWrite
{
    /// <summary>
    /// Only appends and never reads back or clears the builder, so the order of lines in the script
    /// is the order in which callers invoke the public methods.
    /// </summary>
    class AssignmentWriter
    {
        /// <summary>
        /// Read to find the point or line member lying on a given geometry, to look up analyses by
        /// name with their loadcases, and to decide whether the rigid-link material line is
        /// written.
        /// </summary>
        protected LANRITORModelObjects.LANRITORModelData m_lanritorModelData;
        /// <summary>
        /// Belongs to the caller and may already hold earlier script text; every method here only
        /// appends lines to it.
        /// </summary>
        protected StringBuilder m_sb;

        #region constructor

        public AssignmentWriter(LANRITORModelObjects.LANRITORModelData lanritorModelData, StringBuilder stringBuilder)
        {
            m_lanritorModelData = lanritorModelData;
            m_sb = stringBuilder;
        }

        #endregion

        #region assignment writer methods

        /// <summary>
        /// Writes LANRITOR for all line member assignments to the LANRITOR string builder.
        /// </summary>
        public void writeLANRITORForLineMemberAssignments(LANRITORModelObjects.LANRITORLineMember lineMember)
        {
            // The mesh step runs first. The support, load, geometric and material steps each begin
            // with their own setAllDefaults, so the beta angle and joint-orientation settings
            // written for the mesh do not carry into those lines.
            writeLANRITORForLineMemberLineMeshAssignment(lineMember);
            writeLANRITORForLineMemberSupportsAssignment(lineMember);
            writeLANRITORForLineMemberLoadsAssignment(lineMember);
            writeLANRITORForGeometricAttributeAssignment(lineMember);
            writeLANRITORForMaterialAssignments(lineMember);
            writeLANRITORForReferredAttributeAssignments(lineMember);
            writeLANRITORForCustomAttributeAssignments(lineMember);
            writeLANRITORForActivateDeactivateAttributeAssignments(lineMember);
        }

        /// <summary>
        /// Each entry's key is written as the loadset name, and its value names the attribute
        /// through activateDeactivateName. One reset, setLoadset and assignTo group is written per
        /// entry.
        /// </summary>
        private void writeLANRITORForActivateDeactivateAttributeAssignments(LANRITORModelObjects.LANRITORMember member)
        {
            string memberName = LANRITORVariableNames.memberName(member);
            foreach (var kvp in member.activateDeactivateAssignments)
            {
                string customAttrName = LANRITORVariableNames.activateDeactivateName(kvp.Value);

                m_sb.AppendLine("call assignment.setAllDefaults()");
                m_sb.AppendLine(String.Format("call assignment.setLoadset(\"{0}\")", kvp.Key));
                m_sb.AppendLine(String.Format("call {0}.assignTo({1}, assignment)", customAttrName, memberName));
            }
        }

        /// <summary>
        /// A custom attribute may supply its own assignment text. When that text is null or empty,
        /// a default block is written that assigns the attribute in the first loadset of
        /// baseAnalysis.
        /// </summary>
        private void writeLANRITORForCustomAttributeAssignments(LANRITORModelObjects.LANRITORMember member)
        {
            string memberName = LANRITORVariableNames.memberName(member);
            foreach (LANRITORModelObjects.LANRITORCustomAttribute customAttribute in member.customAttributes)
            {
                string customAttrName = LANRITORVariableNames.customAttributeName(customAttribute.id);
                // The text is requested twice, once here to test it and once below to write it,
                // with the same attribute and member names both times.
                if (String.IsNullOrEmpty(customAttribute.getAssignmentLANRITORForScript(customAttrName, memberName)))
                {
                    m_sb.AppendLine("call assignment.setAllDefaults()");
                    m_sb.AppendLine("call assignment.setLoadset(db.getLoadsets(\"loadcase\", \"all\", baseAnalysis.getName())(0))");
                    m_sb.AppendLine(String.Format("call {0}.assignTo({1}, assignment)", customAttrName, memberName));
                }
                else
                {
                    // The returned text is written as it stands and this branch adds no assignTo
                    // of its own, so any assignment of the attribute comes from that text alone.
                    m_sb.AppendLine(customAttribute.getAssignmentLANRITORForScript(LANRITORVariableNames.customAttributeName(customAttribute.id), memberName));
                }
            }
        }

        /// <summary>
        /// Referred attributes are looked up by type and name when the script runs rather than
        /// through a variable written here. Each one therefore gets an if/else block: if the
        /// attribute exists it is fetched into attr and assigned, otherwise an error line goes to
        /// textWin and the script continues.
        /// </summary>
        private void writeLANRITORForReferredAttributeAssignments(LANRITORModelObjects.LANRITORMember member)
        {
            string memberName = LANRITORVariableNames.memberName(member);
            foreach (LANRITORModelObjects.LANRITORReferredAttribute referred in member.referredAttributes)
            {
                m_sb.AppendLine(String.Format("if db.existsAttribute(\"{0}\", \"{1}\") then", referred.type, referred.name));
                m_sb.AppendLine(String.Format("set attr = db.getAttribute(\"{0}\", \"{1}\")", referred.type, referred.name));
                // When assignmentLANRITOR is present, it replaces the default reset and loadset
                // lines and is written verbatim between getAttribute and assignTo.
                if (String.IsNullOrEmpty(referred.assignmentLANRITOR))
                {
                    m_sb.AppendLine("call assignment.setAllDefaults()");
                    m_sb.AppendLine("call assignment.setLoadset(db.getLoadsets(\"loadcase\", \"all\", baseAnalysis.getName())(0))");
                }
                else
                {
                    m_sb.AppendLine(referred.assignmentLANRITOR);
                }
                // attr is overwritten for every referred attribute, so this call always uses the
                // one fetched just above.
                m_sb.AppendLine(String.Format("call attr.assignTo({0}, assignment)", memberName));
                m_sb.AppendLine("else");
                m_sb.AppendLine(String.Format("call textWin.writeLine(\"Referred attribute {0} not found\", \"error\")", referred.name));
                m_sb.AppendLine("end if");
            }
        }

        /// <summary>
        /// Writes the surface's assignments in this order: mesh, geometric, materials, supports,
        /// loads, referred, custom, then activate/deactivate.
        /// </summary>
        public void writeLANRITORForSurfaceMemberAssignments(LANRITORModelObjects.LANRITORSurfaceMember surfaceMember)
        {
            string surfaceMemberName = LANRITORVariableNames.memberName(surfaceMember);

            // mesh 
            if (surfaceMember.mesh != null)
            {
                string meshAttrName = LANRITORVariableNames.surfaceMeshAttributeName(surfaceMember.mesh.id);
                // No reset is written before this line, so the mesh is assigned with whatever
                // settings assignment holds from the lines written before it.
                m_sb.AppendLine(String.Format("call {0}.assignTo({1}, assignment)", meshAttrName, surfaceMemberName));
            }

            // geometric
            if (surfaceMember.geometricAttributeAssignments != null)
            {
                writeLANRITORForGeometricAttributeAssignment(surfaceMember);
            }

            // materials
            writeLANRITORForMaterialAssignments(surfaceMember);

            // support assignments
            foreach (LANRITORModelObjects.LANRITORSupportAssignment suppAssign in surfaceMember.supportAssignments)
            {
                // A support on a point or edge curve of the surface goes to the point or line
                // member found there. A support with no such geometry goes to the surface itself.
                writeLANRITORBeforeSupportAssignment(suppAssign);
                string supportAttrName = LANRITORVariableNames.supportAttributeName(suppAssign.support);
                m_sb.AppendLine(String.Format("call {0}.assignTo({1}, assignment)", supportAttrName, geometryTargetName(surfaceMember, suppAssign.geometry)));
            }

            // load assignments
            foreach (LANRITORModelObjects.LANRITORLoadAssignment loadAssignment in surfaceMember.loadAssignments)
            {
                writeLANRITORBeforeLoadAssignment(loadAssignment);
                string loadAttrName = LANRITORVariableNames.loadAttributeName(loadAssignment.load);
                // Only point load assignments carry a geometry. For any other load type the cast
                // yields null and the load goes to the surface member.
                m_sb.AppendLine(String.Format("call {0}.assignTo({1}, assignment)", loadAttrName, geometryTargetName(surfaceMember, (loadAssignment as LANRITORModelObjects.LANRITORLoadAssignmentPoint)?.point)));
            }

            writeLANRITORForReferredAttributeAssignments(surfaceMember);
            writeLANRITORForCustomAttributeAssignments(surfaceMember);
            writeLANRITORForActivateDeactivateAttributeAssignments(surfaceMember);
        }

        public void writeLANRITORForLineMemberLineMeshAssignment(LANRITORModelObjects.LANRITORLineMember lineMember)
        {
            if (lineMember.lineMeshAssignment == null) return;
            string meshAttrName = LANRITORVariableNames.lineMeshAttributeName(lineMember.lineMeshAssignment.lineMesh.id);

            // set default assignment
            writeLANRITORForDefaultAssignment();

            // Matrix writes the three axis transformations of the local coordinate system, while
            // Angle writes a single value. Any other definition writes no beta line, leaving what
            // setAllDefaults set.
            if (lineMember.lineMeshAssignment.betaAngleDefinition == LANRITORModelObjects.LANRITORLineMeshAssignment.BetaAngleDefinition.Matrix)
            {
                var localCoordinateSystem = lineMember.lineMeshAssignment.localCoordinateSystem;
                // The x, y and z transformations are passed in that order, each formatted by
                // getCoordString.
                m_sb.AppendLine(String.Format("call assignment.setBetaAngleMatrix({0}, {1}, {2})", CommonWriterMethods.getCoordString(localCoordinateSystem.xTransformation), CommonWriterMethods.getCoordString(localCoordinateSystem.yTransformation), CommonWriterMethods.getCoordString(localCoordinateSystem.zTransformation)));
            }
            else if (lineMember.lineMeshAssignment.betaAngleDefinition == LANRITORModelObjects.LANRITORLineMeshAssignment.BetaAngleDefinition.Angle)
            {
                m_sb.AppendLine(String.Format("call assignment.setBetaAngle({0})", lineMember.lineMeshAssignment.betaAngle));
            }

            // Both settings are written after the beta angle and before assignTo, so they are part
            // of the assignment that assignTo uses.
            m_sb.AppendLine("call assignment.meshSecondaryToPrimary()");
            m_sb.AppendLine("call assignment.setSingleFeatureJointOrient(\"axes\")");

            // assign attribute to member
            m_sb.AppendLine(String.Format("call {0}.assignTo({1}, assignment)", meshAttrName, LANRITORVariableNames.memberName(lineMember)));
        }

        /// <summary>
        /// Virtual, so a derived writer can replace how rigid links are written.
        /// </summary>
        public virtual void writeLANRITORForRigidLinkAssignments(LANRITORModelObjects.LANRITORRigidLink rigidLink)
        {
            // variables
            string primaryName = LANRITORVariableNames.memberName(rigidLink.primary);
            string secondaryName = LANRITORVariableNames.memberName(rigidLink.secondary);
            
            // create objectset for both points
            m_sb.AppendLine("set jointPointGroup = newObjectset()");
            // Grouping the primary and secondary member variables in jointPointGroup lets one
            // assignTo put the rigid-link mesh on both.
            m_sb.AppendLine(String.Format("call jointPointGroup.add({0})", primaryName));
            m_sb.AppendLine(String.Format("call jointPointGroup.add({0})", secondaryName));
            
            // apply rigid link mesh attribute
            writeLANRITORForDefaultAssignment();
            m_sb.AppendLine("call assignment.setSingleFeatureJointOrient(\"axes\")");
            m_sb.AppendLine(String.Format("call {0}.assignTo(jointPointGroup, assignment)", LANRITORVariableNames.rigidLinkMeshAttributeName()));

            // apply rigid link geometric attribute
            m_sb.AppendLine("call assignment.setAnalysis(baseAnalysis.getName())");
            // setAllDefaults is not written again, so the settings above stay on assignment apart
            // from the analysis set here. The geometric attribute, and the material attribute when
            // canCalculateRigidLinkProperties is true, go only on the primary member.
            m_sb.AppendLine(String.Format("call {0}.assignTo({1}, assignment)", LANRITORVariableNames.rigidLinkGeometricAttributeName(), primaryName));

            // apply rigid link material attribute
            if (m_lanritorModelData.canCalculateRigidLinkProperties) m_sb.AppendLine(String.Format("call {0}.assignTo({1}, assignment)", LANRITORVariableNames.rigidLinkMaterialAttributeName(), primaryName));
        }

        /// <summary>
        /// A support on a curve of a line member stays on the line member itself, because
        /// geometryTargetName skips the curve lookup for line members. A support on a point goes to
        /// the point member found there.
        /// </summary>
        private void writeLANRITORForLineMemberSupportsAssignment(LANRITORModelObjects.LANRITORLineMember lineMember)
        {
            string lineMemberName = LANRITORVariableNames.memberName(lineMember);
            foreach (LANRITORModelObjects.LANRITORSupportAssignment suppAssign in lineMember.supportAssignments)
            {
                writeLANRITORBeforeSupportAssignment(suppAssign);
                string supportAttrName = LANRITORVariableNames.supportAttributeName(suppAssign.support);
                m_sb.AppendLine(String.Format("call {0}.assignTo({1}, assignment)", supportAttrName, geometryTargetName(lineMember, suppAssign.geometry)));
            }
        }

        /// <summary>
        /// Point member supports always go to the point member itself, with no geometry lookup.
        /// </summary>
        private void writeLANRITORForPointMemberSupportsAssignment(LANRITORModelObjects.LANRITORPointMember pointMember)
        {
            string pointMemberName = LANRITORVariableNames.memberName(pointMember);
            foreach (LANRITORModelObjects.LANRITORSupportAssignment suppAssign in pointMember.supportAssignments)
            {
                writeLANRITORBeforeSupportAssignment(suppAssign);
                string supportAttrName = LANRITORVariableNames.supportAttributeName(suppAssign.support);
                m_sb.AppendLine(String.Format("call {0}.assignTo({1}, assignment)", supportAttrName, pointMemberName));
            }
        }

        /// <summary>
        /// Loads come before supports here, the reverse of the line member order. Since each entry
        /// writes its own reset, the order only changes the order of lines in the script.
        /// </summary>
        public void writeLANRITORForPointMemberAssignments(LANRITORModelObjects.LANRITORPointMember member)
        {
            writeLANRITORForPointMemberLoadsAssignment(member);
            writeLANRITORForPointMemberSupportsAssignment(member);
            writeLANRITORForReferredAttributeAssignments(member);
            writeLANRITORForCustomAttributeAssignments(member);
            writeLANRITORForActivateDeactivateAttributeAssignments(member);
        }
        
        /// <summary>
        /// Volume members get a mesh, materials and the three attribute kinds, but no supports or
        /// loads. As for surfaces, the mesh line is written without a reset.
        /// </summary>
        public void writeLANRITORForVolumeMemberAssignments(LANRITORModelObjects.LANRITORVolumeMember member)
        {
            string memberName = LANRITORVariableNames.memberName(member);

            // mesh 
            if (member.mesh != null)
            {
                string meshAttrName = LANRITORVariableNames.volumeMeshAttributeName(member.mesh.id);
                m_sb.AppendLine(String.Format("call {0}.assignTo({1}, assignment)", meshAttrName, memberName));
            }

            // materials
            writeLANRITORForMaterialAssignments(member);

            writeLANRITORForReferredAttributeAssignments(member);
            writeLANRITORForCustomAttributeAssignments(member);
            writeLANRITORForActivateDeactivateAttributeAssignments(member);
        }

        private void writeLANRITORForPointMemberLoadsAssignment(LANRITORModelObjects.LANRITORPointMember pointMember)
        {
            string pointMemberName = LANRITORVariableNames.memberName(pointMember);
            foreach (LANRITORModelObjects.LANRITORLoadAssignment loadAssign in pointMember.loadAssignments)
            {
                string loadAttrName = LANRITORVariableNames.loadAttributeName(loadAssign.load);
                writeLANRITORBeforeLoadAssignment(loadAssign);
                m_sb.AppendLine(String.Format("call {0}.assignTo({1}, assignment)", loadAttrName, pointMemberName));
            }
        }
        
        private void writeLANRITORForLineMemberLoadsAssignment(LANRITORModelObjects.LANRITORLineMember lineMember)
        {
            string lineMemberName = LANRITORVariableNames.memberName(lineMember);
            foreach (LANRITORModelObjects.LANRITORLoadAssignment laodAssign in lineMember.loadAssignments)
            {
                string loadAttrName = LANRITORVariableNames.loadAttributeName(laodAssign.load);
                writeLANRITORBeforeLoadAssignment(laodAssign);
                // A point load assignment goes to the point member at its point. Every other load
                // goes to the line member.
                m_sb.AppendLine(String.Format("call {0}.assignTo({1}, assignment)", loadAttrName, geometryTargetName(lineMember, (laodAssign as LANRITORModelObjects.LANRITORLoadAssignmentPoint)?.point)));
            }
        }

        /// <summary>
        /// Each entry carries its own analysis, so one member can get different geometric
        /// attributes in different analyses. An empty analysis falls back to the base analysis.
        /// </summary>
        private void writeLANRITORForGeometricAttributeAssignment(LANRITORModelObjects.LANRITORMember member)
        {
            foreach (LANRITORModelObjects.LANRITORGeometricAssignment geoAssign in member.geometricAttributeAssignments)
            {
                string attrName = LANRITORVariableNames.geometricAttributeName(geoAssign.geometric);
                string memberName = LANRITORVariableNames.memberName(member);

                writeLANRITORBeforeAttributeAssignmentToAnalysis(geoAssign.analysis);
                m_sb.AppendLine(String.Format("call {0}.assignTo({1}, assignment)", attrName, memberName));
            }
        }

        /// <summary>
        /// Works like the geometric assignments: for each entry, an analysis selection followed by
        /// assignTo, with the attribute variable named from the material id.
        /// </summary>
        private void writeLANRITORForMaterialAssignments(LANRITORModelObjects.LANRITORMember member)
        {
            foreach (LANRITORModelObjects.LANRITORMaterialAssignment matAssign in member.materialAssignments)
            {
                string matAttrName = LANRITORVariableNames.materialAttributeName(matAssign.material.id);
                string memberName = LANRITORVariableNames.memberName(member);

                writeLANRITORBeforeAttributeAssignmentToAnalysis(matAssign.analysis);
                m_sb.AppendLine(String.Format("call {0}.assignTo({1}, assignment)", matAttrName, memberName));
            }
        }

        #endregion

        #region helper methods

        private void writeLANRITORForDefaultAssignment()
        {
            m_sb.AppendLine("call assignment.setAllDefaults()");
            // In the script, db.getLoadsets(...)(0) takes element 0 of the loadcase list returned
            // for the base analysis. This is the fallback loadset used throughout the writer.
            m_sb.AppendLine("call assignment.setLoadset(db.getLoadsets(\"loadcase\", \"all\", baseAnalysis.getName())(0))");
        }

        /// <summary>
        /// An attribute on a point or a line of the member goes to the point or line member there;
        /// any other goes to the member itself.
        /// </summary>
        private string geometryTargetName(LANRITORModelObjects.LANRITORMember member, LANRITORGeometry.ILPIGeometry geometry)
        {
            // Example: a support on a surface whose geometry is a LANRITORPoint returns the name
            // of the point member there. A LANRITORCurve on a surface returns the line member at
            // that curve. On a line member the curve test is skipped and the line member's own
            // name is returned. A null geometry, or a lookup yielding null, also falls back to
            // member.
            LANRITORModelObjects.LANRITORMember target = geometry is LANRITORGeometry.LANRITORPoint point ? m_lanritorModelData.getPointMemberAt(point)
                : geometry is LANRITORGeometry.LANRITORCurve curve && !(member is LANRITORModelObjects.LANRITORLineMember) ? m_lanritorModelData.getLineMemberAt(curve) : null;
            return LANRITORVariableNames.memberName(target ?? member);
        }

        /// <summary>
        /// A support given for an analysis has no loadcase: it goes to that analysis.
        /// </summary>
        private void writeLANRITORBeforeSupportAssignment(LANRITORModelObjects.LANRITORSupportAssignment suppAssign)
        {
            // Example: loadcase "LC2" writes setLoadset("LC2") even if an analysis is also set. A
            // null loadcase with analysis "A1" takes the analysis path. A null loadcase with an
            // empty analysis gives the fallback loadset without any setAnalysis line.
            if (suppAssign.loadcase == null && !String.IsNullOrEmpty(suppAssign.analysis)) writeLANRITORBeforeAttributeAssignmentToAnalysis(suppAssign.analysis);
            else writeLANRITORBeforeAttributeAssignmentToLoadcase(suppAssign.loadcase);
        }

        private void writeLANRITORBeforeAttributeAssignmentToAnalysis (string analysis)
        {
            m_sb.AppendLine("call assignment.setAllDefaults()");
            if (String.IsNullOrEmpty(analysis))
            {
                m_sb.AppendLine("call assignment.setAnalysis(baseAnalysis.getName())");
                m_sb.AppendLine("call assignment.setLoadset(db.getLoadsets(\"loadcase\", \"all\", baseAnalysis.getName())(0))");
            }
            else
            {
                m_sb.AppendLine(String.Format("call assignment.setAnalysis(\"{0}\")", analysis));
                // The named analysis must exist in the model data; a missing name throws
                // InvalidOperationException. First() also throws if the analysis has no loadcases.
                // In both cases the setAllDefaults and setAnalysis lines already appended stay in
                // the builder.
                var lanritorAnalysis = m_lanritorModelData.analyses.FirstOrDefault(a => a.name == analysis);
                if (lanritorAnalysis == null) throw new InvalidOperationException($"Analysis {analysis} does not exist in the model.");
                // The loadset becomes the first loadcase of that analysis, in the model's loadcase
                // order.
                m_sb.AppendLine(String.Format("call assignment.setLoadset(\"{0}\")", lanritorAnalysis.loadcases.First().name));
            }
        }

        private void writeLANRITORBeforeAttributeAssignmentToLoadcase (string loadcase)
        {
            m_sb.AppendLine("call assignment.setAllDefaults()");
            // Unlike the analysis path, no setAnalysis line is written here, so the analysis stays
            // at its default.
            if (String.IsNullOrEmpty(loadcase)) m_sb.AppendLine("call assignment.setLoadset(db.getLoadsets(\"loadcase\", \"all\", baseAnalysis.getName())(0))");
            else m_sb.AppendLine(String.Format("call assignment.setLoadset(\"{0}\")", loadcase));
        }

        private void writeLANRITORBeforeLoadAssignment(LANRITORModelObjects.LANRITORLoadAssignment loadAssignment)
        {
            m_sb.AppendLine("call assignment.setAllDefaults()");
            LANRITORModelObjects.LANRITORLoadcaseAssignmentScope loadcaseScope = loadAssignment.loadAssignmentScope;
            // The scope type picks the loadset call. All uses the scope's analysis, Specific uses
            // one or more named loadcases, and Range uses a start loadcase with either an end
            // loadcase or the end of the analysis. A null or unlisted scope throws after
            // setAllDefaults has already been appended.
            if (loadcaseScope is LANRITORModelObjects.LANRITORLoadcaseAssignmentScopeAll)
            {
                m_sb.AppendLine("call assignment.setLoadsetAll(\"" + ((LANRITORModelObjects.LANRITORLoadcaseAssignmentScopeAll)loadcaseScope).analysis + "\")");
            }
            else if (loadcaseScope is LANRITORModelObjects.LANRITORLoadcaseAssignmentScopeSpecific)
            {
                // A single loadcase uses plain setLoadset. With several, the first opens the list
                // and the rest are added; for example, LC1, LC2, LC3 gives
                // setLoadsetSpecified("LC1") followed by addLoadsetSpecified for LC2 and LC3. An
                // empty list writes no loadset line.
                if (((LANRITORModelObjects.LANRITORLoadcaseAssignmentScopeSpecific)loadcaseScope).loadcases.Count() == 1)
                {
                    m_sb.AppendLine("call assignment.setLoadset(\"" + ((LANRITORModelObjects.LANRITORLoadcaseAssignmentScopeSpecific)loadcaseScope).loadcases.First() + "\")");
                }
                else
                {
                    bool firstCase = true;
                    foreach (string loadcase in ((LANRITORModelObjects.LANRITORLoadcaseAssignmentScopeSpecific)loadcaseScope).loadcases)
                    {
                        if (firstCase)
                        {
                            m_sb.AppendLine("call assignment.setLoadsetSpecified(\"" + loadcase + "\")");
                            firstCase = false;
                        }
                        else
                        {
                            m_sb.AppendLine("call assignment.addLoadsetSpecified(\"" + loadcase + "\")");
                        }
                    }
                }
            }
            else if (loadcaseScope is LANRITORModelObjects.LANRITORLoadcaseAssignmentScopeRange)
            {
                // When isUntilTheEndOfAnalysis is true, only the start loadcase is written.
                // Otherwise both ends are written, for example setLoadsetRange("LC2","LC5").
                if (((LANRITORModelObjects.LANRITORLoadcaseAssignmentScopeRange)loadcaseScope).isUntilTheEndOfAnalysis)
                {
                    m_sb.AppendLine("call assignment.setLoadsetToEnd(\"" + ((LANRITORModelObjects.LANRITORLoadcaseAssignmentScopeRange)loadcaseScope).fromLoadcase + "\")");
                }
                else
                {
                    m_sb.AppendLine("call assignment.setLoadsetRange(\"" + ((LANRITORModelObjects.LANRITORLoadcaseAssignmentScopeRange)loadcaseScope).fromLoadcase + "\",\"" + ((LANRITORModelObjects.LANRITORLoadcaseAssignmentScopeRange)loadcaseScope).toLoadcase + "\")");
                }
            }
            else
            {
                throw new Exception("Unexpected type of loadcase assignment scope.");
            }
            // Written for every scope, so the load factor on assignment is 1.0 for every load
            // assignment written here.
            m_sb.AppendLine("call assignment.setLoadFactor(1.0)");
        }

        #endregion
    }
}
