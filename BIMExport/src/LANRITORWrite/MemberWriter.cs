using BIMExport.LANRITORGeometry;
using BIMExport.LANRITORModelObjects;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace BIMExport.LANRITORWrite
{
    /// <summary>
    /// Writes the script commands that recreate exported point, line, surface and volume members,
    /// add them to the master object set and add them to their named groups. All output is appended
    /// to one shared StringBuilder, so the order of calls is the order of the script.
    /// </summary>
    class MemberWriter
    {
        protected LANRITORModelData m_lanritorModelData;

        protected StringBuilder m_sb;

        private List<string> m_groups;
        
        /// <summary>
        /// The position of each name in groups decides which group variable a member is added to,
        /// so this list must be in the same order as the groups declared earlier in the script.
        /// </summary>
        public MemberWriter(LANRITORModelData lanritorModelData, StringBuilder stringBuilder, List<string> groups)
        {
            m_lanritorModelData = lanritorModelData;
            m_sb = stringBuilder;
            m_groups = groups;
        }

        /// <summary>
        /// Writes LANRITOR code to create a point feature
        /// </summary>
        /// <param name="pointFeature">The feature for which to write the LANRITOR</param>
        public void writeLANRITORForPointFeature(LANRITORPointFeature pointFeature, bool translateInGlobalSystem)
        {
            // Members pass true so their points are written in the global system. Features that
            // are only building blocks can keep their local coordinates.
            LANRITORPoint pointToExport = translateInGlobalSystem ? pointFeature.point.getTranslated() : pointFeature.point;
            string pointName = LANRITORVariableNames.pointName(pointFeature);
            // The create call returns a set of objects, and the first "point" object is bound to
            // the feature's variable so later commands can refer to it by name.
            m_sb.AppendLine("set " + pointName + " = db.createPoint(" +
                CommonWriterMethods.getCoordString(pointToExport) + ")" + ".getObjects(\"point\")(0)");
        }

        /// <summary>
        /// Writes LANRITOR code to create a line feature
        /// </summary>
        /// <param name="lineFeature">The feature for which to write the LANRITOR</param>
        public void writeLANRITORForLineFeature(LANRITORLineFeature lineFeature, bool translateInGlobalSystem)
        {
            m_sb.AppendLine(CommonWriterMethods.getLANRITORToCreateCurve(lineFeature, translateInGlobalSystem));
        }

        /// <summary>
        /// Writes LANRITOR code to create a surface feature
        /// </summary>
        /// <param name="surfaceFeature">The feature for which to write the LANRITOR</param>
        public void writeLANRITORForSurfaceFeature(LANRITORSurfaceFeature surfaceFeature)
        {
            // Surfaces that are neither planar nor NURBS produce no output here.
            if (surfaceFeature.surface is LANRITORPlanarSurface)
            {
                if (surfaceFeature.surface.hasHoles)
                {
                    writeLANRITORForPlanarSurfaceFeatureWithHoles(surfaceFeature);
                }
                else
                {
                    writeLANRITORForPlanarSurfaceFeature(surfaceFeature);
                }
            }
            else if (surfaceFeature.surface is LANRITORNurbsSurface)
            {
                writeLANRITORForNurbsSurfaceFeatureCoons(surfaceFeature);
            }
        }

        /// <summary>
        /// Write the LANRITOR for a  surface member that has holes. In this situation we first
        /// need to create a planar surface map in BIMxchange that will contain the data
        /// for the NURBS surface representation. Then we need to map that with a call to
        /// create the Surface member using the LANRITOR call 'surfaceFromMap'
        /// </summary>
        /// <param name="surfaceFeature">The feature for which to write the LANRITOR</param>
        private void writeLANRITORForPlanarSurfaceFeatureWithHoles(LANRITORSurfaceFeature surfaceFeature)
        {
            LANRITORNurbsSurface nurbSurface = ((LANRITORPlanarSurface)surfaceFeature.surface).toNurbSurface();
            string surfaceName = LANRITORVariableNames.surfaceName(surfaceFeature);

            // geometryData is one object reused by every command in the script, so it is reset
            // first to stop settings from an earlier surface leaking into this one.
            m_sb.AppendLine("call geometryData.setAllDefaults()");
            m_sb.AppendLine("call geometryData.setCreateMethod(\"nurb\")");
            m_sb.AppendLine(string.Format("call geometryData.setUDegree({0})", nurbSurface.degreeU));
            m_sb.AppendLine(string.Format("call geometryData.setVDegree({0})", nurbSurface.degreeV));

            foreach (LANRITORNurbsKnot knot in nurbSurface.knotsU)
            {
                m_sb.AppendLine(string.Format("call geometryData.addUKnot({0}, {1})", knot.value, knot.multiplicity));
            }
            foreach (LANRITORNurbsKnot knot in nurbSurface.knotsV)
            {
                m_sb.AppendLine(string.Format("call geometryData.addVKnot({0}, {1})", knot.value, knot.multiplicity));
            }
            // The grid size is written before any coordinates or weights, which are addressed by
            // (i, j) within that grid. For example, a 3 by 4 grid writes 12 coordinate lines.
            m_sb.AppendLine(string.Format("call geometryData.setControlPointSizes({0}, {1})",
                nurbSurface.controlPoints.GetLength(0), nurbSurface.controlPoints.GetLength(1)));
            for (int i = 0; i < nurbSurface.controlPoints.GetLength(0); i++)
            {
                for (int j = 0; j < nurbSurface.controlPoints.GetLength(1); j++)
                {
                    m_sb.AppendLine(string.Format("call geometryData.setControlPointCoords({0}, {1}, {2})", i, j,
                        CommonWriterMethods.getCoordString(nurbSurface.controlPoints[i, j].point)));
                }
            }
            // Weights are written only for rational surfaces. Non-rational surfaces keep the
            // default weights set by setAllDefaults.
            if (nurbSurface.isRational)
            {
                for (int i = 0; i < nurbSurface.controlPoints.GetLength(0); i++)
                {
                    for (int j = 0; j < nurbSurface.controlPoints.GetLength(1); j++)
                    {
                        m_sb.AppendLine(string.Format("call geometryData.setWeight({0}, {1}, {2})", i, j,
                            nurbSurface.controlPoints[i, j].weight));
                    }
                }
            }
            // The map is stored under id 1. The surfaceFromMap step below must use the same id to
            // pick it up.
            m_sb.AppendLine("call geometryData.setSurfaceMapId(1)");
            m_sb.AppendLine("call database.createGeometryMap(geometryData)");

            // Next craete the surfaceFromMap version
            m_sb.AppendLine();
            m_sb.AppendLine("call geometryData.setAllDefaults()");
            m_sb.AppendLine("call geometryData.setCreateMethod(\"surfaceFromMap\")");
            // Create strings for the LPIs for the outer lines and inner lines
            m_sb.AppendLine("call geometryData.setSurfaceMapId(1)");
            foreach (LANRITORLineFeature lineFeature in surfaceFeature.lineFeaturesOuter)
            {
                string lineName = LANRITORVariableNames.lineName(lineFeature);
                m_sb.AppendLine("call geometryData.addSurfaceOuterLineFromMapData(" + lineName + ", 0, 0)");
            }
            // Each inner array is one hole. loopIndex tells the package which hole a line belongs
            // to, so every line of one hole shares the same index, and the count goes up once per
            // hole.
            int loopIndex = 0;
            foreach (LANRITORLineFeature[] lineFeaturesInner in surfaceFeature.lineFeaturesInner)
            {
                foreach (LANRITORLineFeature lineFeature in lineFeaturesInner)
                {
                    string lineName = LANRITORVariableNames.lineName(lineFeature);
                    m_sb.AppendLine(string.Format("call geometryData.addSurfaceInnerLineFromMapData({0}, {1}, 0, 0)",
                        loopIndex, lineName));
                }
                loopIndex++;
            }
            m_sb.AppendLine("set " + surfaceName + " = database.createSurface(geometryData).getObjects(\"surface\")(0)");
            // The maps are cleared once the surface exists, so the next surface that reuses map id
            // 1 does not find stale data.
            m_sb.AppendLine("call database.deleteAllGeometryMaps()");
        }

        /// <summary>
        /// Write the LANRITOR for a NURBS surface feature as a coons surface created
        /// from the lines of its outer boundary.
        /// </summary>
        /// <param name="surfaceFeature">The feature for which to write the LANRITOR</param>
        private void writeLANRITORForNurbsSurfaceFeatureCoons(LANRITORSurfaceFeature surfaceFeature)
        {
            m_sb.AppendLine("set surfaceLines = newObjectset()");
            foreach (LANRITORLineFeature lineFeature in surfaceFeature.lineFeaturesOuter)
            {
                string lineName = LANRITORVariableNames.lineName(lineFeature);
                m_sb.AppendLine("surfaceLines.Add(" + lineName + ")");
            }

            // The coons surface is built only from the outer boundary lines. This path writes no
            // inner loops.
            m_sb.AppendLine("call geometryData.setAllDefaults()");
            m_sb.AppendLine("call geometryData.setSurfaceMapId(1)");
            m_sb.AppendLine("call geometryData.setCreateMethod(\"coons\")");
            m_sb.AppendLine("call geometryData.setLowerOrderGeometryType(\"lines\")");
            m_sb.AppendLine();

            string surfaceName = LANRITORVariableNames.surfaceName(surfaceFeature);
            m_sb.AppendLine("set " + surfaceName + " = surfaceLines.createSurface(geometryData)" + ".getObjects(\"surface\")(0)");
        }

        /// <summary>
        /// Write the LANRITOR for a Planar surface member, with a boundary described by
        /// lines without any holes in the surface.
        /// </summary>
        /// <param name="surfaceFeature">The feature for which to write the LANRITOR</param>
        private void writeLANRITORForPlanarSurfaceFeature(LANRITORSurfaceFeature surfaceFeature)
        {
            m_sb.AppendLine("set surfaceLines = newObjectset()");
            foreach (LANRITORLineFeature lineFeature in surfaceFeature.lineFeaturesOuter)
            {
                string lineName = LANRITORVariableNames.lineName(lineFeature);
                m_sb.AppendLine("surfaceLines.Add(" + lineName + ")");
            }

            string surfaceName = LANRITORVariableNames.surfaceName(surfaceFeature);
            m_sb.AppendLine("call geometryData.setAllDefaults()");
            m_sb.AppendLine("call geometryData.setCreateMethod(\"planar\")");
            m_sb.AppendLine("call geometryData.setLowerOrderGeometryType(\"lines\")");
            m_sb.AppendLine("set " + surfaceName + " = surfaceLines.createSurface(geometryData)" + ".getObjects(\"surface\")(0)");
            // The temporary set is released because every planar surface reuses the same variable
            // name.
            m_sb.AppendLine("set surfaceLines = nothing");
        }

        /// <summary>
        /// Writes LANRITOR code to create a point member
        /// </summary>
        /// <param name="pointMember">The member for which to write the LANRITOR</param>
        public void writeLANRITORForPointMember(LANRITORPointMember pointMember)
        {
            writeLANRITORForPointFeature(pointMember.pointFeature, true);
            string pointMemberName = LANRITORVariableNames.memberName(pointMember);
            // A member is added to the master set only after its create command, so the variable
            // is already bound when it is added.
            m_sb.AppendLine(LANRITORVariableNames.masterObjectSetName() + ".Add(" + pointMemberName + ")");

            writeLANRITORToAddToGroup(pointMember, pointMemberName);
        }

        /// <summary>
        /// Writes LANRITOR code to create a line member
        /// </summary>
        /// <param name="lineMember">The member for which to write the LANRITOR</param>
        public void writeLANRITORForLineMember(LANRITORLineMember lineMember)
        {
            writeLANRITORForLineFeature(lineMember.lineFeature, true);
            string lineMemberName = LANRITORVariableNames.memberName(lineMember);
            m_sb.AppendLine(LANRITORVariableNames.masterObjectSetName() + ".Add(" + lineMemberName + ")");

            writeLANRITORToAddToGroup(lineMember, lineMemberName);
        }

        /// <summary>
        /// Writes LANRITOR code to create a surface member.
        /// </summary>
        /// <param name="member">The member for which to write the LANRITOR</param>
        public void writeLANRITORForSurfaceMember(LANRITORSurfaceMember member)
        {
            writeLANRITORForSurfaceFeature(member.surfaceFeature);

            string surfaceMemberName = LANRITORVariableNames.memberName(member);
            // The axes are cycled only when the member has a local coordinate system. Otherwise
            // the surface keeps the orientation it was created with.
            if (member.localCoordinateSystem != null)
            {
                m_sb.AppendLine("call geometryData.setVectorX(" + CommonWriterMethods.getCoordString(member.localCoordinateSystem.xTransformation) + ")");
                m_sb.AppendLine("call geometryData.setVectorY(" + CommonWriterMethods.getCoordString(member.localCoordinateSystem.yTransformation) + ")");
                m_sb.AppendLine("call geometryData.setVectorZ(" + CommonWriterMethods.getCoordString(member.localCoordinateSystem.zTransformation) + ")");
                m_sb.AppendLine("call geometryData.setCycleType(\"axes\")");
                m_sb.AppendLine("call " + surfaceMemberName + ".cycle(geometryData)");
            }
            m_sb.AppendLine(LANRITORVariableNames.masterObjectSetName() + ".Add(" + surfaceMemberName + ")");

            writeLANRITORToAddToGroup(member, surfaceMemberName);
        }

        /// <summary>
        /// Adds the member's variable to each named group it belongs to. Null or empty group names
        /// are skipped, and a member with no group list writes nothing.
        /// </summary>
        public void writeLANRITORToAddToGroup(LANRITORMember member, string feature)
        {
            if (member.groupNames != null)
            {
                // Add it to any groups
                foreach (string groupName in member.groupNames)
                {
                    if (!string.IsNullOrEmpty(groupName))
                    {
                        // The group variable name comes from the name's position in m_groups, not
                        // from the name itself.
                        string group = LANRITORVariableNames.groupName(m_groups.IndexOf(groupName));
                        m_sb.AppendLine("call " + group + ".add(" + feature + ")");
                    }
                }
            }
        }
        
        /// <summary>
        /// Write the LANRITOR for a potentially trimmed NURB surface member.
        /// We first create the nurbs map with the information and then create the surface specifying
        /// the NURB map data and outer and inner brep trims to specify a potentially trimmed surface.
        /// </summary>
        /// <param name="member">The member for which to write the LANRITOR</param>
        private void writeLANRITORForNurbsSurfaceMember(LANRITORSurfaceMember member)
        {
            // The trimmed surface is built in three stages: the outer boundary lines, then the
            // hole outlines, then the NURBS map and its trim curve maps. The surface is created
            // only after all of these exist.
            LANRITORNurbsSurface nurbsSurface = member.surface as LANRITORNurbsSurface;
            m_sb.AppendLine("set lineGroup = newObjectset()");
            int lineId = 0;
            // Create a id mapping showing which are the same
            List<string> edgeCurveToLineNames = new List<string>();
            List<int> edgeCurveIndices = new List<int>();
            foreach (LANRITORNurbsSurfaceTrim trim in nurbsSurface.outerLoop.trims)
            {
                // Trims that share an edge curve index must reuse the same line, so that a shared
                // edge becomes one line in the package.
                int mapToIndex = edgeCurveIndices.IndexOf(trim.edgeCurveIndex);
                if (mapToIndex > -1)
                {
                    // A repeated edge reuses the line name first recorded for that edge. This
                    // keeps edgeCurveToLineNames one entry per trim, in trim order.
                    edgeCurveToLineNames.Add(edgeCurveToLineNames[mapToIndex]);
                }
                else
                {
                    string lineName = "asda";
                    lineId++;
                    m_sb.AppendLine("lineGroup.Add(" + lineName + ")");
                    m_sb.AppendLine();
                    edgeCurveToLineNames.Add(lineName);
                }
                // The index is recorded even for repeats, so its positions stay aligned with
                // edgeCurveToLineNames.
                edgeCurveIndices.Add(trim.edgeCurveIndex);
            }
            m_sb.AppendLine("geometryData.setAllDefaults()");
            m_sb.AppendLine("lineGroup.addLOF()");
            m_sb.AppendLine("call geometryData.setLowerOrderGeometryType(\"points\")");
            // The lines are made mergeable and merged on their points so that adjacent boundary
            // lines share end points.
            m_sb.AppendLine("call lineGroup.makeMergeable(geometryData)");
            m_sb.AppendLine("lineGroup.merge(geometryData)");

            // Create the hole outlines if there are any inner loops
            List<string> innerLoopNames = new List<string>();
            // Hole outlines and their point merge are written only when the surface has inner
            // loops.
            if (nurbsSurface.innerLoops.Count > 0)
            {
                m_sb.AppendLine("\r\n' Create any hole outlines");
                m_sb.AppendLine("set holeLines = newObjectSet()");
                int innerLoopIndex = 0;
                foreach (LANRITORNurbsSurfaceLoop innerLoop in nurbsSurface.innerLoops)
                {
                    int innerLoopLine = 0;
                    foreach (LANRITORCurve curve in innerLoop.getCurves())
                    {
                        string lineName = LANRITORVariableNames.surfaceHoleLineName(member.id, innerLoopIndex, innerLoopLine);
                        m_sb.AppendLine("holeLines.Add(" + lineName + ")");
                        m_sb.AppendLine();

                        innerLoopLine++;
                        // innerLoopNames is one flat list across all loops, in loop order then
                        // curve order. It is read back below by trim, so each loop must have as
                        // many curves as trims.
                        innerLoopNames.Add(lineName);
                    }
                    innerLoopIndex++;
                }
                m_sb.AppendLine("\r\n' Merge hole outline points");
                m_sb.AppendLine("call geometryData.setAllDefaults()");
                m_sb.AppendLine("call geometryData.setLowerOrderGeometryType(\"points\")");
                m_sb.AppendLine("holeLines.addLOF()");
                m_sb.AppendLine("call holeLines.makeMergeable(geometryData)");
                m_sb.AppendLine("holeLines.merge(geometryData)");
            }

            // Create the surface map
            m_sb.AppendLine("\r\ncall geometryData.setAllDefaults()");
            m_sb.AppendLine("call geometryData.setCreateMethod(\"nurb\")");
            m_sb.AppendLine(string.Format("call geometryData.setUDegree({0})", nurbsSurface.degreeU));
            m_sb.AppendLine(string.Format("call geometryData.setVDegree({0})", nurbsSurface.degreeV));

            foreach (LANRITORNurbsKnot knot in nurbsSurface.knotsU)
            {
                m_sb.AppendLine(string.Format("call geometryData.addUKnot({0}, {1})", knot.value, knot.multiplicity));
            }
            foreach (LANRITORNurbsKnot knot in nurbsSurface.knotsV)
            {
                m_sb.AppendLine(string.Format("call geometryData.addVKnot({0}, {1})", knot.value, knot.multiplicity));
            }
            m_sb.AppendLine(string.Format("call geometryData.setControlPointSizes({0}, {1})",
                nurbsSurface.controlPoints.GetLength(0), nurbsSurface.controlPoints.GetLength(1)));
            for (int i = 0; i < nurbsSurface.controlPoints.GetLength(0); i++)
            {
                for (int j = 0; j < nurbsSurface.controlPoints.GetLength(1); j++)
                {
                    m_sb.AppendLine(string.Format("call geometryData.setControlPointCoords({0}, {1}, {2})", i, j,
                        CommonWriterMethods.getCoordString(nurbsSurface.controlPoints[i, j].point)));
                }
            }
            if (nurbsSurface.isRational)
            {
                for (int i = 0; i < nurbsSurface.controlPoints.GetLength(0); i++)
                {
                    for (int j = 0; j < nurbsSurface.controlPoints.GetLength(1); j++)
                    {
                        m_sb.AppendLine(string.Format("call geometryData.setWeight({0}, {1}, {2})", i, j,
                            nurbsSurface.controlPoints[i, j].weight));
                    }
                }
            }

            m_sb.AppendLine("call geometryData.setSurfaceMapId(1)");
            m_sb.AppendLine("call database.createGeometryMap(geometryData)");
            m_sb.AppendLine();

            // Write the curves for the NURBS boundary representation
            // Note the merged curved created above are used for the boundary representation
            string surfaceMemberName = LANRITORVariableNames.memberName(member);
            int index = 0;
            foreach (LANRITORNurbsSurfaceTrim trim in nurbsSurface.outerLoop.trims)
            {
                LANRITORSpline spline = trim.trimCurve as LANRITORSpline;
                if (spline == null)
                {
                    // Only spline trims can be written as curve maps. Any other trim curve stops
                    // the export with an exception instead of writing an incomplete script.
                    throw new InvalidOperationException("Nurb trim curves must be defined as splines.");
                }
                // Curve map ids start at 1 and run through the outer trims first, then the inner
                // trims. For example, with 4 outer trims the maps are 1 to 4, and the first hole
                // trim gets map 5.
                m_sb.AppendLine(CommonWriterMethods.getLANRITORForSplineCurveMap(spline, index + 1));
                m_sb.AppendLine();
                index++;
            }
            foreach (LANRITORNurbsSurfaceLoop innerLoop in nurbsSurface.innerLoops)
            {
                foreach (LANRITORNurbsSurfaceTrim trim in innerLoop.trims)
                {
                    LANRITORSpline spline = trim.trimCurve as LANRITORSpline;
                    if (spline == null)
                    {
                        throw new InvalidOperationException("Nurb trim curves must be defined as splines.");
                    }
                    m_sb.AppendLine(CommonWriterMethods.getLANRITORForSplineCurveMap(spline, index + 1));
                    m_sb.AppendLine();
                    index++;
                }
            }

            m_sb.AppendLine("call geometryData.setAllDefaults()");
            m_sb.AppendLine("call geometryData.setCreateMethod(\"surfaceFromMap\")");
            m_sb.AppendLine(string.Format("call geometryData.setUserName(\"S{0}\")", member.id));
            m_sb.AppendLine("call geometryData.setSurfaceMapId(1)");

            // Create strings for the LPIs for the outer lines, and inner
            index = 0;
            for (int i = 0; i < nurbsSurface.outerLoop.trims.Count; i++)
            {
                // Entry i of edgeCurveToLineNames belongs to outer trim i, so a shared edge names
                // the same line twice, each time with its own curve map.
                m_sb.AppendLine(string.Format("call geometryData.addSurfaceOuterLineFromMapData({0}, {1}, 0)", edgeCurveToLineNames[i], index + 1));
                index++;
            }
            // innerLoopNameIndex walks the flat list of hole lines, while loopIndex tells the
            // package which hole each line bounds.
            int innerLoopNameIndex = 0;
            int loopIndex = 0;
            foreach (LANRITORNurbsSurfaceLoop innerLoop in nurbsSurface.innerLoops)
            {
                foreach (LANRITORNurbsSurfaceTrim trim in innerLoop.trims)
                {
                    m_sb.AppendLine(string.Format("call geometryData.addSurfaceInnerLineFromMapData({0}, {1}, {2}, 0)",
                        loopIndex, innerLoopNames[innerLoopNameIndex], index + 1));
                    innerLoopNameIndex++;
                    index++;
                }
                loopIndex++;
            }
            m_sb.AppendLine("set " + surfaceMemberName + " = database.createSurface(geometryData)");
            m_sb.AppendLine("call database.deleteAllGeometryMaps()");
        }

        /// <summary>
        /// Write the LANRITOR for a volume member.
        /// In BIMxchange a volume can be created from a set of surfaces with the LANRITOR command
        /// 'createVolume'. Here, we first create all the surfaces that bound the volume and
        /// then cretae the volume using these surfaces.
        /// </summary>
        /// <param name="member">The member for which to write the LANRITOR</param>
        internal void writeLANRITORForVolumeMember(LANRITORVolumeMember member)
        {
            m_sb.AppendLine("' Create volume surfaces");
            m_sb.AppendLine("set volumeSurfaces = newObjectSet()");
            // Each bounding surface must already have been created earlier in the script under the
            // name given by LANRITORVariableNames.surfaceName. Only references are added here.
            foreach (LANRITORSurfaceFeature surfaceFeature in member.volumeFeature.surfaceFeatures)
            {
                string surfaceName = LANRITORVariableNames.surfaceName(surfaceFeature);
                m_sb.AppendLine("call volumeSurfaces.Add(" + surfaceName + ")");
            }
            m_sb.AppendLine();
            m_sb.AppendLine("' Create volume");
            m_sb.AppendLine("call geometryData.setAllDefaults()");
            m_sb.AppendLine("call geometryData.setCreateMethod(\"solidVolume\")");
            // The volume is extracted from the closed set of surfaces. The first "volume" object
            // returned is bound to the member's variable.
            m_sb.AppendLine("call geometryData.setExtractAllVolumes()");

            string volumeMemberName = LANRITORVariableNames.memberName(member);
            m_sb.AppendLine("set " + volumeMemberName + " = volumeSurfaces.createVolume(geometryData).getObjects(\"volume\")(0)");
            m_sb.AppendLine();
            // The volume is added to its groups before the master set. Both steps need the member
            // variable assigned just above.
            writeLANRITORToAddToGroup(member, volumeMemberName);

            m_sb.AppendLine(LANRITORVariableNames.masterObjectSetName() + ".Add(" + volumeMemberName + ")");
        }
    }
}
