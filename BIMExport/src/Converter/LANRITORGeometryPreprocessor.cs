using System;
using System.Collections.Generic;
using System.Linq;
using BIMExport.Logging;
using BIMExport.LANRITORGeometry;
using BIMExport.LANRITORModelObjects;

namespace BIMExport.Converter
{
    /// <summary>
    /// Splits line members and surface edges at intersection points and rebuilds them as new
    /// members created in the model data, carrying over loads, supports, materials, attributes and
    /// meshes.
    /// </summary>
    public class LANRITORGeometryPreprocessor
    {
        private LANRITORModelData m_lanritorModelData;
        private LANRITORGeometryLineMemberPreprocessor m_lineMemberPreprocessor;
        private LANRITORGeometrySurfaceMemberPreprocessor m_surfaceMemberPreprocessor;

        public LANRITORGeometryPreprocessor(LANRITORModelData lanritorModelData)
        {
            m_lanritorModelData = lanritorModelData;
            m_lineMemberPreprocessor = new LANRITORGeometryLineMemberPreprocessor(m_lanritorModelData);
            m_surfaceMemberPreprocessor = new LANRITORGeometrySurfaceMemberPreprocessor();
        }

        /// <summary>
        /// The intersections are sorted here by normalizedCurveParameter, so they must be given as
        /// parameters along this member's curve. With k intersections the member splits into k + 1
        /// pieces.
        /// </summary>
        public List<LANRITORLineMember> splitLineMemberAtIntersections(LANRITORLineMember lineMember, List<LANRITORCurveCurveIntersection> intersections)
        {
            List<LANRITORCurve> subCurves = LANRITORGeometryPreprocessorShared.getCurveSplitAtIntersections(lineMember.curve, intersections);
            return m_lineMemberPreprocessor.splitLineMemberAtCoordinates(lineMember, subCurves);
            
        }

        public LANRITORSurfaceMember splitSurfaceEdgesAtIntersections(LANRITORSurfaceMember surfaceMember, 
            List<LANRITORCurveCurveIntersection> intersections)
        {
            // split the surface member's outer line members at the intersections and assign the loads/supports to the new member

            List<LANRITORCurve> splitEdgeCurves = new List<LANRITORCurve>();
            List<LANRITORLoadAssignment> loadAssignments = new List<LANRITORLoadAssignment>();
            List<LANRITORSupportAssignment> supportAssignments = new List<LANRITORSupportAssignment>();

            // Each edge is split only at the intersections that lie on it. The sub-curves are
            // collected in edge order, so the rebuilt loop keeps the original edge sequence.
            foreach (var edgeLineMember in surfaceMember.outerLineMembers)
            {
                
                var originalCurve = edgeLineMember.curve;
                var subCurves = m_surfaceMemberPreprocessor.splitSurfaceMemberEdgeCurve(originalCurve, intersections);

                splitEdgeCurves.AddRange(subCurves);
                // These line members are created only to receive the split loads and supports.
                // They are not added to the new surface member.
                var splitLineMembers = subCurves.Select(c => m_lanritorModelData.createLineMember(c)).ToList();
                
                // assign loads from the edge line member to the split line members split at the intersections
                LANRITORGeometryPreprocessorShared.splitAndAssignLoadAssignments(edgeLineMember, splitLineMembers);
                
                // assign supports from the edge line member to the split line members split at the intersections
                LANRITORGeometryPreprocessorShared.splitAndAssignSupportAssignments(edgeLineMember, splitLineMembers);
            }
            
            // also add back the load/support assignments from the original
            // while loads are applied only when the are polyedges are split
            // supports can be applied to non-surface members as well (points or lines) so assign them
            // if no line member has been created for the relative support/load footprint because splitting
            // occurred
            loadAssignments.AddRange(surfaceMember.loadAssignments);
            // Surface-level loads and supports are carried over unchanged, since the surface
            // footprint is only re-subdivided along its edges and is not moved.
            supportAssignments.AddRange(surfaceMember.supportAssignments);

            // create a new surface member based on the split edges
            LANRITORPlanarCurveLoop outerLoop = LANRITORPlanarCurveLoop.create(splitEdgeCurves);
            LANRITORPlanarSurface outerTrimmedCurveLoop = new LANRITORPlanarSurface(outerLoop);
            LANRITORSurfaceMember newSurfaceMember = m_lanritorModelData.createSurfaceMember(outerTrimmedCurveLoop);
            newSurfaceMember.assignLoads(loadAssignments);
            newSurfaceMember.assignSupports(supportAssignments);
            newSurfaceMember.assignMaterials(surfaceMember.materialAssignments);
            newSurfaceMember.assignLocalCoordinateSystem(surfaceMember.localCoordinateSystem);
            // Attributes and mesh are optional on the source member and are assigned only when
            // present.
            if (surfaceMember.geometricAttributeAssignments != null)
            {
                newSurfaceMember.assignGeometricAttributes(surfaceMember.geometricAttributeAssignments);
            }
            
            if (surfaceMember.mesh != null)
            {
                newSurfaceMember.assignMesh(surfaceMember.mesh);
            }

            return newSurfaceMember;
        }
        
