/*
 * Draws a Grasshopper viewport preview of a structural model held in a ModelGoo. It shows swept
 * section solids for line members, thickened solids for surface members and rigid links, plus
 * arrow, spring and arc glyphs for loads and supports filtered by an active load case.
 * DrawViewportWires and DrawViewportMeshes each clear the message list, check the dynamic-display
 * setting, then walk the line members followed by the surface members. Section geometry comes from
 * two static caches keyed by member geometry and section data, so repeated redraws reuse breps,
 * and each pass rebuilds the caches to keep only the keys it touched. Glyph positions come from
 * sampling curves and faces at a spacing derived from a model-size estimate.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Rhino;
using Rhino.Geometry;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using pelrora.DataModels;
using pelrora.Converter;
using BIMExport;
using BIMExport.LANRITORGeometry;
using BIMExport.LANRITORModelObjects;
using BIMExport.Common.Enums;
using pelrora.Common;
using pelrora.Goos.Preview;

namespace pelrora.Goos
{
    public class ModelPreviewGoo : GH_Goo<IGH_Goo>, IGH_PreviewData
    {
        /// <summary>
        /// Source model; every draw path reads m_modelGoo.Value without a null check, so both must
        /// be set before a draw call.
        /// </summary>
        private ModelGoo               m_modelGoo;
        /// <summary>
        /// Size multiplier handed to PreviewPropsManager for glyph drawing.
        /// </summary>
        private double                 m_previewScale;
        /// <summary>
        /// Load case name; when null, loads from every load case are drawn, and it is also mapped
        /// to an analysis through getAnalysisFromLoadcase to pick the active geometric and support
        /// assignments.
        /// </summary>
        private string                 m_activeLoadcase;
        private bool                   m_previewLoads;
        private bool                   m_previewSupports;
        private bool                   m_previewSections;
        /// <summary>
        /// Global X, Y and Z unit axes; index k in 0..2 serves force and translation components,
        /// and k - 3 maps moment and rotation components 3..5 onto the same axes.
        /// </summary>
        private readonly Vector3d[]    m_previewDirections = { new Vector3d(1, 0, 0),  new Vector3d(0, 1, 0), new Vector3d(0, 0, 1) };
        /// <summary>
        /// Filled during a draw pass, for example when a surface section cannot be built, and
        /// cleared at the start of the next pass.
        /// </summary>
        private List<(GH_RuntimeMessageLevel, string)> m_previewMessages = new List<(GH_RuntimeMessageLevel, string)>();
        public  override bool          IsValid { get { return Value != null; } }
        public  override string        TypeName { get { return "Model preview"; } }
        public  override string        TypeDescription { get { return "Preview a LORVILOR model sections, loads and supports."; } }
        public  BoundingBox            ClippingBox { get { return BoundingBox.Empty; } }
        internal List<(GH_RuntimeMessageLevel, string)> previewMessages => m_previewMessages;
        /// <summary>
        /// Cached breps for line member previews.
        /// </summary>
        private static Dictionary<LineMemberPreviewKey, List<Brep>> m_lineMemberPreviewCache = new Dictionary<LineMemberPreviewKey, List<Brep>>();
        /// <summary>
        /// Static like the line member cache, so both are shared by every ModelPreviewGoo instance;
        /// an entry survives only while some draw pass keeps using its key.
        /// </summary>
        private static Dictionary<SurfaceMemberPreviewKey, Brep> m_surfaceMemberPreviewCache = new Dictionary<SurfaceMemberPreviewKey, Brep>();

        public ModelPreviewGoo()
        {
            Value = null;
        }       
             
        /// <summary>
        /// Only stores the model reference and the display switches; no geometry is built until a
        /// draw call.
        /// </summary>
        public ModelPreviewGoo(ModelGoo              model,
                               double                previewScale,
                               string                activeLoadcase,
                               bool                  previewLoads,
                               bool                  previewSupports,
                               bool                  previewSections)
        {
            m_modelGoo       = model;
            m_previewScale   = previewScale;
            m_activeLoadcase = activeLoadcase;
            m_previewLoads    = previewLoads;
            m_previewSupports = previewSupports;
            m_previewSections = previewSections;
        }
        
        /// <summary>
        /// The copy shares the same ModelGoo reference, and the static caches are shared anyway.
        /// </summary>
        public override IGH_Goo Duplicate()
        {
            return new ModelPreviewGoo(m_modelGoo,
                                       m_previewScale,
                                       m_activeLoadcase,
                                       m_previewLoads,
                                       m_previewSupports,
                                       m_previewSections);
        }
        
        public override string ToString()
        {
            return string.Empty;
        }
                
        /// <summary>
        /// The branch order matters: a type assignable from both ModelPreviewGoo and ModelGoo, such
        /// as object or IGH_Goo, takes the first branch and receives Value rather than the model.
        /// Both branches report success even when they hand out default(Q).
        /// </summary>
        public override bool CastTo<Q>(ref Q target)
        {
            if (typeof(Q).IsAssignableFrom(typeof(ModelPreviewGoo)))
            {
                if (Value == null) target = default(Q);
                else               target = (Q)(object)Value;
                return true;
            }
            if (typeof(Q).IsAssignableFrom(typeof(ModelGoo)))
            {
                if (m_modelGoo == null) target = default(Q);
                else                    target = (Q)(object)m_modelGoo;
                return true;
            }
            target = default(Q);
            return false;
        }
        
        /// <summary>
        /// No conversion into this type is accepted, so instances come only from the constructors.
        /// </summary>
        public override bool CastFrom(object source)
        {
            return false;
        }

        /// <summary>
        /// Wire pass draws section outlines, rigid links, loads and supports. Each feature is drawn
        /// only when its toggle is on and the model holds that kind of data, and the method leaves
        /// early when none applies.
        /// </summary>
        public void DrawViewportWires(GH_PreviewWireArgs args)
        {
            // Messages describe only the current pass.
            m_previewMessages.Clear();
            // With DynamicFleshing off, nothing is drawn while the pipeline is in dynamic display.
            if (!canPreviewBasedOnSettings(args.Pipeline.IsDynamicDisplay))
            {
                return;
            }
            PreviewPropsManager previewManager      = new PreviewPropsManager(args, m_previewScale);            
            // Spacing base for load and support glyphs, recomputed on every call.
            double              modelScale          = getModelScale(m_modelGoo.Value.lanritorModelData);
            bool                previewLoad         = m_modelGoo.Value.lanritorModelData.loads.Any() && m_previewLoads;
            bool                previewSupport      = m_modelGoo.Value.lanritorModelData.supports.Any() && m_previewSupports;
            bool                previewSection      = m_modelGoo.Value.lanritorModelData.hasMembers && m_previewSections;
            
            if (!previewLoad && !previewSupport && !previewSection)
            {
                return;
            }
            // Keys gathered here decide which cache entries survive the tidy-up after the loop.
            List<LineMemberPreviewKey>    lineMemberKeysUsed = new List<LineMemberPreviewKey>();
            List<SurfaceMemberPreviewKey> surfMemberKeysUsed = new List<SurfaceMemberPreviewKey>();
            foreach (LANRITORMember member in getModelMembers(m_modelGoo.Value))
            {
                if (previewSection)
                {
                    if (member is LANRITORLineMember lineMember)
                    {
                        LineMemberPreviewKey key = previewLineMemberSectionWires(args, lineMember);
                        // A null key means no breps were drawn for this member, so nothing is
                        // recorded for it.
                        if (key != null)
                        {
                            lineMemberKeysUsed.Add(key);
                        }
                    }
                    else if (member is LANRITORSurfaceMember surfMember)
                    {
                        SurfaceMemberPreviewKey key = previewSurfaceMemberSectionWires(args, surfMember);
                        if (key != null)
                        {
                            surfMemberKeysUsed.Add(key);
                        }
                    }
                }
                if (previewLoad)
                {
                    previewMemberLoads(previewManager, modelScale, member);
                }
                if (previewSupport)
                {
                    previewMemberSupports(previewManager, modelScale, member);
                }
            }
            if (previewSection)
            {
                // Each rigid link is a grey line from primary to secondary point with a "Z" label
                // at its midpoint.
                foreach (LANRITORRigidLink link in m_modelGoo.Value.lanritorModelData.rigidLinks)
                {
                    Point3d startPt = GeometryConversions.lanritorPtToRhinoPt(link.primary.point);
                    Point3d endPt   = GeometryConversions.lanritorPtToRhinoPt(link.secondary.point);
                    args.Pipeline.DrawLine(new Line(startPt, endPt), Color.FromArgb(255, 80, 80, 80));
                    previewManager.draw2dText("Z", (startPt + endPt) / 2, Color.FromArgb(255, 80, 80, 80));
                }
            }
            // The tidy-up is guarded because a loads-or-supports-only pass leaves both key lists
            // empty, and tidying with them would empty both caches.
            if (previewSection)
            {
                tidyUpMemberPreviewCache(lineMemberKeysUsed, surfMemberKeysUsed);
            }
        }
        
        /// <summary>
        /// Shaded pass draws only section solids; loads, supports and rigid links appear only in
        /// the wire pass.
        /// </summary>
        public void DrawViewportMeshes(GH_PreviewMeshArgs args)
        {
            m_previewMessages.Clear();
            if (!canPreviewBasedOnSettings(args.Pipeline.IsDynamicDisplay))
            {
                return;
            }
            if (!(m_modelGoo.Value.lanritorModelData.hasMembers && m_previewSections))
            {
                return;
            }
            List<LineMemberPreviewKey>    lineMemberKeysUsed = new List<LineMemberPreviewKey>();
            List<SurfaceMemberPreviewKey> surfMemberKeysUsed = new List<SurfaceMemberPreviewKey>();
            foreach (LANRITORMember member in getModelMembers(m_modelGoo.Value))
            {
                if (member is LANRITORLineMember lineMember)
                {
                    LineMemberPreviewKey key = previewLineMemberSectionMeshes(args, lineMember);
                    lineMemberKeysUsed.Add(key);
                }
                else if (member is LANRITORSurfaceMember surfMember)
                {
                    SurfaceMemberPreviewKey key = previewSurfaceMemberSectionMeshes(args, surfMember);
                    surfMemberKeysUsed.Add(key);
                }
            }
            // Runs on every pass that gets this far, since reaching here means sections were
            // requested.
            tidyUpMemberPreviewCache(lineMemberKeysUsed, surfMemberKeysUsed);
        }

        /// <summary>
        /// Fetches or builds the sweep breps and draws their wires. It returns the cache key so the
        /// caller can keep the entry alive, or null when there are no breps.
        /// </summary>
        private LineMemberPreviewKey previewLineMemberSectionWires(GH_PreviewWireArgs args, LANRITORLineMember member)
        {
            (LineMemberPreviewKey key, List<Brep> breps) data = getLineMemberPreviewBreps(member);
            var (key, breps) = data;
            if (breps == null)
            {
                return null;
            }
            foreach (Brep brep in breps)
            {
                args.Pipeline.DrawBrepWires(brep, args.Color);
            }
            return key;
        }

        /// <summary>
        /// Same lookup as the wire variant, but draws the breps shaded with the pipeline material.
        /// </summary>
        private LineMemberPreviewKey previewLineMemberSectionMeshes(GH_PreviewMeshArgs args, LANRITORLineMember member)
        {
            (LineMemberPreviewKey key, List<Brep> breps) data = getLineMemberPreviewBreps(member);
            var (key, breps) = data;
            if (breps == null)
            {
                return null;
            }
            foreach (Brep brep in breps)
            {
                args.Pipeline.DrawBrepShaded(brep, args.Material);
            }
            return key;
        }

        /// <summary>
        /// Shaded counterpart of previewSurfaceMemberSectionWires; returns null when no brep could
        /// be produced.
        /// </summary>
        private SurfaceMemberPreviewKey previewSurfaceMemberSectionMeshes(GH_PreviewMeshArgs args, LANRITORSurfaceMember member)
        {
            (SurfaceMemberPreviewKey key, Brep brep) previewBrep = getSurfaceMemberPreviewBrep(member);
            (SurfaceMemberPreviewKey key, Brep brep) = previewBrep;
            if (brep == null)
            {
                return null;
            }
            args.Pipeline.DrawBrepShaded(brep, args.Material);
            return key;
        }

        /// <summary>
        /// Draws the surface member's thickened brep as wires and returns its key for cache
        /// retention.
        /// </summary>
        private SurfaceMemberPreviewKey previewSurfaceMemberSectionWires(GH_PreviewWireArgs args, LANRITORSurfaceMember surfaceMember)
        {
            (SurfaceMemberPreviewKey key, Brep brep) previewBrep = getSurfaceMemberPreviewBrep(surfaceMember);
            (SurfaceMemberPreviewKey key, Brep brep) = previewBrep;
            if (brep == null)
            {
                return null;
            }
            args.Pipeline.DrawBrepWires(brep, args.Color);
            return key;
        }

        /// <summary>
        /// Rebuilds both static caches so they hold only entries whose keys appear in the used
        /// lists. Building new dictionaries avoids changing a dictionary while enumerating its
        /// Keys. For example, a cache holding A, B and C with used keys [A, C] becomes A and C.
        /// Matching relies on the key types' equality, and List.Contains is linear, so cost grows
        /// with cache size times member count.
        /// </summary>
        private static void tidyUpMemberPreviewCache(
                List<LineMemberPreviewKey>     lineMemberKeysUsed,
                List<SurfaceMemberPreviewKey>  surfaceMemberKeysUsed)
        {
            Dictionary<LineMemberPreviewKey, List<Brep>> lineMemberCache = new Dictionary<LineMemberPreviewKey, List<Brep>>();
            foreach (LineMemberPreviewKey key in m_lineMemberPreviewCache.Keys)
            {
                if (!lineMemberKeysUsed.Contains(key))
                {
                    continue;
                }
                lineMemberCache.Add(key, m_lineMemberPreviewCache[key]);
            }
            m_lineMemberPreviewCache = lineMemberCache;

            Dictionary<SurfaceMemberPreviewKey, Brep> surfaceMemberCache = new Dictionary<SurfaceMemberPreviewKey, Brep>();
            foreach (SurfaceMemberPreviewKey key in m_surfaceMemberPreviewCache.Keys)
            {
                if (!surfaceMemberKeysUsed.Contains(key))
                {
                    continue;
                }
                surfaceMemberCache.Add(key, m_surfaceMemberPreviewCache[key]);
            }
            m_surfaceMemberPreviewCache = surfaceMemberCache;
        }

        private bool shouldPreviewSections(bool isDynamicDisplay)
        {
            bool previewSettings = 
                    PersistentSettings.Current.DynamicFleshing ||
                    (!PersistentSettings.Current.DynamicFleshing && !isDynamicDisplay);
            return m_modelGoo.Value.lanritorModelData.hasMembers && m_previewSections && previewSettings;
        }

        /// <summary>
        /// Equivalent to DynamicFleshing || !isDynamicDisplay: with the setting on, drawing always
        /// proceeds; with it off, only non-dynamic redraws draw.
        /// </summary>
        private bool canPreviewBasedOnSettings(bool isDynamicDisplay)
        {
            return PersistentSettings.Current.DynamicFleshing ||
                   (!PersistentSettings.Current.DynamicFleshing && !isDynamicDisplay);
        }
        
        /// <summary>
        /// Lazily yields all line members and then all surface members in list order, so callers
        /// see line members first.
        /// </summary>
        private IEnumerable<LANRITORMember> getModelMembers(LANRITORModelDataEx modelEx)
        {

            for (int i = 0; i < modelEx.lanritorModelData.lineMembers.Count; i++)
            {
                yield return modelEx.lanritorModelData.lineMembers[i];
            }
            for (int i = 0; i < modelEx.lanritorModelData.surfaceMembers.Count; i++)
            {
                yield return modelEx.lanritorModelData.surfaceMembers[i];
            }
        }
        
        /// <summary>
        /// Maps the active load case to an analysis, takes the member's geometric assignment for it
        /// and requires surface geometric data. It then returns a cached brep or builds one,
        /// returning (null, null) when any step fails.
        /// </summary>
        private (SurfaceMemberPreviewKey key, Brep brep) getSurfaceMemberPreviewBrep(LANRITORSurfaceMember member)
        {
            string                  analysisActive      = m_modelGoo.Value.lanritorModelData.getAnalysisFromLoadcase(m_activeLoadcase);
            LANRITORGeometricAssignment  geomAssignmentActive = member.getGeometricAssignmentActiveInAnalysis(analysisActive);
            if (geomAssignmentActive == null)
            {
                return (null, null);
            }
            LANRITORGeometricSurface     surfGeomAttribute    = geomAssignmentActive.geometric as LANRITORGeometricSurface;
            if (surfGeomAttribute == null)
            {
                return (null, null);
            }
            BrepFace                rhinoFace           = m_modelGoo.Value.getRhinoFaceFor(member.surface);
            // Offsets the face by the negated eccentricity, then offsets that result's first face
            // by half the thickness with bothSides and createSolid set, giving a solid of full
            // thickness centred on the shifted face. Example: thickness 0.2 and eccentricity 0.05
            // shift the face by -0.05, then span -0.1 to +0.1 around it.
            Brep getSurfaceMemberPreviewBrep()
            {
                Brep offset = Brep.CreateFromOffsetFace(rhinoFace, -surfGeomAttribute.eccentricity, RhinoDoc.ActiveDoc.ModelAbsoluteTolerance, false, false);
                if (offset == null || offset.Faces.Count == 0)
                {
                    return null;
                }
                Brep fatOffset = Brep.CreateFromOffsetFace(offset.Faces.First(), surfGeomAttribute.thickness / 2, RhinoDoc.ActiveDoc.ModelAbsoluteTolerance, true, true);
                if (fatOffset == null)
                {
                    return null;
                }
                // isValid(out _) is a lowercase helper; breps it rejects are dropped so nothing
                // invalid is cached or drawn.
                return fatOffset.isValid(out _) ? fatOffset : null;
            }
            // The key is built before the lookup, so the local builder runs only on a cache miss.
            SurfaceMemberPreviewKey key = new SurfaceMemberPreviewKey(rhinoFace, surfGeomAttribute.thickness, surfGeomAttribute.eccentricity);
            Brep previewBrep;
            if (m_surfaceMemberPreviewCache.ContainsKey(key))
            {
                previewBrep = m_surfaceMemberPreviewCache[key];
            }
            else
            {
                previewBrep = getSurfaceMemberPreviewBrep();
                // Failed builds are not cached, so the same face is retried on each redraw and the
                // remark is added again in each pass.
                if (previewBrep == null)
                {
                    m_previewMessages.Add((GH_RuntimeMessageLevel.Remark, "Some of the surface sections are not previewed because of the surface complexity."));
                    return (null, null);
                }
                m_surfaceMemberPreviewCache.Add(key, previewBrep);
            }
            return (key, previewBrep);
        }
        /// <summary>
        /// Line member counterpart of getSurfaceMemberPreviewBrep, returning (null, null) when the
        /// member has no line geometric assignment for the active analysis.
        /// </summary>
        private (LineMemberPreviewKey key, List<Brep> breps) getLineMemberPreviewBreps(LANRITORLineMember member)
        {
            string                  analysisActive      = m_modelGoo.Value.lanritorModelData.getAnalysisFromLoadcase(m_activeLoadcase);
            LANRITORGeometricAssignment  geomAssignmentActive = member.getGeometricAssignmentActiveInAnalysis(analysisActive);
            if(geomAssignmentActive == null)
            {
                return (null, null);
            }
            LANRITORGeometricLine        lineGeomAttribute    = geomAssignmentActive.geometric as LANRITORGeometricLine;
            if (lineGeomAttribute == null)
            {
                return (null, null);
            }
            Curve                   rhinoCurve           = m_modelGoo.Value.getRhinoCurveFor(member.curve);
            // Builds sweep breps from the start section's curves. Every curve is shifted by the
            // same vector, the negated centroid of the first curve plus (ey, -ez), so multi-curve
            // sections keep their relative layout. Each curve is mapped from world XY onto a plane
            // at the member start whose X axis is -y and whose Y axis is x cross y, then swept as
            // a closed shape along the member with tolerance 0.1.
            List<Brep> getLineMemberPreviewBreps(LANRITORLineMeshAssignment lineMeshAssignment)
            {
                Curve[] crv              = SectionPreviewServer.getSectionCurveFor(lineGeomAttribute.startSection);
                if (crv == null)
                {
                    return null;
                }

                List<Brep> result = new List<Brep>();
                Point3d centroid = AreaMassProperties.Compute(crv[0]).Centroid;
                foreach (var curve in crv)
                {
                    // Centring on the first curve's centroid puts that section's centre on the
                    // member axis before the eccentricities ey and ez are applied.
                    Transform shift = Transform.Translation(new Vector3d(-centroid) + new Vector3d(lineGeomAttribute.ey, -lineGeomAttribute.ez, 0));
                    curve.Transform(shift);
                    BIMExport.Geometry.Vector3d localY, localZX;
                    BIMExport.Geometry.Vector3d xaxis;
                    xaxis = GeometryConversions.rhinoVectorToLANRITORVector(rhinoCurve.TangentAtStart);
                    // The local y axis comes from GlobalHelpers.getYaxisFromXaxisAsMidas, and the
                    // third axis is x cross y, so the frame follows the start tangent.
                    localY = GlobalHelpers.getYaxisFromXaxisAsMidas(xaxis);
                    localZX = xaxis.crossProduct(localY);
                    Rhino.Geometry.Vector3d y = GeometryConversions.lanritorVecToRhinoVec(localY);
                    Rhino.Geometry.Vector3d zx = GeometryConversions.lanritorVecToRhinoVec(localZX);
                    Rhino.Geometry.Plane alignTo = new Plane(rhinoCurve.PointAtStart, -y, zx);
                    Transform alignToPlane = Transform.PlaneToPlane(Plane.WorldXY, alignTo);
                    curve.Transform(alignToPlane);
                    // betaAngle is in degrees and becomes radians for Transform.Rotation, so 90
                    // gives PI/2 about the reversed start tangent. A zero angle or missing mesh
                    // assignment skips the rotation.
                    if (lineMeshAssignment != null && lineMeshAssignment.betaAngle != 0)
                    {
                        Transform rot = Transform.Rotation(lineMeshAssignment.betaAngle * Math.PI / 180, -rhinoCurve.TangentAtStart, rhinoCurve.PointAtStart);
                        curve.Transform(rot);
                    }
                    result.AddRange(Brep.CreateFromSweep(rhinoCurve, curve, true, 0.1));
                }

                return result;
            }
            // Fallback when the model holds no Rhino curve for the member. It runs before the
            // local builder is called, and the builder captures rhinoCurve by reference, so it
            // uses this converted curve.
            if (rhinoCurve == null)
            {
                rhinoCurve       = GeometryConversions.lanritorCurveToRhinoCurve(member.curve, false);
            }
            // The key combines curve, geometric assignment and mesh assignment, so a change to any
            // of them produces a cache miss.
            LineMemberPreviewKey key   = new LineMemberPreviewKey(rhinoCurve, geomAssignmentActive, member.lineMeshAssignment);
            List<Brep> previewBreps;
            if (m_lineMemberPreviewCache.ContainsKey(key))
            {
                previewBreps = m_lineMemberPreviewCache[key];
            }
            else
            {
                previewBreps = getLineMemberPreviewBreps(member.lineMeshAssignment);
                // A null result is cached too, unlike on the surface path, so a member without
                // section curves is not rebuilt while its key stays in use.
                m_lineMemberPreviewCache.Add(key, previewBreps);
            }
            return (key, previewBreps);
        }
        
        /// <summary>
        /// Keeps assignments whose load case matches the active one, or all when it is null. Point
        /// loads are drawn at their point, global distributed line loads at sample points along
        /// their curve, and global distributed area loads at sample points over the face. Any other
        /// combination throws.
        /// </summary>
        private void previewMemberLoads(PreviewPropsManager previewManager, double modelScale, LANRITORMember member)
        {
            for (int i = 0; i < member.loadAssignments.Count; i++)
            {
                LANRITORLoadAssignment loadAssignment = member.loadAssignments[i];
                if(m_activeLoadcase != null)
                {
                    if(m_activeLoadcase != loadAssignment.loadcase)
                    {
                        continue;
                    }
                }
                if (loadAssignment is LANRITORLoadAssignmentPoint pLoadAssignment)
                {
                    Point3d pt = GeometryConversions.lanritorPtToRhinoPt(pLoadAssignment.point);
                    previewLoad(previewManager, pt, pLoadAssignment.load.loadValues);
                    continue;
                }
                // A line assignment whose load is not a LANRITORGlobalDistributedLineLoad falls
                // through both later checks and reaches the throw.
                if (loadAssignment is LANRITORLoadAssignmentLine lLoadAssignment)
                {
                    if (lLoadAssignment.load is LANRITORGlobalDistributedLineLoad globalLineLoad)
                    {
                        Curve curve = m_modelGoo.Value.getRhinoCurveFor(lLoadAssignment.curve);
                        if (curve == null)
                        {
                            curve = GeometryConversions.lanritorCurveToRhinoCurve(lLoadAssignment.curve);
                        }
                        List<Point3d> previewPoints = getCurvePreviewPoints(curve, modelScale);
                        for (int j = 0; j < previewPoints.Count; j++)
                        {
                            previewLoad(previewManager, previewPoints[j], globalLineLoad.loadValues);
                        }
                        continue;
                    }
                }
                // Only global distributed area loads are handled for member assignments, and the
                // member must be a surface member or an exception is thrown.
                if (loadAssignment is LANRITORLoadAssignmentMember)
                {
                    if (loadAssignment.load is LANRITORGlobalDistributedAreaLoad globalDistrAreaLoad)
                    {
                        LANRITORSurfaceMember    selfWeightSurfMember = member as LANRITORSurfaceMember;
                        if (selfWeightSurfMember == null)
                        {
                            throw new Exception("Area loads must be assigned to surface members.");
                        }
                        BrepFace            face                 = m_modelGoo.Value.getRhinoFaceFor(selfWeightSurfMember.surface);
                        List<Point3d>       previewPoints        = getSurfacePreviewPoints(face, modelScale);
                        for (int j = 0; j < previewPoints.Count; j++)
                        {
                            previewLoad(previewManager, previewPoints[j], globalDistrAreaLoad.loadValues);
                        }
                        continue;
                    }
                }
                throw new Exception("Unsupported load type.");
            }
        }
        
        /// <summary>
        /// Supports are chosen by the analysis mapped from the active load case, not by comparing
        /// load case names. Point, line and area supports are drawn like the matching load kinds,
        /// and other types throw.
        /// </summary>
        private void previewMemberSupports(PreviewPropsManager previewManager, double modelScale, LANRITORMember member)
        {
            string                      analysisActive      = m_modelGoo.Value.lanritorModelData.getAnalysisFromLoadcase(m_activeLoadcase);
            List<LANRITORSupportAssignment>  memberSupports      = member.getSupportAssignmentsActiveInAnalysis(analysisActive).ToList();
            for (int i = 0; i < memberSupports.Count; i++)
            {
                LANRITORSupportAssignment supportAssignment = memberSupports[i];
                if (supportAssignment is LANRITORSupportAssignmentPoint springAssignment)
                {
                    Point3d pt = GeometryConversions.lanritorPtToRhinoPt(springAssignment.point);
                    previewSupport(previewManager, pt, springAssignment.support);
                    continue;
                }
                if (supportAssignment is LANRITORSupportAssignmentLine curveSpringAssignment)
                {
                    Curve curve = m_modelGoo.Value.getRhinoCurveFor(curveSpringAssignment.curve);
                    if (curve == null)
                    {
                        curve = GeometryConversions.lanritorCurveToRhinoCurve(curveSpringAssignment.curve);
                    }
                    List<Point3d> previewPoints = getCurvePreviewPoints(curve, modelScale);
                    for (int j = 0; j < previewPoints.Count; j++)
                    {
                        previewSupport(previewManager, previewPoints[j], curveSpringAssignment.support);
                    }
                    continue;
                }
                if (supportAssignment is LANRITORSupportAssignmentArea areaSpringAssignment)
                {
                    // Area supports need the surface member's face for sampling, so a line member
                    // here throws.
                    LANRITORSurfaceMember    meshedSurf           = member as LANRITORSurfaceMember;
                    if (meshedSurf == null)
                    {
                        throw new Exception("Area loads must be assigned to surface members.");
                    }
                    BrepFace            face                 = m_modelGoo.Value.getRhinoFaceFor(meshedSurf.surface);
                    List<Point3d>       previewPoints        = getSurfacePreviewPoints(face, modelScale);
                    for (int j = 0; j < previewPoints.Count; j++)
                    {
                        previewSupport(previewManager, previewPoints[j], areaSpringAssignment.support);
                    }
                    continue;
                }
                throw new Exception("Unsupported load type.");
            }
        }
                       
        /// <summary>
        /// Splits the curve into sub-curves and divides each into 3 to 10 segments aiming at 0.4 ×
        /// scale, with end points included. Joints shared by neighbouring sub-curves therefore
        /// appear twice. Example: scale 5 gives target 2.0, and a 9-long segment gives (int)4.5 + 1
        /// = 5 segments and 6 points.
        /// </summary>
        private List<Point3d> getCurvePreviewPoints(Curve curve, double scale)
        {
            List<Point3d>  result         = new List<Point3d>();
            if (curve == null)
            {
                return result;
            }
            double         fixedSegLength = scale * 0.4;
            Curve[]        curveSubs      = curve.getSubCurves();
            
            foreach (Curve seg in curveSubs)
            {              
                int          intervalSegmentCount = getIntervalSegmentCount(seg.GetLength(), fixedSegLength);
                double[]     points               = seg.DivideByCount(intervalSegmentCount, true);
                for (int i = 0; i < points.Length; i++)
                {
                    result.Add(seg.PointAt(points[i]));
                }               
            }
            
            return result;
        }
        
        /// <summary>
        /// Estimates the face width in each parameter direction by averaging the lengths of the two
        /// opposite isocurves, divides each domain by the resulting count, and keeps grid points
        /// that are on or inside the trimmed face.
        /// </summary>
        private List<Point3d> getSurfacePreviewPoints(BrepFace face, double scale)
        {
            List<Point3d> result = new List<Point3d>();
            if (face == null)
            {
                return result;
            }
            double dim = scale * 0.4;

            // IsoCurve(0, v) runs in the u direction at constant v, so curve1 and curve2 measure
            // the u extent at the v bounds.
            Curve curve1 = face.IsoCurve(0, face.Domain(1).Min);
            Curve curve2 = face.IsoCurve(0, face.Domain(1).Max);
            double dim1 = (curve1.GetLength() + curve2.GetLength()) / 2;
            Curve curve3 = face.IsoCurve(1, face.Domain(0).Min);
            Curve curve4 = face.IsoCurve(1, face.Domain(0).Max);
            double dim2 = (curve3.GetLength() + curve4.GetLength()) / 2;
            int numberOfDivDim1 = getIntervalSegmentCount(dim1, dim);
            int numberOfDivDim2 = getIntervalSegmentCount(dim2, dim);
            double[] uPoints = Helpers.divideInterval(face.Domain(0), numberOfDivDim1);
            double[] vPoints = Helpers.divideInterval(face.Domain(1), numberOfDivDim2);

            for (int i = 0; i < uPoints.Length; i++)
            {
                for (int j = 0; j < vPoints.Length; j++)
                {
                    double u = uPoints[i];
                    double v = vPoints[j];
                    // Points on a trim boundary pass this check; only exterior ones are skipped.
                    if (face.IsPointOnFace(u, v) != PointFaceRelation.Exterior)
                    {
                        result.Add(face.PointAt(u, v));
                    }
                }
            }
            return result;
        }
        
        /// <summary>
        /// Clamps to the range 3 to 10: length 0 gives 3, length 5 with maximum 2 gives (int)2.5 +
        /// 1 = 3, and length 100 with maximum 2 gives 51, capped to 10.
        /// </summary>
        private int getIntervalSegmentCount(double length, double maxSegmentLength)
        {
            return Math.Min(10, Math.Max(3, (int)(length / maxSegmentLength) + 1));
        }
        
        /// <summary>
        /// supportStates must hold at least six entries. Indices 0 to 2 are translations and 3 to 5
        /// are rotations; Fixed draws an arrow or arc, Spring draws a spring or spiral, and Free or
        /// any other state draws nothing.
        /// </summary>
        private void previewSupport(PreviewPropsManager previewManager, Point3d point, LANRITORSupport support)
        {
            //Force vectors
            for (int k = 0; k < 3; k++)
            {
                if (support.supportStates[k] == SupportState.Free)
                {
                    continue;
                }
                if (support.supportStates[k] == SupportState.Fixed)
                {
                    previewManager.drawArrowProp(point, m_previewDirections[k], Color.DarkGreen);
                }
                else if (support.supportStates[k] == SupportState.Spring)
                {
                    previewManager.drawSpringProp(point, m_previewDirections[k], Color.DarkGreen);
                }
            }
            //Moment vectors
            for (int k = 3; k < 6; k++)
            {
                if (support.supportStates[k] == SupportState.Free)
                {
                    continue;
                }
                if (support.supportStates[k] == SupportState.Fixed)
                {
                    previewManager.drawArcWithArrow(point, m_previewDirections[k - 3], Color.DarkGreen);
                }
                else if (support.supportStates[k] == SupportState.Spring)
                {
                    previewManager.drawPlanarSpiral(point, m_previewDirections[k - 3], Color.DarkGreen);
                }
            }
        }
        
        /// <summary>
        /// Each nonzero force component gives an arrow along its axis with the sign kept and the
        /// magnitude dropped by Unitize. For example, loadValues[2] = -10 gives (0, 0, -10) and
        /// then (0, 0, -1). At least three values are required.
        /// </summary>
        private void previewLoad(PreviewPropsManager previewManager, Point3d point, double[] loadValues)
        {
            for (int k = 0; k < 3; k++)
            {
                if (loadValues[k] != 0)
                {
                    Vector3d direction = m_previewDirections[k] * loadValues[k];
                    direction.Unitize();
                    previewManager.drawArrowProp(point, direction, Color.Cyan);
                }
            }
            // Arrays with fewer than six values are treated as forces only, so no moment arcs are
            // drawn for them.
            if (loadValues.Length < 6)
            {
                return;
            }
            for (int k = 3; k < 6; k++)
            {
                if (loadValues[k] != 0)
                {
                    Vector3d direction = m_previewDirections[k - 3] * loadValues[k];
                    direction.Unitize();
                    previewManager.drawArcWithArrow(point, direction, Color.Cyan);
                }
            }
        }
        
        /// <summary>
        /// Averages the mean line member length with the summed outer-loop curve lengths of all
        /// surfaces divided by the line member count. Example: 4 line members totalling 20 give 5,
        /// surface loops totalling 40 give 40 / 4 = 10, and the result is (10 + 5) / 2 = 7.5.
        /// </summary>
        private double getModelScale(LANRITORModelData modelData)
        {
            double  totalLengthCurves = 0;
            for (int i = 0; i < modelData.lineMembers.Count; i++)
            {
                totalLengthCurves    += modelData.lineMembers[i].curve.length;
            }
            double  lengthLines       = totalLengthCurves / modelData.lineMembers.Count;
            totalLengthCurves = 0;

            for (int i = 0; i < modelData.surfaceMembers.Count; i++)
            {
                foreach (LANRITORCurve curve in modelData.surfaceMembers[i].surface.outerLoop.getCurves())
                {
                    totalLengthCurves += curve.length;
                }
            }

            return (totalLengthCurves / modelData.lineMembers.Count + lengthLines) / 2;
        }
    }
}
