/*
 * Builds a LANRITOR model from Grasshopper model data in a fixed order: analyses and loadcases,
 * then load and support assignments, then line members, surface members, rigid links and tendon
 * profiles. Assignments are first flattened into shared working lists and checked against the
 * defined loadcases and analyses, and any error at that point stops the build before members are
 * made. Each member then claims, by geometric coincidence, the assignments that match its curve or
 * surface and removes them from the shared lists, so an assignment goes to the first member that
 * matches it. Whatever is left unclaimed at the end is reported as a warning. Besides the model,
 * the result carries tables that map LANRITOR curves and surfaces back to the Rhino geometry they
 * came from.
 */
using BIMExport.Common;
using BIMExport.Converter;
using BIMExport.Geometry;
using BIMExport.LANRITORGeometry;
using BIMExport.LANRITORModelObjects;
using BIMExport.Resources;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using pelrora.Common;
using pelrora.DataModels;
using pelrora.Goos;
using pelrora.LiveUpdate;
using Rhino.Geometry;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace pelrora.Converter
{
    /// <summary>
    /// Turns Grasshopper model data into LANRITOR model data. Problems are collected in
    /// conversionMessages rather than thrown, so one call can report many of them. The instance
    /// keeps its messages across calls.
    /// </summary>
    class GHToLanritorModelDataConverter
    {
        /// <summary>
        /// Messages recorded during the conversion of Grasshopper model data to LANRITOR model data.
        /// </summary>
        internal HashSet<(GH_RuntimeMessageLevel, string)> conversionMessages => m_conversionMessages;

        /// <summary>
        /// Looks at every stored message, including those left from earlier calls on the same
        /// instance, so an error recorded before makes a later conversion return null at the early
        /// check.
        /// </summary>
        internal bool hasErrors => conversionMessages.Any(m => m.Item1 == GH_RuntimeMessageLevel.Error);

        /// <summary>
        /// When groupsToConvert is null, all line and surface members are converted; otherwise only
        /// those whose componentId equals some group's groupId. Rigid links and tendon profiles are
        /// not filtered by group. The result is null only when errors exist after assignments are
        /// checked. Errors found later, such as an unknown analysis in a material, are recorded but
        /// a model is still returned.
        /// </summary>
        internal LANRITORModelDataEx convertLANRITORModelData(GHModelData modelData, HashSet<AutomatedMemberGroup> groupsToConvert = null)
        {
            // The unit set and analysis category are fixed here, and the mesh checks further down
            // compare against the same category.
            LANRITORModelData lanritorModelData = new LANRITORModelData(new LANRITORUnitSet(modelData.unitSet), modelData.analysisCategory);

            // Base analyses are collected before the loop, so the choice of base does not depend
            // on whether adding an analysis succeeds.
            List<AnalysisGoo> baseAnalyses = modelData.analyses.Where(a => a.Value.isBase).ToList();
            bool multipleBaseAnalysis = baseAnalyses.Count > 1;

            //Add analyses ...
            foreach (AnalysisGoo analysisGoo in modelData.analyses)
            {
                // Only the adding of this analysis is guarded. Its loadcases below are still
                // attempted even if the analysis was rejected, and each rejection is recorded
                // separately.
                try
                {
                    LANRITORAnalysis analysis = lanritorModelData.addAnalysis(analysisGoo.Value.name);
                    if (analysisGoo.Value.gravityOnEntireAnalysis) analysis.addGravity();
                }
                catch (RestrictedByLANRITORException e)
                {
                    m_conversionMessages.Add((GH_RuntimeMessageLevel.Error, e.Message));
                }

                // Loadcases are registered under the analysis name, so a loadcase name is tied to
                // the analysis it is listed in.
                foreach (var loadcase in analysisGoo.Value.loadcases)
                {
                    try
                    {
                        LANRITORLoadcase lanritorLoadcase = lanritorModelData.addLoadcase(loadcase, analysisGoo.Value.name);
                        // Gravity is added to a loadcase only when a factor dictionary exists and
                        // holds that exact loadcase as a key. Other loadcases get no gravity from
                        // this step.
                        if ((analysisGoo.Value.gravityLoadcaseFactors != null) && analysisGoo.Value.gravityLoadcaseFactors.ContainsKey(loadcase))
                        {
                            lanritorLoadcase.addGravity(analysisGoo.Value.gravityLoadcaseFactors[loadcase]);
                        }
                    }
                    catch (RestrictedByLANRITORException e)
                    {
                        m_conversionMessages.Add((GH_RuntimeMessageLevel.Error, e.Message));
                    }
                }
            }
            // The base analysis is set after all analyses exist and before supports are converted,
            // because convertSupportAssignments receives lanritorModelData.baseAnalysis to fill in
            // assignments that name no analysis.
            if (baseAnalyses.Count > 0)
            {
                string newBaseAnalysis = baseAnalyses.First().Value.name;
                lanritorModelData.setBaseAnalysis(newBaseAnalysis);
                // Only the first base analysis in input order is used. For example, with base
                // analyses "A" and "B", "A" becomes the base and one warning names it.
                if (multipleBaseAnalysis) m_conversionMessages.Add((GH_RuntimeMessageLevel.Warning, "Multiple analyses marked as base. " + newBaseAnalysis + " will be treated as the base analysis."));
            }

            //Convert load and support assignments ...
            convertLoadAssignments(modelData.assignments, out List<(LANRITORLoadAssignment, Guid)> pointLineLoadAssignments, out List<(LANRITORLoadAssignmentMember, List<LANRITORSurface>, Guid)> areaLoadAssignments);
            // The component Guids are dropped here. Area tuples keep the same face lists, and the
            // area helpers below shrink those lists in place as faces are matched.
            var lanritorPointLineLoadAssignments = pointLineLoadAssignments.Select(tup => tup.Item1).ToList();
            var lanritorAreaLoadAssignments = areaLoadAssignments.Select(tup => (tup.Item1, tup.Item2)).ToList();

            // Point, line and area load assignments are all checked against the loadcases
            // registered above, and every miss is recorded as an error.
            foreach (var loadAssignment in lanritorPointLineLoadAssignments.Concat(lanritorAreaLoadAssignments.Select(a => a.Item1)))
            {
                if (!lanritorModelData.existsLoadcase(loadAssignment.loadcase)) m_conversionMessages.Add((GH_RuntimeMessageLevel.Error, "Load assignment loadcase " + loadAssignment.loadcase + " has not been defined."));
            }

            convertSupportAssignments(modelData.assignments, lanritorModelData.baseAnalysis, out List<(LANRITORSupportAssignment, Guid)> pointLineSupportAssignments, out List<(LANRITORSupportAssignmentArea, List<LANRITORSurface>, Guid)> areaSupportAssignments);
            var lanritorPointLineSupportAssignments = pointLineSupportAssignments.Select(tup => tup.Item1).ToList();
            var lanritorAreaSupportAssignments = areaSupportAssignments.Select(tup => (tup.Item1, tup.Item2)).ToList();

            foreach (var supportAssignment in lanritorPointLineSupportAssignments.Concat(lanritorAreaSupportAssignments.Select(a => a.Item1)))
            {
                // An assignment with no analysis is accepted. This happens only when both the
                // assignment and the base analysis are empty, because otherwise the base analysis
                // has already been filled in.
                if (!string.IsNullOrEmpty(supportAssignment.analysis) && !lanritorModelData.existsAnalysis(supportAssignment.analysis)) m_conversionMessages.Add((GH_RuntimeMessageLevel.Error, "Support assignment analysis " + supportAssignment.analysis + " has not been defined."));
            }

            // The model is abandoned before any member is created when an error exists, so members
            // are never built on top of undefined loadcases or analyses.
            if (hasErrors) return null;

            // Maps each LANRITOR curve to the Rhino curve it came from, for the result. Line
            // members fill it first and surface boundary curves are added later only when missing.
            Dictionary<LANRITORCurve, Curve> rhinoCurvesTable = new Dictionary<LANRITORCurve, Curve>();
            foreach (LineMemberGoo member in modelData.members.Where(m => m is LineMemberGoo))
            {
                //Dissolve members that are not converted
                if (groupsToConvert != null && !groupsToConvert.Any(g => g.groupId.Equals(member.componentId))) continue;
                string autoGroupName = getAutoGroupName(member.componentId);

                // When a curve key is already present, the first Rhino curve recorded for it
                // stays.
                if (!rhinoCurvesTable.ContainsKey(member.Value.curve)) rhinoCurvesTable.Add(member.Value.curve, member.rhinoCurve);

                List<(LANRITORGeometricLine, string)> geometricAttributes = new List<(LANRITORGeometricLine, string)>();
                if (member.Value.sections != null)
                {
                    foreach (SectionGoo section in member.Value.sections)
                    {
                        LANRITORGeometricLine geometricLine = new LANRITORGeometricLine(section.Value.name, section.Value);
                        geometricLine.setEccentricity(section.ey, section.ez);

                        // A section with no analysis falls back to the base analysis. For example,
                        // an empty section analysis with base "A1" gives "A1". If the base is also
                        // empty, the section's own value is kept and later treated as no analysis.
                        string analysis = string.IsNullOrEmpty(section.analysis) && !string.IsNullOrEmpty(lanritorModelData.baseAnalysis) ? lanritorModelData.baseAnalysis : section.analysis;
                        geometricAttributes.Add((geometricLine, analysis));
                    }
                }

                List<LANRITORLoadAssignment> lineMemberLoadAssignments = new List<LANRITORLoadAssignment>();
                // Point loads are claimed by a line member only when the load point coincides with
                // its start or end point, not with a point inside the span.
                Func<LANRITORLoadAssignment, bool> pointLoadsAssignedToLANRITORLine = la =>
                {
                    LANRITORLoadAssignmentPoint pointLoad = la as LANRITORLoadAssignmentPoint;
                    if (pointLoad == null) return false;

                    return pointIsOnCurveEnds(member.Value.curve, pointLoad.point);
                };
                // Claimed assignments are removed from the shared list, so line members take
                // matching point and line loads before any surface member can see them.
                lineMemberLoadAssignments.AddRange(removeFromListWithFilter(lanritorPointLineLoadAssignments, pointLoadsAssignedToLANRITORLine));
                Func<LANRITORLoadAssignment, bool> lineLoadsAssignedToLANRITORLine = la =>
                {
                    LANRITORLoadAssignmentLine lineLoad = la as LANRITORLoadAssignmentLine;
                    if (lineLoad == null) return false;

                    // A line load must coincide with the member curve as a whole. A load curve
                    // that covers only part of the member is not claimed here.
                    return member.Value.curve.coincidesWith(lineLoad.curve);
                };
                lineMemberLoadAssignments.AddRange(removeFromListWithFilter(lanritorPointLineLoadAssignments, lineLoadsAssignedToLANRITORLine));

                List<LANRITORSupportAssignment> lineMemberSupportAssignments = new List<LANRITORSupportAssignment>();
                Func<LANRITORSupportAssignment, bool> pointSupportsAssignedToLANRITORLine = la =>
                {
                    LANRITORSupportAssignmentPoint pointSup = la as LANRITORSupportAssignmentPoint;
                    if (pointSup == null) return false;

                    return pointIsOnCurveEnds(member.Value.curve, pointSup.point);
                };
                // Supports follow the same rules as loads: point supports at a curve end, line
                // supports on a coinciding curve, each removed once claimed.
                lineMemberSupportAssignments.AddRange(removeFromListWithFilter(lanritorPointLineSupportAssignments, pointSupportsAssignedToLANRITORLine));
                Func<LANRITORSupportAssignment, bool> lineSupportsAssignedToLANRITORLine = la =>
                {
                    LANRITORSupportAssignmentLine lineSup = la as LANRITORSupportAssignmentLine;
                    if (lineSup == null) return false;

                    return member.Value.curve.coincidesWith(lineSup.curve);
                };
                lineMemberSupportAssignments.AddRange(removeFromListWithFilter(lanritorPointLineSupportAssignments, lineSupportsAssignedToLANRITORLine));

                // The member is created after its assignments are gathered, and loads and supports
                // are assigned before materials and sections.
                LANRITORLineMember lanritorLine = lanritorModelData.createLineMember(member.Value.curve);
                lanritorLine.assignLoads(lineMemberLoadAssignments);
                lanritorLine.assignSupports(lineMemberSupportAssignments);

                if (member.Value.materials != null)
                {
                    foreach (MaterialGoo material in member.Value.materials)
                    {
                        // Unlike sections, a material with no analysis is not moved to the base
                        // analysis. It is passed on with an empty analysis.
                        string analysis = string.IsNullOrEmpty(material.analysis) ? string.Empty : material.analysis;
                        // An empty analysis is always accepted. A named one must already exist in
                        // the model, otherwise an error is recorded and the material is skipped.
                        if (string.IsNullOrEmpty(analysis) || lanritorModelData.existsAnalysis(analysis))
                        {
                            lanritorLine.assignMaterial(material.Value, analysis);
                        }
                        else
                        {
                            m_conversionMessages.Add((GH_RuntimeMessageLevel.Error, "Analysis " + analysis + " referenced in material assignment does not exist in the model."));
                        }
                    }
                }

                if (geometricAttributes != null)
                {
                    foreach ((LANRITORGeometricLine section, string analysis) in geometricAttributes)
                    {
                        // A null analysis becomes empty, which skips the existence check below.
                        string validAnalysis = analysis ?? String.Empty;
                        if (string.IsNullOrEmpty(validAnalysis) || lanritorModelData.existsAnalysis(validAnalysis))
                        {
                            lanritorLine.assignGeometricAttribute(section, validAnalysis);
                        }
                        else
                        {
                            m_conversionMessages.Add((GH_RuntimeMessageLevel.Error, "Analysis " + validAnalysis + " referenced in section assignment does not exist in the model."));
                        }
                    }
                }

                if (member.Value.mesh != null)
                {
                    // HasFlag passes when the mesh type's category includes every flag set in the
                    // model's category. A mesh whose category covers the model's category and more
                    // is accepted.
                    if (member.Value.mesh.Value.type.getData().AnalysisCategory.HasFlag(modelData.analysisCategory))
                    {
                        // betaAngle is optional, and the overload without it is used when none is
                        // given.
                        if (member.Value.mesh.betaAngle != null)
                            lanritorLine.assignLineMesh(member.Value.mesh.Value, member.Value.mesh.betaAngle.Value);
                        else
                            lanritorLine.assignLineMesh(member.Value.mesh.Value);
                    }
                    else
                    {
                        m_conversionMessages.Add((GH_RuntimeMessageLevel.Error, "Line mesh analysis category must match with the model's analysis category."));
                    }
                }

                if (member.Value.customAttributes != null)
                {
                    // Attributes are split by goo type into referred and custom ones. Attributes
                    // of any other type are ignored.
                    lanritorLine.assignReferredAttributes(member.Value.customAttributes.Where(c => c is ReferredAttributeGoo).Cast<ReferredAttributeGoo>().Select(r => r.Value));
                    lanritorLine.assignCustomAttributes(member.Value.customAttributes.Where(c => c is CustomAttributeGoo).Cast<CustomAttributeGoo>().Select(r => r.Value));
                }

                if (member.Value.groupNames != null)
                {
                    foreach (string groupName in member.Value.groupNames)
                    {
                        // Empty group names are skipped, but the automatic group below is always
                        // added, so each converted member belongs to the group of its component.
                        if (!string.IsNullOrEmpty(groupName)) lanritorLine.addToGroup(groupName);
                    }
                }
                lanritorLine.addToGroup(autoGroupName);
            }

            //Convert surface members ...
            LANRITORGeometryPreprocessor lanritorGeometryPreprocessor = new LANRITORGeometryPreprocessor(lanritorModelData);
            // Maps each LANRITOR surface to its Rhino face for the result. The first face recorded
            // for a surface key stays.
            Dictionary<LANRITORSurface, BrepFace> rhinoBrepFacesTable = new Dictionary<LANRITORSurface, BrepFace>();
            foreach (SurfaceMemberGoo member in modelData.members.Where(m => m is SurfaceMemberGoo))
            {
                //Dissolve members that are not converted
                if (groupsToConvert != null && !groupsToConvert.Any(g => g.groupId.Equals(member.componentId))) continue;
                string autoGroupName = getAutoGroupName(member.componentId);

                if (!rhinoBrepFacesTable.ContainsKey(member.Value.surface)) rhinoBrepFacesTable.Add(member.Value.surface, member.rhinoFace);

                // Boundary curves already recorded from line members keep their original Rhino
                // curve. Only new curves are converted back from LANRITOR.
                foreach (LANRITORCurve curve in member.Value.surface.allCurves())
                {
                    if (rhinoCurvesTable.ContainsKey(curve)) continue;
                    rhinoCurvesTable.Add(curve, curve.lanritorCurveToRhinoCurve(false));
                }

                // The surface member is created before loads and supports are gathered, so its
                // materials, sections, mesh and groups are set first.
                LANRITORSurfaceMember lanritorSurface = lanritorModelData.createSurfaceMember(member.Value.surface);

                if (member.Value.materials != null)
                {
                    foreach (MaterialGoo material in member.Value.materials)
                    {
                        // A null material analysis becomes empty and is accepted without a check.
                        // A named one must exist in the model.
                        string analysis = material.analysis ?? String.Empty;
                        if (string.IsNullOrEmpty(analysis) || lanritorModelData.existsAnalysis(analysis))
                        {
                            lanritorSurface.assignMaterial(material.Value, analysis);
                        }
                        else
                        {
                            m_conversionMessages.Add((GH_RuntimeMessageLevel.Error, "Analysis " + analysis + " referenced in material assignment does not exist in the model."));
                        }
                    }
                }

                if (member.Value.sections != null)
                {
                    foreach (SurfaceSectionGoo section in member.Value.sections)
                    {
                        // Surface sections, like surface materials, get no base analysis fallback.
                        // Only line member sections do.
                        string analysis = string.IsNullOrEmpty(section.analysis) ? string.Empty : section.analysis;
                        if (string.IsNullOrEmpty(analysis) || lanritorModelData.existsAnalysis(analysis))
                        {
                            lanritorSurface.assignGeometricAttribute(section.Value, analysis);
                        }
                        else
                        {
                            m_conversionMessages.Add((GH_RuntimeMessageLevel.Error, "Analysis " + analysis + " referenced in section assignment does not exist in the model."));
                        }
                    }
                }

                if (member.Value.surfaceMesh != null)
                {
                    // Follows the same category rule as line meshes: the mesh type's category must
                    // include the model's category flags.
                    if (member.Value.surfaceMesh.type.getData().AnalysisCategory.HasFlag(modelData.analysisCategory))
                    {
                        lanritorSurface.assignMesh(member.Value.surfaceMesh);
                    }
                    else
                    {
                        m_conversionMessages.Add((GH_RuntimeMessageLevel.Error, "Surface mesh analysis category must match with the model's analysis category."));
                    }
                }

                if (member.Value.customAttributes != null)
                {
                    lanritorSurface.assignReferredAttributes(member.Value.customAttributes.Where(c => c is ReferredAttributeGoo).Cast<ReferredAttributeGoo>().Select(r => r.Value));
                    lanritorSurface.assignCustomAttributes(member.Value.customAttributes.Where(c => c is CustomAttributeGoo).Cast<CustomAttributeGoo>().Select(r => r.Value));
                }

                if (member.Value.groupNames != null)
                {
                    foreach (string groupName in member.Value.groupNames)
                    {
                        if (!string.IsNullOrEmpty(groupName)) lanritorSurface.addToGroup(groupName);
                    }
                }
                lanritorSurface.addToGroup(autoGroupName);

                List<LANRITORLoadAssignment> surfaceMemberLoadAssignments = new List<LANRITORLoadAssignment>();
                // Point loads are matched against the end points of every curve of the surface,
                // inner loops included.
                Func<LANRITORLoadAssignment, bool> pointLoadsAssignedToSurface = la =>
                {
                    LANRITORLoadAssignmentPoint pointLoad = la as LANRITORLoadAssignmentPoint;
                    if (pointLoad == null) return false;

                    return member.Value.surface.allCurves().Any(c => pointIsOnCurveEnds(c, pointLoad.point));
                };
                surfaceMemberLoadAssignments.AddRange(removeFromListWithFilter(lanritorPointLineLoadAssignments, pointLoadsAssignedToSurface));
                // Line loads are matched only against outer loop curves. A load lying on an inner
                // loop edge is not claimed here and stays in the list unless another member claims
                // it.
                Func<LANRITORLoadAssignment, bool> lineLoadsAssignedToSurface = la =>
                {
                    LANRITORLoadAssignmentLine lineLoad = la as LANRITORLoadAssignmentLine;
                    if (lineLoad == null) return false;

                    return member.Value.surface.outerLoop.getCurves().Any(c => lineLoad.curve.coincidesWith(c));
                };
                surfaceMemberLoadAssignments.AddRange(removeFromListWithFilter(lanritorPointLineLoadAssignments, lineLoadsAssignedToSurface));
                // Area loads are taken by face coincidence. A brep entry stays in the list until
                // all of its faces have been matched by some surface.
                surfaceMemberLoadAssignments.AddRange(getAreaLoadsAssignedToSurfaceMember(member.Value.surface, lanritorAreaLoadAssignments));
                lanritorSurface.assignLoads(surfaceMemberLoadAssignments);
                                
                List<LANRITORSupportAssignment> surfaceMemberSupportAssignments = new List<LANRITORSupportAssignment>();
                Func<LANRITORSupportAssignment, bool> pointSupportsAssignedToSurface = la =>
                {
                    LANRITORSupportAssignmentPoint pointSup = la as LANRITORSupportAssignmentPoint;
                    if (pointSup == null) return false;

                    return member.Value.surface.allCurves().Any(c => pointIsOnCurveEnds(c, pointSup.point));
                };
                surfaceMemberSupportAssignments.AddRange(removeFromListWithFilter(lanritorPointLineSupportAssignments, pointSupportsAssignedToSurface));
                Func<LANRITORSupportAssignment, bool> lineSupportsAssignedToSurface = la =>
                {
                    LANRITORSupportAssignmentLine lineSup = la as LANRITORSupportAssignmentLine;
                    if (lineSup == null) return false;

                    return member.Value.surface.outerLoop.getCurves().Any(c => lineSup.curve.coincidesWith(c));
                };
                surfaceMemberSupportAssignments.AddRange(removeFromListWithFilter(lanritorPointLineSupportAssignments, lineSupportsAssignedToSurface));
                // Area supports come back as new assignments bound to this surface, while point
                // and line supports are the claimed objects themselves.
                surfaceMemberSupportAssignments.AddRange(getAreaSupportsAssignedToSurfaceMember(member.Value.surface, lanritorAreaSupportAssignments));
                lanritorSurface.assignSupports(surfaceMemberSupportAssignments);

                // Called after the surface member exists, so its edges can be mapped to line
                // members created in the earlier loop.
                lanritorGeometryPreprocessor.mapSurfaceEdgesCommonWithLineMembers(lanritorSurface);
            }

            //Convert rigid links ...
            LANRITORRigidLinkConverter rigidLinkConverter = new LANRITORRigidLinkConverter(lanritorModelData);
            int numOfInvalidRigidLinks = 0;
            int rigidLinksWithoutLength = 0;
            foreach (RigidLinkGoo rigidLinkGoo in modelData.members.Where(m => m is RigidLinkGoo))
            {
                var lanritorPoint1 = rigidLinkGoo.Value.point1.rhinoPointToLANRITORPoint(true);
                var lanritorPoint2 = rigidLinkGoo.Value.point2.rhinoPointToLANRITORPoint(true);
                // Both points are converted with units before the comparison, and links whose ends
                // coincide are counted and skipped without being sent to the converter.
                if (lanritorPoint1.coincidesWith(lanritorPoint2))
                {
                    rigidLinksWithoutLength++;
                    continue;
                }

                try
                {
                    // A null result is turned into the same exception the converter throws, so
                    // both cases are counted together as links that could not be mapped.
                    var lanritorRigidLink = rigidLinkConverter.getConvertedRigidLink(lanritorPoint1, lanritorPoint2) ?? throw new LANRITORRigidLinkConverter.RigidLinkCouldNotBeMappedToMember();
                    // Rigid links join the automatic group of their own component, like members
                    // do.
                    lanritorRigidLink.addToGroup(getAutoGroupName(rigidLinkGoo.componentId));
                    lanritorModelData.addRigidLink(lanritorRigidLink);
                }
                catch (LANRITORRigidLinkConverter.RigidLinkCouldNotBeMappedToMember)
                {
                    numOfInvalidRigidLinks++;
                }
            }
            // Failures are reported as one warning with a count, not one per link, for example "3
            // rigid links could not be mapped to any line or surface member."
            if (numOfInvalidRigidLinks > 0)
                m_conversionMessages.Add((GH_RuntimeMessageLevel.Warning, String.Format("{0} rigid links could not be mapped to any line or surface member.", numOfInvalidRigidLinks)));
            if (rigidLinksWithoutLength > 0)
                m_conversionMessages.Add((GH_RuntimeMessageLevel.Warning, String.Format("{0} rigid links have no length and were discarded.", rigidLinksWithoutLength)));

            // Runs after all surfaces and rigid links are added, so every surface can be compared
            // with every other.
            lanritorGeometryPreprocessor.mapCommonSurfaceEdges();

            // Primary joint points and link properties are handled only when the model has members
            // and at least one rigid link was added.
            if (lanritorModelData.hasMembers && lanritorModelData.rigidLinks.Count > 0)
            {
                try
                {
                    rigidLinkConverter.setUniquePrimaryJointPointsForRigidLinks();
                }
                catch (LANRITORRigidLinkConverter.CouldNotCreateLinksWithUniquePrimaryPoints)
                {
                    // A failure to give the links unique primary points is an error, but the model
                    // is still returned.
                    m_conversionMessages.Add((GH_RuntimeMessageLevel.Error, CommonExportMessages.RigidLinksDoNotHaveUniquePrimaryPoints));
                }

                if (!lanritorModelData.canCalculateRigidLinkProperties)
                {
                    m_conversionMessages.Add((GH_RuntimeMessageLevel.Warning, CommonExportMessages.CantCalculateRigidLinkMaterialProperties));
                }
            }

            //Convert tendon profiles ...
            foreach (TendonProfileGoo member in modelData.members.Where(m => m is TendonProfileGoo) )
            {
                // Tendon profiles are added unchanged, with no automatic group and no group
                // filter.
                lanritorModelData.addToModel(member.Value);
            }

            //Notify of left-over load assignments that have not been mapped to an element
            int numLineSurfLoadASsignments = lanritorPointLineLoadAssignments.Count + lanritorAreaLoadAssignments.Count;
            if (numLineSurfLoadASsignments > 0) m_conversionMessages.Add((GH_RuntimeMessageLevel.Warning, string.Format("{0} load assignment(s) could not be matched to a member and were ignored.", numLineSurfLoadASsignments)));
            //Notify of left-over support assignments that have not been mapped to an element
            int numLineSurfSupportASsignments = lanritorPointLineSupportAssignments.Count + lanritorAreaSupportAssignments.Count;
            if (numLineSurfSupportASsignments > 0) m_conversionMessages.Add((GH_RuntimeMessageLevel.Warning, string.Format("{0} support assignment(s) could not be matched to a member and were ignored.", numLineSurfSupportASsignments)));

            // The two tables let callers trace LANRITOR curves and surfaces back to the Rhino
            // curves and faces they came from.
            return new LANRITORModelDataEx(lanritorModelData, rhinoCurvesTable, rhinoBrepFacesTable);
        }

        internal const string AUTO_GROUP_PREFIX = "GH_Auto_";
        internal static string getAutoGroupName(Guid id)
        {
            // The group name depends only on the component Guid, so each member of one component
            // shares one automatic group.
            return AUTO_GROUP_PREFIX + id.toFlattenedString();
        }

        /// <summary>
        /// Produces one support assignment per point and one per curve, and one area entry per
        /// non-null brep. The entry keeps the brep's LANRITOR surfaces so faces can be matched to
        /// surface members later. An empty analysis is replaced by the base analysis when one is
        /// given. Goos of any other assignment type are ignored.
        /// </summary>
        internal static void convertSupportAssignments(IEnumerable<IGH_Goo> assignments, string baseAnalysis, out List<(LANRITORSupportAssignment, Guid)> pointLineSupportAssignments, out List<(LANRITORSupportAssignmentArea, List<LANRITORSurface>, Guid)> areaSupportAssignments)
        {
            pointLineSupportAssignments = new List<(LANRITORSupportAssignment, Guid)>();
            areaSupportAssignments = new List<(LANRITORSupportAssignmentArea, List<LANRITORSurface>, Guid)>();

            foreach (IModificationAwareGoo assignment in assignments.Where(a => a is IModificationAwareGoo))
            {
                if (assignment is AssignSupportPointGoo pointSuppGoo)
                {
                    var rhinoPoints = pointSuppGoo.points;
                    // Points are converted with units, the same way rigid link points are, so the
                    // coincidence tests with member geometry compare values in the same units.
                    var lanritorPoints = rhinoPoints.Select(p => p.rhinoPointToLANRITORPoint(convertUnits: true)).ToList();
                    string analysis = string.IsNullOrEmpty(pointSuppGoo.analysis) && !string.IsNullOrEmpty(baseAnalysis) ? baseAnalysis : pointSuppGoo.analysis;
                    var pointAssignments = lanritorPoints.Select(p => (item1: (LANRITORSupportAssignment)new LANRITORSupportAssignmentPoint(pointSuppGoo.Value, analysis, p), item2: assignment.componentId));
                    pointLineSupportAssignments.AddRange(pointAssignments);
                }
                else if (assignment is AssignSupportLineGoo lineSuppGoo)
                {
                    var rhinoCurves = lineSuppGoo.curves;

                    // All curves of one goo are converted in a single call, and each resulting
                    // LANRITOR curve gets its own line support assignment.
                    var lanritorCurves = rhinoCurves.ToArray().rhinoCurvesToLANRITORCurves().ToList();
                    string analysis = string.IsNullOrEmpty(lineSuppGoo.analysis) && !string.IsNullOrEmpty(baseAnalysis) ? baseAnalysis : lineSuppGoo.analysis;
                    var curveAssignments = lanritorCurves.Select(c => (item1: (LANRITORSupportAssignment)new LANRITORSupportAssignmentLine(lineSuppGoo.Value, analysis, c), item2: assignment.componentId));
                    pointLineSupportAssignments.AddRange(curveAssignments);
                }
                else if (assignment is AssignSupportAreaGoo areaSuppGoo)
                {
                    foreach (Brep rhinoBrep in areaSuppGoo.breps.Where(b => b != null))
                    {
                        // Only the surfaces are kept from the conversion, and its out value is
                        // discarded.
                        var lanritorSrfaces = rhinoBrep.rhinoBrepToLANRITORSurfaces(out _).Select(tup => tup.Item1);
                        string analysis = string.IsNullOrEmpty(areaSuppGoo.analysis) && !string.IsNullOrEmpty(baseAnalysis) ? baseAnalysis : areaSuppGoo.analysis;

                        // The area assignment has no surface. A copy bound to the matched surface
                        // is built in getAreaSupportsAssignedToSurfaceMember.
                        LANRITORSupportAssignmentArea areaSuppAssignment = new LANRITORSupportAssignmentArea(areaSuppGoo.Value, analysis, null);
                        areaSupportAssignments.Add(new(areaSuppAssignment, lanritorSrfaces.ToList(), assignment.componentId));
                    }
                }
            }
        }

        /// <summary>
        /// Unlike supports, loads carry a loadcase and no analysis, so nothing falls back to a base
        /// value here. The loadcases are checked only later, in convertLANRITORModelData.
        /// </summary>
        internal static void convertLoadAssignments(IEnumerable<IGH_Goo> assignments, out List<(LANRITORLoadAssignment, Guid)> pointLineLoadAssignments, out List<(LANRITORLoadAssignmentMember, List<LANRITORSurface>, Guid)> areaLoadAssignments)
        {
            pointLineLoadAssignments = new List<(LANRITORLoadAssignment, Guid)>();
            areaLoadAssignments = new List<(LANRITORLoadAssignmentMember, List<LANRITORSurface>, Guid)>();

            foreach (IModificationAwareGoo assignment in assignments.Where(a => a is IModificationAwareGoo))
            {
                if (assignment is AssignLoadPointGoo pointLoadGoo)
                {
                    var rhinoPoints = pointLoadGoo.points;
                    var lanritorPoints = rhinoPoints.Select(p => p.rhinoPointToLANRITORPoint(convertUnits: true)).ToList();
                    // One load object is shared by the assignments of all points of this goo. Only
                    // the point differs from one assignment to the next.
                    LANRITORConcentratedPointLoad load = new LANRITORConcentratedPointLoad(pointLoadGoo.Value.loadValues, pointLoadGoo.Value.name);

                    pointLineLoadAssignments.AddRange(lanritorPoints.Select(p => (item1: (LANRITORLoadAssignment)new LANRITORLoadAssignmentPoint(load, pointLoadGoo.loadcase, p), item2: assignment.componentId)));
                }
                else if (assignment is AssignLoadLineGoo lineLoadGoo)
                {
                    var rhinoCurves = lineLoadGoo.curves;
                    var lanritorCurves = rhinoCurves.ToArray().rhinoCurvesToLANRITORCurves().ToList();
                    // As with point loads, all curves of this goo share one load object.
                    LANRITORGlobalDistributedLineLoad lineLoad = new LANRITORGlobalDistributedLineLoad(lineLoadGoo.Value.loadValues, lineLoadGoo.Value.name);

                    pointLineLoadAssignments.AddRange(lanritorCurves.Select(c => (item1: (LANRITORLoadAssignment)new LANRITORLoadAssignmentLine(lineLoad, lineLoadGoo.loadcase, c), item2: assignment.componentId)));
                }
                else if (assignment is AssignLoadAreaGoo areaLoadGoo)
                {
                    LANRITORGlobalDistributedAreaLoad areaLoad = new LANRITORGlobalDistributedAreaLoad(areaLoadGoo.Value.loadValues, areaLoadGoo.Value.name);

                    // Null breps are skipped. Each brep gets its own LANRITORLoadAssignmentMember, so
                    // all of its faces share one entry.
                    foreach (Brep rhinoBrep in areaLoadGoo.breps.Where(b => b != null))
                    {
                        //Add face loads to the left-over list, since correspondent faces might not be found in the model. The left-over faces will be discarded.
                        var lanritorSrfaces = rhinoBrep.rhinoBrepToLANRITORSurfaces(out _).Select(tup => tup.Item1);
                        // The face list is a new list for each brep, so removing matched faces
                        // from it later does not affect other entries.
                        areaLoadAssignments.Add(new(new LANRITORLoadAssignmentMember(areaLoad, areaLoadGoo.loadcase), lanritorSrfaces.ToList(), assignment.componentId));
                    }
                }
            }
        }

        /// <summary>
        /// A set, so a message with the same level and text is stored once. For example, two
        /// members naming the same missing analysis "X" give a single error.
        /// </summary>
        private HashSet<(GH_RuntimeMessageLevel, string)> m_conversionMessages = new HashSet<(GH_RuntimeMessageLevel, string)>();
        /// <summary>
        /// Returns a subset of items in provided list that match the provided filter, then removes the items from the provided list.
        /// </summary>
        private IEnumerable<T> removeFromListWithFilter<T>(List<T> list, Func<T, bool> filter)
        {
            // The matches are copied into a list first, so the source list can be changed in the
            // loop below.
            var subsetList = list.Where(li => filter(li)).ToList();

            foreach (var subsetItem in subsetList)
            {
                // Remove deletes the first item equal to the match, so each match costs one
                // removal from the shared list.
                list.Remove(subsetItem);
            }
            return subsetList;
        }
        private IEnumerable<LANRITORSupportAssignmentArea> getAreaSupportsAssignedToSurfaceMember(LANRITORSurface surface, List<(LANRITORSupportAssignmentArea, List<LANRITORSurface>)> areaSupportAssignments)
        {
            var validLanritorAreaSupportAssignments = new List<LANRITORSupportAssignmentArea>();
            // Entries with no assignment object are skipped.
            foreach (var lanritorSpAssignment in areaSupportAssignments.Where(a=> a.Item1 != null))
            {
                var supportAssignment = lanritorSpAssignment.Item1;
                // An entry can match several surfaces over time, one face each, because only the
                // coinciding faces are removed.
                if (lanritorSpAssignment.Item2.Any(s => s.coincidesWith(surface)))
                {
                    // A new assignment is built for each matched surface, carrying the support and
                    // analysis of the entry together with this surface.
                    var lanritorSupportAssignment = new LANRITORSupportAssignmentArea(supportAssignment.support, supportAssignment.analysis, surface);
                    validLanritorAreaSupportAssignments.Add(lanritorSupportAssignment);
                    lanritorSpAssignment.Item2.RemoveAll(s => s.coincidesWith(surface));
                }
            }
            foreach (var validSupportAssignment in validLanritorAreaSupportAssignments)
            {
                // The entry is removed by Equals between the original assignment and the newly
                // built one, once none of its faces remain. Its other faces are kept for later
                // surfaces.
                areaSupportAssignments.Remove(areaSupportAssignments.FirstOrDefault(a => a.Item1.Equals(validSupportAssignment) && a.Item2.Count == 0));
            }
            // Only the surface-bound copies are returned, never the entries from the list.
            return validLanritorAreaSupportAssignments;
        }
        /// <summary>
        /// The assignment object itself is returned. Only the matched faces are taken from a brep
        /// entry, and the entry is dropped once none of its faces remain.
        /// </summary>
        private IEnumerable<LANRITORLoadAssignment> getAreaLoadsAssignedToSurfaceMember(LANRITORSurface surface, List<(LANRITORLoadAssignmentMember, List<LANRITORSurface>)> areaLoadAssignments)
        {
            var validLanritorAreaLoadAssignments = new List<LANRITORLoadAssignment>();
            foreach (var lanritorLoadAssignment in areaLoadAssignments)
            {
                var loadAssignment = lanritorLoadAssignment.Item1;
                // For example, an entry with faces F1 and F2: a surface coinciding with F1 returns
                // the assignment and leaves [F2], so the entry stays. A later surface coinciding
                // with F2 empties the list, and the entry is then removed.
                if (lanritorLoadAssignment.Item2.Any(s => s.coincidesWith(surface)))
                {
                    validLanritorAreaLoadAssignments.Add(loadAssignment);
                    lanritorLoadAssignment.Item2.RemoveAll(s => s.coincidesWith(surface));
                }
            }

            foreach (var validLoadAssignment in validLanritorAreaLoadAssignments)
            {
                // The entry holding that assignment is dropped only when no faces remain. Its
                // other faces are kept for later surfaces.
                areaLoadAssignments.Remove(areaLoadAssignments.FirstOrDefault(a => a.Item1.Equals(validLoadAssignment) && a.Item2.Count == 0));
            }
            return validLanritorAreaLoadAssignments;
        }


        /// <summary>
        /// Checks if a point is located on either end of the curve
        /// </summary>
        /// <param name="curve">LANRITOR line</param>
        /// <param name="point">LANRITOR point</param>
        private bool pointIsOnCurveEnds(LANRITORCurve curve, LANRITORPoint point)
        {
            // Only the two end points are tested. Coincidence is decided by the LANRITOR point
            // comparison, not by exact equality.
            return point.coincidesWith(curve.startPoint) || point.coincidesWith(curve.endPoint);
        }
    }
}