        /// <summary>
        /// Splits the surface member's edges where a line member ends on them, so that the line
        /// and the edge meet at a shared point.
        /// </summary>
        public void mapSurfaceEdgesCommonWithLineMembers(LANRITORSurfaceMember surfaceMember)
        {
            var edges = surfaceMember.outerLineMembers.ToList();
            splitSurfaceEdgesAtPoints(surfaceMember, m_lanritorModelData.lineMembers.Where(l => !edges.Contains(l)).SelectMany(l => new[] { l.curve.startPoint, l.curve.endPoint }));
        }

        /// <summary>
        /// Splits the edges of every surface member where an edge of another surface member ends
        /// on them, so that neighbouring surfaces share their edge lines.
        /// </summary>
        public void mapCommonSurfaceEdges()
        {
            foreach (var surfaceMember in m_lanritorModelData.surfaceMembers.ToList())
            {
                var otherEdges = m_lanritorModelData.surfaceMembers.Where(s => s != surfaceMember).SelectMany(s => s.outerLineMembers);
                splitSurfaceEdgesAtPoints(surfaceMember, otherEdges.SelectMany(l => new[] { l.curve.startPoint, l.curve.endPoint }).ToList());
            }
        }

        /// <summary>
        /// Replaces the surface member by one whose edges are split at the points that lie inside
        /// them; a member with no such point stays as it is.
        /// </summary>
        private void splitSurfaceEdgesAtPoints(LANRITORSurfaceMember surfaceMember, IEnumerable<LANRITORPoint> points)
        {
            var intersections = (from edge in surfaceMember.outerLineMembers
                                 from point in points.Distinct()
                                 where edge.curve.contains(point) && !point.coincidesWith(edge.curve.startPoint) && !point.coincidesWith(edge.curve.endPoint)
                                 select new LANRITORCurveCurveIntersection(point, edge.curve.getPointParametricPosition(point))).ToList();
            if (intersections.Count == 0) return;
            splitSurfaceEdgesAtIntersections(surfaceMember, intersections);
            m_lanritorModelData.removeSurfaceMember(surfaceMember);
        }

        private class LANRITORGeometryLineMemberPreprocessor
        {
            private LANRITORModelData m_lanritorModelData;
            public LANRITORGeometryLineMemberPreprocessor(LANRITORModelData lanritorModelData)
            {
                m_lanritorModelData = lanritorModelData;
            }
            public List<LANRITORLineMember> splitLineMemberAtCoordinates(LANRITORLineMember lineMember, List<LANRITORCurve> subCurves)
            {
                List<LANRITORLineMember> splitLineMembers = new List<LANRITORLineMember>();

                LANRITORLocalCoordinateSystem localCoordinatesystem = lineMember.lineMeshAssignment?.localCoordinateSystem;
                // Tracks the previous arc. Each later arc rotates the coordinate system by that
                // arc's sweep, so the local axes follow the curve along consecutive arc pieces
                // instead of all keeping the start orientation.
                LANRITORArc lastmaxsweptarc = null;

                foreach (var subCuve in subCurves)
                {
                    // Rotation happens only for arcs and only when the mesh carries its own
                    // coordinate system. Line pieces keep whatever orientation the last arc left
                    // behind.
                    if (subCuve is LANRITORArc arc && localCoordinatesystem != null)
                    {

                        if (lastmaxsweptarc != null)
                        {
                            var rot_angle = lastmaxsweptarc.getMaxSweptAngle();
                            localCoordinatesystem = localCoordinatesystem.rotateAround(lastmaxsweptarc.planeNormal, rot_angle);
                        }

                        lastmaxsweptarc = arc;
                    }

                    LANRITORLineMember splitLineMember = m_lanritorModelData.createLineMember(subCuve);
                    splitLineMember.assignMaterials(lineMember.materialAssignments);
                    splitLineMember.assignGeometricAttributes(lineMember.geometricAttributeAssignments);

                    if(lineMember.lineMeshAssignment != null)
                    {
                        // Without a coordinate system the original mesh assignment is shared
                        // as-is. Otherwise the mesh is reassigned with the system rotated for this
                        // piece.
                        if(localCoordinatesystem == null)
                        {
                            splitLineMember.assignLineMesh(lineMember.lineMeshAssignment);
                        }
                        else
                        {
                            splitLineMember.assignLineMesh(lineMember.lineMeshAssignment.lineMesh, localCoordinatesystem);
                        }

                    }
                    
                    splitLineMembers.Add(splitLineMember);
                }
                
                // assign loads to the split line features created from the edge line member
                LANRITORGeometryPreprocessorShared.splitAndAssignLoadAssignments(lineMember, splitLineMembers);

                // assign supports from the edge line member to the split line features
                LANRITORGeometryPreprocessorShared.splitAndAssignSupportAssignments(lineMember, splitLineMembers);
                
                return splitLineMembers;
            }
        }
        private static class LANRITORGeometryPreprocessorShared
        {

