// Stand-in for the host program (Rhino's RhinoCommon): surfaces and boundary representations with
// the faces, loops, trims and edges the plug-in reads; written from the plug-in's calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Rhino.Geometry
{
    public abstract class Surface : GeometryBase
    {
        public abstract Interval Domain(int direction);
        public abstract Point3d PointAt(double u, double v);
        public abstract NurbsSurface ToNurbsSurface();

        /// <summary>
        /// The normal here comes from differences over a hundred-thousandth of each domain, clamped
        /// at the domain ends, while Rhino evaluates the normal exactly.
        /// </summary>
        public Vector3d NormalAt(double u, double v)
        {
            Interval du = Domain(0), dv = Domain(1);
            double hu = du.Length * 1e-5, hv = dv.Length * 1e-5;
            double u0 = Math.Max(du.Min, u - hu), u1 = Math.Min(du.Max, u + hu), v0 = Math.Max(dv.Min, v - hv), v1 = Math.Min(dv.Max, v + hv);
            return Vector3d.CrossProduct(PointAt(u1, v) - PointAt(u0, v), PointAt(u, v1) - PointAt(u, v0)).unit();
        }

        internal List<Point3d> grid(int count)
        {
            Interval du = Domain(0), dv = Domain(1);
            return (from i in Enumerable.Range(0, count + 1) from j in Enumerable.Range(0, count + 1)
                    select PointAt(du.ParameterAt((double)i / count), dv.ParameterAt((double)j / count))).ToList();
        }

        public bool IsPlanar() => IsPlanar(1e-9);
        /// <summary>
        /// Planarity is tested here only at a 9 by 9 grid of sampled points, while Rhino tests the
        /// surface itself.
        /// </summary>
        public bool IsPlanar(double tolerance)
        {
            var points = grid(8);
            var plane = new Plane(points[0], NormalAt(Domain(0).Mid, Domain(1).Mid));
            double size = Math.Max(1, GetBoundingBox(true).Diagonal.Length);
            return points.All(p => Math.Abs(plane.DistanceTo(p)) <= tolerance * size);
        }

        /// <summary>
        /// The accurate flag is ignored here, and the box bounds only the 81 sampled points, so a
        /// curved surface can bulge past it, unlike Rhino's accurate box.
        /// </summary>
        public override BoundingBox GetBoundingBox(bool accurate) => new BoundingBox(grid(8));
        internal override IEnumerable<Point3d> crcPoints() => grid(4);

        /// <summary>The curve along one direction (0: u varies) at a constant parameter of the other.</summary>
        public Curve IsoCurve(int direction, double constantParameter)
        {
            // Rhino returns the exact isocurve, but here it is a line, or a curve through 33
            // sampled points.
            var varying = Domain(direction);
            var points = Enumerable.Range(0, 33).Select(i => direction == 0
                ? PointAt(varying.ParameterAt(i / 32.0), constantParameter)
                : PointAt(constantParameter, varying.ParameterAt(i / 32.0))).ToList();
            var line = new LineCurve(points[0], points[points.Count - 1]);
            return line.GetLength() > 0 && points.All(p => Vector3d.CrossProduct(p - points[0], (points[points.Count - 1] - points[0]).unit()).Length <= 1e-9 * line.GetLength())
                ? (Curve)line : NurbsCurve.fromPoints(points, varying);
        }
    }

    public class NurbsSurfacePointList
    {
        private readonly ControlPoint[,] m_points;
        internal NurbsSurfacePointList(int countU, int countV) { m_points = new ControlPoint[countU, countV]; }
        public int CountU => m_points.GetLength(0);
        public int CountV => m_points.GetLength(1);
        public ControlPoint GetControlPoint(int u, int v) => m_points[u, v];
        public bool SetControlPoint(int u, int v, ControlPoint cp) { m_points[u, v] = cp; return true; }
        internal IList<ControlPoint> row(int u) => Enumerable.Range(0, CountV).Select(v => m_points[u, v]).ToList();
    }

    public class NurbsSurface : Surface
    {
        private readonly double[] m_knotsU, m_knotsV;
        private NurbsSurface(int orderU, int orderV, int countU, int countV)
        {
            OrderU = orderU;
            OrderV = orderV;
            Points = new NurbsSurfacePointList(countU, countV);
            m_knotsU = Enumerable.Range(0, orderU + countU - 2).Select(i => (double)i).ToArray();
            m_knotsV = Enumerable.Range(0, orderV + countV - 2).Select(i => (double)i).ToArray();
        }
        /// <summary>
        /// The dimension and isRational arguments are ignored in this stub, while Rhino honours
        /// them.
        /// </summary>
        public static NurbsSurface Create(int dimension, bool isRational, int orderU, int orderV, int controlPointCountU, int controlPointCountV) =>
            new NurbsSurface(orderU, orderV, controlPointCountU, controlPointCountV);
        public int OrderU { get; }
        public int OrderV { get; }
        public NurbsSurfacePointList Points { get; }
        /// <summary>The knots without the two outermost ones in each direction.</summary>
        public IList<double> KnotsU => m_knotsU;
        public IList<double> KnotsV => m_knotsV;
        public override Interval Domain(int direction) => direction == 0
            ? new Interval(m_knotsU[OrderU - 2], m_knotsU[Points.CountU - 1])
            : new Interval(m_knotsV[OrderV - 2], m_knotsV[Points.CountV - 1]);

        /// <summary>de Boor in v along each row of homogeneous control points, then in u over the results.</summary>
        public override Point3d PointAt(double u, double v)
        {
            var column = Enumerable.Range(0, Points.CountU).Select(i => Nurbs.evaluate(OrderV - 1, Nurbs.fullKnots(m_knotsV),
                Points.row(i).Select(cp => new[] { cp.Location.X * cp.Weight, cp.Location.Y * cp.Weight, cp.Location.Z * cp.Weight, cp.Weight }).ToList(), v)).ToList();
            var h = Nurbs.evaluate(OrderU - 1, Nurbs.fullKnots(m_knotsU), column, u);
            return new Point3d(h[0] / h[3], h[1] / h[3], h[2] / h[3]);
        }

        public override NurbsSurface ToNurbsSurface() => this;
        public override bool Transform(Transform xform)
        {
            for (int i = 0; i < Points.CountU; i++)
                for (int j = 0; j < Points.CountV; j++)
                {
                    var cp = Points.GetControlPoint(i, j);
                    Points.SetControlPoint(i, j, new ControlPoint(xform * cp.Location, cp.Weight));
                }
            return true;
        }

        /// <summary>The degree 1 surface through four corners: u runs a to b, v runs a to d.</summary>
        internal static NurbsSurface bilinear(Point3d a, Point3d b, Point3d c, Point3d d)
        {
            var surface = new NurbsSurface(2, 2, 2, 2);
            surface.Points.SetControlPoint(0, 0, new ControlPoint(a, 1));
            surface.Points.SetControlPoint(1, 0, new ControlPoint(b, 1));
            surface.Points.SetControlPoint(1, 1, new ControlPoint(c, 1));
            surface.Points.SetControlPoint(0, 1, new ControlPoint(d, 1));
            return surface;
        }
    }

    /// <summary>An edge: a curve of the brep with its index in the brep's edge list.</summary>
    public class BrepEdge : Curve
    {
        private readonly Curve m_curve;
        internal BrepEdge(Curve curve, int index) { m_curve = curve; EdgeCurveIndex = index; }
        public int EdgeCurveIndex { get; }
        public override Interval Domain => m_curve.Domain;
        public override int Degree => m_curve.Degree;
        public override Point3d PointAt(double t) => m_curve.PointAt(t);
        public override Curve DuplicateCurve() => m_curve.DuplicateCurve();
        public override bool Reverse() => false;
        public override bool Transform(Transform xform) => false;
        public override NurbsCurve ToNurbsCurve() => m_curve.ToNurbsCurve();
        public override bool IsArc() => m_curve.IsArc();
        public override bool TryGetArc(out Arc arc) => m_curve.TryGetArc(out arc);
    }

    /// <summary>A trim: the edge in 3D and its curve in the face's parameter space.</summary>
    public class BrepTrim
    {
        internal BrepTrim(BrepEdge edge, Curve trimCurve) { Edge = edge; TrimCurve = trimCurve; }
        public BrepEdge Edge { get; }
        public Curve TrimCurve { get; }
    }

    public class BrepTrimList : List<BrepTrim>
    {
        internal BrepTrimList(IEnumerable<BrepTrim> trims) : base(trims) { }
    }

    public class BrepLoop
    {
        internal BrepLoop(BrepLoopType type, IEnumerable<BrepTrim> trims) { LoopType = type; Trims = new BrepTrimList(trims); }
        public BrepLoopType LoopType { get; }
        public BrepTrimList Trims { get; }
    }

    public class BrepFace : Surface
    {
        private readonly NurbsSurface m_surface;
        internal BrepFace(NurbsSurface surface, List<BrepLoop> loops) { m_surface = surface; Loops = loops; }
        public IList<BrepLoop> Loops { get; }
        public Surface UnderlyingSurface() => m_surface;
        public override Interval Domain(int direction) => m_surface.Domain(direction);
        public override Point3d PointAt(double u, double v) => m_surface.PointAt(u, v);
        public override NurbsSurface ToNurbsSurface() => m_surface;
        public override bool Transform(Transform xform) => m_surface.Transform(xform);

        /// <summary>Where a point of the parameter space lies against the outer loop's trims.</summary>
        public PointFaceRelation IsPointOnFace(double u, double v)
        {
            // Only the outer loop is tested here, so a point inside a hole counts as interior,
            // while Rhino takes inner loops into account.
            var outline = Loops.First(l => l.LoopType == BrepLoopType.Outer).Trims.SelectMany(t => t.TrimCurve.samplePoints(16)).ToList();
            bool inside = false;
            for (int i = 0, j = outline.Count - 1; i < outline.Count; j = i++)
            {
                var a = outline[i];
                var b = outline[j];
                if (new Line(a, b).Length > 0 && Vector3d.CrossProduct(b - a, new Point3d(u, v, 0) - a).Length / new Line(a, b).Length < 1e-9
                    && (new Point3d(u, v, 0) - a) * (b - a) >= 0 && (new Point3d(u, v, 0) - b) * (a - b) >= 0) return PointFaceRelation.Boundary;
                if ((a.Y > v) != (b.Y > v) && u < (b.X - a.X) * (v - a.Y) / (b.Y - a.Y) + a.X) inside = !inside;
            }
            return inside ? PointFaceRelation.Interior : PointFaceRelation.Exterior;
        }
    }

    public class Brep : GeometryBase
    {
        private readonly List<BrepFace> m_faces = new List<BrepFace>();
        private readonly List<BrepEdge> m_edges = new List<BrepEdge>();
        public IList<BrepFace> Faces => m_faces;
        public IList<BrepEdge> Edges => m_edges;

        /// <summary>A face over a four-sided surface, bounded by its four sides.</summary>
        private void addFace(NurbsSurface surface)
        {
            // Each face gets four new edges of its own, so faces that meet never share an edge
            // here, unlike Rhino's joined breps.
            var domainU = surface.Domain(0);
            var domainV = surface.Domain(1);
            var corners = new[] { (domainU.T0, domainV.T0), (domainU.T1, domainV.T0), (domainU.T1, domainV.T1), (domainU.T0, domainV.T1) };
            var trims = new List<BrepTrim>();
            for (int i = 0; i < 4; i++)
            {
                var (u0, v0) = corners[i];
                var (u1, v1) = corners[(i + 1) % 4];
                var edge = new BrepEdge(sideCurve(surface, u0, v0, u1, v1), m_edges.Count);
                m_edges.Add(edge);
                trims.Add(new BrepTrim(edge, new LineCurve(new Point3d(u0, v0, 0), new Point3d(u1, v1, 0))));
            }
            m_faces.Add(new BrepFace(surface, new List<BrepLoop> { new BrepLoop(BrepLoopType.Outer, trims) }));
        }

        private static Curve sideCurve(NurbsSurface surface, double u0, double v0, double u1, double v1)
        {
            Point3d a = surface.PointAt(u0, v0), b = surface.PointAt(u1, v1);
            var points = Enumerable.Range(0, 17).Select(i => surface.PointAt(u0 + (u1 - u0) * i / 16.0, v0 + (v1 - v0) * i / 16.0)).ToList();
            var line = new LineCurve(a, b);
            return points.All(p => Vector3d.CrossProduct(p - a, (b - a).unit()).Length <= 1e-9 * Math.Max(1, line.GetLength()))
                ? (Curve)line : NurbsCurve.fromPoints(points, new Interval(0, 1));
        }

        public static Brep CreateFromCornerPoints(Point3d a, Point3d b, Point3d c, Point3d d, double tolerance)
        {
            var brep = new Brep();
            brep.addFace(NurbsSurface.bilinear(a, b, c, d));
            return brep;
        }

        public static Brep CreateFromSurface(Surface surface)
        {
            var brep = new Brep();
            brep.addFace(surface.ToNurbsSurface());
            return brep;
        }

        /// <summary>The face moved along its normals; both sides and a solid add the other side and the walls.</summary>
        public static Brep CreateFromOffsetFace(BrepFace face, double offsetDistance, double offsetTolerance, bool bothSides, bool createSolid)
        {
            // The offsetTolerance is ignored here, and control points move along normals sampled
            // at evenly spaced parameters, so a curved face is offset only roughly.
            var surface = face.ToNurbsSurface();
            NurbsSurface moved(double distance)
            {
                var copy = NurbsSurface.Create(3, false, surface.OrderU, surface.OrderV, surface.Points.CountU, surface.Points.CountV);
                for (int i = 0; i < surface.KnotsU.Count; i++) copy.KnotsU[i] = surface.KnotsU[i];
                for (int i = 0; i < surface.KnotsV.Count; i++) copy.KnotsV[i] = surface.KnotsV[i];
                for (int i = 0; i < surface.Points.CountU; i++)
                    for (int j = 0; j < surface.Points.CountV; j++)
                    {
                        var cp = surface.Points.GetControlPoint(i, j);
                        var normal = surface.NormalAt(surface.Domain(0).ParameterAt(surface.Points.CountU == 1 ? 0 : (double)i / (surface.Points.CountU - 1)),
                                                      surface.Domain(1).ParameterAt(surface.Points.CountV == 1 ? 0 : (double)j / (surface.Points.CountV - 1)));
                        copy.Points.SetControlPoint(i, j, new ControlPoint(cp.Location + normal * distance, cp.Weight));
                    }
                return copy;
            }
            var brep = new Brep();
            var top = moved(offsetDistance);
            var bottom = bothSides ? moved(-offsetDistance) : surface;
            brep.addFace(top);
            if (createSolid)
            {
                brep.addFace(bottom);
                var topEdges = brep.m_faces[0].Loops[0].Trims.Select(t => t.Edge).ToList();
                var bottomEdges = brep.m_faces[1].Loops[0].Trims.Select(t => t.Edge).ToList();
                for (int i = 0; i < topEdges.Count; i++)
                    brep.addFace(NurbsSurface.bilinear(topEdges[i].PointAtStart, topEdges[i].PointAtEnd, bottomEdges[i].PointAtEnd, bottomEdges[i].PointAtStart));
            }
            return brep;
        }

        /// <summary>The shape carried along the rail in steps, joined by four-sided faces.</summary>
        public static Brep[] CreateFromSweep(Curve rail, Curve shape, bool closed, double tolerance)
        {
            // The shape is only moved along the rail and never turned to follow it, unlike Rhino's
            // sweep, and closed and tolerance are ignored.
            var brep = new Brep();
            var stations = rail.DivideByCount(8, true).Select(rail.PointAt).ToList();
            var outline = shape.samplePoints(16);
            for (int s = 0; s < stations.Count - 1; s++)
            {
                Vector3d m0 = stations[s] - stations[0], m1 = stations[s + 1] - stations[0];
                for (int i = 0; i < outline.Count - 1; i++)
                    brep.addFace(NurbsSurface.bilinear(outline[i] + m0, outline[i + 1] + m0, outline[i + 1] + m1, outline[i] + m1));
            }
            return new[] { brep };
        }

        public override bool Transform(Transform xform)
        {
            // Only the faces move here, and the edge curves stay where they were, while Rhino
            // moves the whole brep.
            m_faces.ForEach(f => f.Transform(xform));
            return true;
        }

        public override BoundingBox GetBoundingBox(bool accurate)
        {
            var box = BoundingBox.Empty;
            m_faces.ForEach(f => box.Union(f.GetBoundingBox(accurate)));
            return box;
        }

        internal override IEnumerable<Point3d> crcPoints() => m_faces.SelectMany(f => f.crcPoints());
    }
}