            /// <summary>
            /// Static state shared by all callers. Every split overwrites it, so it holds only the
            /// most recent call's sorted intersections, and it is null before the first split.
            /// </summary>
            private static List<LANRITORCurveCurveIntersection> m_sortedIntersections;

            public static IReadOnlyList<LANRITORCurveCurveIntersection> SortedIntersections
            {
                get { return m_sortedIntersections.AsReadOnly(); }
            }

            public static List<LANRITORCurve> getCurveSplitAtIntersections(LANRITORCurve curve, IReadOnlyList<LANRITORCurveCurveIntersection> intersections)
            {
                List<LANRITORPoint> getSubCurveCoordinates(LANRITORCurve _curve, IReadOnlyList<LANRITORCurveCurveIntersection> _intersections)
                {
                    m_sortedIntersections =_intersections.OrderBy(i => i.normalizedCurveParameter).ToList();

                    // Points go start, then the sorted intersections, then end, so consecutive
                    // pairs bound each sub-curve. With no intersections this yields one sub-curve
                    // from start to end.
                    List<LANRITORPoint> subCurveCoordinates = new List<LANRITORPoint>() { _curve.startPoint };
                    subCurveCoordinates.AddRange(m_sortedIntersections.Select(intersection => intersection.point));
                    subCurveCoordinates.Add(_curve.endPoint);
                    return subCurveCoordinates;
                }
                
                List<LANRITORPoint> subCurvePoints = getSubCurveCoordinates(curve, intersections);

                List<LANRITORCurve> subCurves = new List<LANRITORCurve>();
                // Two intersections that sit at the same point, or on an endpoint, give a
                // sub-curve of zero length. Duplicates are not removed.
                for (int i = 0; i < subCurvePoints.Count - 1; i++)
                {
                    LANRITORPoint curveStart = subCurvePoints[i];
                    LANRITORPoint curveEnd = subCurvePoints[i + 1];
                    subCurves.Add(splitIntersectedCurve(curve, curveStart, curveEnd));
                }

                return subCurves;
            }

            public static LANRITORCurve splitIntersectedCurve(LANRITORCurve curve, LANRITORPoint curveStart, LANRITORPoint curveEnd)
            {
                if (curve is LANRITORLine)
                {
                    return new LANRITORLine(curveStart, curveEnd);
                }
                else if (curve is LANRITORArc)
                {
                    LANRITORArc originalArc = curve as LANRITORArc;
                    // Keeps the original centre, radius, plane and type, so each piece lies on the
                    // same circle.
                    return new LANRITORArc(curveStart, curveEnd, originalArc.center, originalArc.radius,
                        originalArc.planeNormal, originalArc.type);
                }
                else
                {
                    // Any other curve type is returned whole, so each of its "pieces" is the full
                    // original curve.
                    return curve;
                }
            }

            public static void splitAndAssignSupportAssignments(LANRITORLineMember originalLineMember, IEnumerable<LANRITORLineMember> splitLineMembers)
            {
                foreach (var splitLineMember in splitLineMembers)
                {
                    // copy the supports of the source member to all portions of the split member
                    splitLineMember.assignSupports(originalLineMember.supportAssignments);
                }

                // shared point members between both the original line member and the split ones need to have the supports re-applied on them
                List<LANRITORPointMember> originalSharedPointMembers =
                    originalLineMember.getDependentLOFMembers().Cast<LANRITORPointMember>().ToList();

                // Point features of the point members that hang off the new pieces. The supports
                // of the original's point members are transferred to these by matching coincident
                // locations.
                HashSet<LANRITORPointFeature> lineMemberPointFeatures =  splitLineMembers
                    .SelectMany(lm => lm.getDependentLOFMembers()).Cast<LANRITORPointMember>().ToList()
                    .Select(pf => pf.pointFeature).ToHashSet();

                foreach (var pointMember in originalSharedPointMembers)
                {
                    // apply all supports to the shared member belonging to the split line member

                    foreach (var supportAssignment in pointMember.supportAssignments)
                    {
                        LANRITORPointFeature equalPointFeature = lineMemberPointFeatures
                            .FirstOrDefault(p => p.point.coincidesWith(pointMember.point));
                        // A support is added only when no coincident point exists on the pieces or
                        // the point already has it, so running this again adds no duplicates.
                        if (equalPointFeature != null &&
                            !(equalPointFeature.associatedMember.supportAssignments.Contains(supportAssignment)))
                        {
                            equalPointFeature.associatedMember.assignSupport(supportAssignment);
                        }
                    }
                }

            }

            public static void splitAndAssignLoadAssignments(LANRITORLineMember originalLineMember,
                IEnumerable<LANRITORLineMember> splitLineMembers)
            {
                // assign loads to the newly split line features.
                // If a line member is a beam with internal load, warn that internal loads won't be applied / moved
                foreach (var splitLineMember in splitLineMembers)
                {
                    foreach (var loadAssignment in originalLineMember.loadAssignments)
                    {
                        // considers only global line loads, as the beams with the beam loads are excluded 
                        if (loadAssignment.load is LANRITORInternalBeamDistributedLoad)
                        {
                            ExportMessageLogger.addExportMessage(CommonExportMessagePresets.internalBeamDistributedLoadIgnoredOnSplittableLine);
                        }
                        else if (loadAssignment.load is LANRITORGlobalDistributedLineLoad)
                        {
                            // The whole load goes to every piece. It is not cut to each piece's
                            // length.
                            splitLineMember.assignLoad(loadAssignment);
                        }
                    }
                }

                // shared point members between both the original line member and the split ones need to have the loads re-applied on them
                List<LANRITORPointMember> originalSharedPointMembers =
                    originalLineMember.getDependentLOFMembers().Cast<LANRITORPointMember>().ToList();

                HashSet<LANRITORPointFeature> lineMemberPointFeatures =  splitLineMembers
                    .SelectMany(lm => lm.getDependentLOFMembers()).Cast<LANRITORPointMember>().ToList()
                    .Select(pf => pf.pointFeature).ToHashSet();
                
                foreach (var pointMember in originalSharedPointMembers)
                {
                    // apply all loads to the shared member belonging to the split line member

                    foreach (var loadAssignment in pointMember.loadAssignments)
                    {
                        LANRITORPointFeature equalPointFeature = lineMemberPointFeatures
                            .FirstOrDefault(p => p.point.coincidesWith(pointMember.point));
                        if (equalPointFeature != null &&
                            !(equalPointFeature.associatedMember.loadAssignments.Contains(loadAssignment)))
                        {
                            equalPointFeature.associatedMember.assignLoad(loadAssignment);
                        }
                    }
                }

            }
        }
        
        private class LANRITORGeometrySurfaceMemberPreprocessor
        {
            /// <summary>
            /// The containment test drops intersections that lie off this edge, so a shared list
            /// can be passed for every edge of a loop.
            /// </summary>
            public List<LANRITORCurve> splitSurfaceMemberEdgeCurve(LANRITORCurve curve, List<LANRITORCurveCurveIntersection> intersections)
            {
                // take intersections that are within this curve
                List<LANRITORCurveCurveIntersection> intersectionsOnCurve =
                    intersections.Where(i => curve.contains(i.point)).ToList();
                    
                return LANRITORGeometryPreprocessorShared.getCurveSplitAtIntersections(curve, intersectionsOnCurve);
            }

            public void assignLoadsSupportsToSplitLineMembers(LANRITORLineMember lineMember, IEnumerable<LANRITORLineMember> splitLineMembers)
            {
                // assign loads/supports to the newly split line features. 
                // Loads and supports are directly assigned since the geometry footprint does not change as in the CurveLoop
                foreach (var loadAssignment in lineMember.loadAssignments)
                {
                    // internal beam loads to a layer line won't be supported as this would 
                    // require local beam geometry information
                    if (loadAssignment.load is LANRITORInternalBeamDistributedLoad)
                    {
                        ExportMessageLogger.addExportMessage(CommonExportMessagePresets.internalBeamDistributedLoadIgnoredOnSplittableLine);
                    }
                    else
                    {
                        foreach (var splitLineMember in splitLineMembers)
                        {
                            // copy the load from the edge line member to the newly split line member
                            splitLineMember.assignLoad(loadAssignment);
                        }
                    }
                }
                foreach (var supportAssignment in lineMember.supportAssignments)
                {
                    // copy the support from the edge line member to the newly split line member
                    foreach (var splitLineMember in splitLineMembers)
                    {
                        splitLineMember.assignSupport(supportAssignment);
                    }
                }
            }
        }
    }
}
