// Stand-in for the host program (Rhino's RhinoCommon): curves, evaluated for real; written from the
// plug-in's calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Rhino.Geometry
{
    public abstract class Curve : GeometryBase
    {
        public abstract Interval Domain { get; }
        public abstract int Degree { get; }
        public abstract Point3d PointAt(double t);
        public abstract Curve DuplicateCurve();
        public GeometryBase Duplicate() => DuplicateCurve();
        public abstract bool Reverse();
        public abstract NurbsCurve ToNurbsCurve();

        public Point3d PointAtStart => PointAt(Domain.T0);
        public Point3d PointAtEnd => PointAt(Domain.T1);
        public bool IsClosed => PointAtStart.DistanceTo(PointAtEnd) <= 1e-9 * Math.Max(1, GetLength());
        public Vector3d TangentAtStart => TangentAt(Domain.T0);
        public Vector3d TangentAtEnd => TangentAt(Domain.T1);

        public virtual Vector3d TangentAt(double t)
        {
            double h = Domain.Length * 1e-6;
            double a = Math.Max(Domain.Min, t - h), b = Math.Min(Domain.Max, t + h);
            return (PointAt(b) - PointAt(a)).unit();
        }

        /// <summary>Points at equal parameter steps, ends included.</summary>
        internal virtual List<Point3d> samplePoints(int count)
        {
            var domain = Domain;
            return Enumerable.Range(0, count + 1).Select(i => PointAt(domain.ParameterAt((double)i / count))).ToList();
        }

        /// <summary>
        /// The length is the sum of 1024 chords, so a curved curve comes out slightly short,
        /// whereas RhinoCommon integrates the length to a small fractional tolerance.
        /// </summary>
        public virtual double GetLength()
        {
            var points = samplePoints(1024);
            double length = 0;
            for (int i = 1; i < points.Count; i++) length += points[i].DistanceTo(points[i - 1]);
            return length;
        }

        public bool IsLinear() => IsLinear(1e-9);
        public virtual bool IsLinear(double tolerance)
        {
            Point3d a = PointAtStart, b = PointAtEnd;
            var direction = (b - a).unit();
            if ((b - a).Length <= tolerance) return false;
            return samplePoints(64).All(p => Vector3d.CrossProduct(p - a, direction).Length <= tolerance * Math.Max(1, (b - a).Length));
        }

        /// <summary>
        /// IsArc and TryGetArc give false for every curve but ArcCurve, even a NURBS curve or
        /// polycurve shaped exactly as an arc, whereas RhinoCommon tests the shape within a
        /// tolerance.
        /// </summary>
        public virtual bool IsArc() => false;
        public virtual bool TryGetArc(out Arc arc) { arc = default; return false; }

        /// <summary>
        /// A straight curve gives false here, whereas RhinoCommon returns true for a linear curve,
        /// with an arbitrary plane through it.
        /// </summary>
        public bool IsPlanar() => TryGetPlane(out _);

        /// <summary>The plane of the curve's points (Newell's normal); a straight curve has none.</summary>
        public virtual bool TryGetPlane(out Plane plane)
        {
            var points = samplePoints(64);
            var normal = Vector3d.Zero;
            var center = points.Aggregate(Point3d.Origin, (acc, p) => acc + p) / points.Count;
            for (int i = 0; i < points.Count; i++)
            {
                Vector3d a = points[i] - center, b = points[(i + 1) % points.Count] - center;
                normal += Vector3d.CrossProduct(a, b);
            }
            plane = default;
            if (normal.Length <= 1e-12) return false;
            plane = new Plane(center, normal);
            var candidate = plane;
            double size = Math.Max(1, GetBoundingBox(true).Diagonal.Length);
            return points.All(p => Math.Abs(candidate.DistanceTo(p)) <= 1e-8 * size);
        }

        /// <summary>
        /// The box holds only 64 sampled points, so it can miss a curve's true extremes even when
        /// accurate is true, unlike RhinoCommon's tight box.
        /// </summary>
        public override BoundingBox GetBoundingBox(bool accurate) => new BoundingBox(samplePoints(64));
        internal override IEnumerable<Point3d> crcPoints() => samplePoints(32);

        /// <summary>
        /// The parameters come from a 1024-sample chord table with linear interpolation between
        /// samples, so the segments have only roughly equal arc lengths, whereas RhinoCommon
        /// divides by true arc length.
        /// </summary>
        public double[] DivideByCount(int segmentCount, bool includeEnds)
        {
            const int samples = 1024;
            var domain = Domain;
            var lengths = new double[samples + 1];
            Point3d previous = PointAt(domain.T0);
            for (int i = 1; i <= samples; i++)
            {
                Point3d p = PointAt(domain.ParameterAt((double)i / samples));
                lengths[i] = lengths[i - 1] + p.DistanceTo(previous);
                previous = p;
            }
            var parameters = new List<double>();
            for (int k = includeEnds ? 0 : 1; k <= (includeEnds ? segmentCount : segmentCount - 1); k++)
            {
                double target = lengths[samples] * k / segmentCount;
                int i = Array.FindIndex(lengths, l => l >= target - 1e-12);
                double t0 = i == 0 ? 0 : (double)(i - 1) / samples, t1 = (double)i / samples;
                double fraction = i == 0 || lengths[i] == lengths[i - 1] ? 1 : (target - lengths[i - 1]) / (lengths[i] - lengths[i - 1]);
                parameters.Add(domain.ParameterAt(t0 + (t1 - t0) * fraction));
            }
            return parameters.ToArray();
        }

        public double[] DivideByCount(int segmentCount, bool includeEnds, out Point3d[] points)
        {
            var parameters = DivideByCount(segmentCount, includeEnds);
            points = parameters.Select(PointAt).ToArray();
            return parameters;
        }

        /// <summary>Joins curves that meet end to end into chains.</summary>
        public static Curve[] JoinCurves(IEnumerable<Curve> inputCurves)
        {
            // Joining uses a fixed 1e-6 gap and grows each chain only at its end. A curve that
            // meets only the chain's start stays in its own result, whereas RhinoCommon joins at
            // both ends.
            var open = inputCurves.Where(c => c != null).Select(c => c.DuplicateCurve()).ToList();
            var joined = new List<Curve>();
            while (open.Count > 0)
            {
                var chain = new PolyCurve();
                chain.Append(open[0]);
                open.RemoveAt(0);
                bool grown = true;
                while (grown && !chain.IsClosed)
                {
                    grown = false;
                    foreach (var candidate in open)
                    {
                        if (candidate.PointAtStart.DistanceTo(chain.PointAtEnd) > 1e-6 && candidate.PointAtEnd.DistanceTo(chain.PointAtEnd) <= 1e-6) candidate.Reverse();
                        if (candidate.PointAtStart.DistanceTo(chain.PointAtEnd) <= 1e-6)
                        {
                            chain.Append(candidate);
                            open.Remove(candidate);
                            grown = true;
                            break;
                        }
                    }
                }
                joined.Add(chain.SegmentCount == 1 ? chain.SegmentCurve(0) : chain);
            }
            return joined.ToArray();
        }
    }

    public class LineCurve : Curve
    {
        public LineCurve(Point3d from, Point3d to) : this(new Line(from, to)) { }
        public LineCurve(Line line) { Line = line; }
        public Line Line { get; private set; }
        public override Interval Domain => new Interval(0, Line.Length);
        public override int Degree => 1;
        public override Point3d PointAt(double t) => Line.PointAt(Line.Length == 0 ? 0 : t / Line.Length);
        public override Curve DuplicateCurve() => new LineCurve(Line);
        public override bool Reverse() { Line = new Line(Line.To, Line.From); return true; }
        public override double GetLength() => Line.Length;
        public override bool Transform(Transform xform) { Line = new Line(xform * Line.From, xform * Line.To); return true; }
        public override NurbsCurve ToNurbsCurve() => NurbsCurve.fromPoints(new[] { Line.From, Line.To }, Domain);
    }

    public class PolylineCurve : Curve
    {
        private List<Point3d> m_points;
        public PolylineCurve(IEnumerable<Point3d> points) { m_points = points.ToList(); }
        public int PointCount => m_points.Count;
        public Point3d Point(int index) => m_points[index];
        public override Interval Domain => new Interval(0, m_points.Count - 1);
        public override int Degree => 1;
        public override Point3d PointAt(double t)
        {
            int i = Math.Max(0, Math.Min(m_points.Count - 2, (int)Math.Floor(t)));
            return new Line(m_points[i], m_points[i + 1]).PointAt(t - i);
        }
        public override Curve DuplicateCurve() => new PolylineCurve(m_points);
        public override bool Reverse() { m_points.Reverse(); return true; }
        public override bool Transform(Transform xform) { m_points = m_points.Select(p => xform * p).ToList(); return true; }
        public override NurbsCurve ToNurbsCurve() => NurbsCurve.fromPoints(m_points, Domain);
    }

    public class ArcCurve : Curve
    {
        public ArcCurve(Arc arc) { Arc = arc; }
        public ArcCurve(Circle circle) : this(new Arc(circle, 2 * Math.PI)) { }
        public Arc Arc { get; private set; }
        public double Radius => Arc.Radius;
        public double AngleDegrees => Arc.AngleDegrees;
        public bool IsCompleteCircle => Math.Abs(Arc.Angle - 2 * Math.PI) < 1e-12;
        public override Interval Domain => new Interval(0, Arc.Angle);
        public override int Degree => 2;
        public override Point3d PointAt(double t) => Arc.PointAt(t);
        public override Vector3d TangentAt(double t) => Arc.TangentAt(t);
        public override double GetLength() => Arc.Length;
        public override Curve DuplicateCurve() => new ArcCurve(Arc);
        public override bool IsArc() => true;
        public override bool TryGetArc(out Arc arc) { arc = Arc; return true; }
        public override bool TryGetPlane(out Plane plane) { plane = Arc.Plane; return true; }
        public override bool Reverse()
        {
            var plane = Arc.Plane;
            Point3d end = Arc.EndPoint;
            Arc = new Arc(new Plane(plane.Origin, end - plane.Origin, -Arc.TangentAt(Arc.Angle)), Arc.Radius, Arc.Angle);
            return true;
        }
        public override bool Transform(Transform xform)
        {
            var plane = Arc.Plane;
            Arc = new Arc(new Plane(xform * plane.Origin, xform * plane.XAxis, xform * plane.YAxis), (xform * (plane.XAxis * Arc.Radius)).Length, Arc.Angle);
            return true;
        }

        /// <summary>The exact rational quadratic form: one span for each quarter or less.</summary>
        public override NurbsCurve ToNurbsCurve()
        {
            int spans = Math.Max(1, (int)Math.Ceiling(Arc.Angle / (Math.PI / 2) - 1e-9));
            double step = Arc.Angle / spans, weight = Math.Cos(step / 2);
            var curve = new NurbsCurve(3, true, 3, 2 * spans + 1);
            for (int s = 0; s <= spans; s++)
            {
                curve.Points.SetPoint(2 * s, Arc.PointAt(s * step));
                if (s < spans)
                {
                    Point3d middle = Arc.Plane.Origin + (Arc.PointAt(s * step + step / 2) - Arc.Plane.Origin) / weight;
                    curve.Points.SetPoint(2 * s + 1, middle.X * weight, middle.Y * weight, middle.Z * weight, weight);
                }
            }
            for (int k = 0; k <= spans; k++)
            {
                curve.Knots[2 * k] = k * step;
                curve.Knots[2 * k + 1] = k * step;
            }
            return curve;
        }
    }

    public class NurbsCurvePointList : IEnumerable<ControlPoint>
    {
        private readonly ControlPoint[] m_points;
        internal NurbsCurvePointList(int count) { m_points = Enumerable.Repeat(new ControlPoint(Point3d.Origin, 1), count).ToArray(); }
        public int Count => m_points.Length;
        public ControlPoint this[int index] { get => m_points[index]; set => m_points[index] = value; }
        public bool SetPoint(int index, Point3d point) { m_points[index] = new ControlPoint(point, 1); return true; }
        /// <summary>Sets a point from its homogeneous coordinates: x, y and z are multiplied by the weight.</summary>
        public bool SetPoint(int index, double x, double y, double z, double weight) { m_points[index] = new ControlPoint(new Point3d(x / weight, y / weight, z / weight), weight); return true; }
        public IEnumerator<ControlPoint> GetEnumerator() => ((IEnumerable<ControlPoint>)m_points).GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    /// <summary>The knots without the two outermost ones: order + point count - 2 values.</summary>
    public class NurbsCurveKnotList : IEnumerable<double>
    {
        private readonly double[] m_knots;
        internal NurbsCurveKnotList(int count) { m_knots = Enumerable.Range(0, count).Select(i => (double)i).ToArray(); }
        public int Count => m_knots.Length;
        public double this[int index] { get => m_knots[index]; set => m_knots[index] = value; }
        /// <summary>True where the end knots already repeat degree times; the stand-in makes no periodic curves to clamp.</summary>
        public bool ClampEnd(CurveEnd end) => IsClamped(end);
        /// <summary>
        /// In this stub IsClamped answers true for every knot vector, and ClampEnd therefore
        /// reports success without changing any knot. RhinoCommon tests the end knots'
        /// multiplicity, and its ClampEnd inserts knots where they are needed.
        /// </summary>
        public bool IsClamped(CurveEnd end) => true;
        public IEnumerator<double> GetEnumerator() => ((IEnumerable<double>)m_knots).GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    internal static class Nurbs
    {
        internal static Point3d evaluate(int degree, double[] knots, IList<ControlPoint> points, double t)
        {
            var h = evaluate(degree, knots, points.Select(cp => new[] { cp.Location.X * cp.Weight, cp.Location.Y * cp.Weight, cp.Location.Z * cp.Weight, cp.Weight }).ToList(), t);
            return new Point3d(h[0] / h[3], h[1] / h[3], h[2] / h[3]);
        }

        /// <summary>de Boor's algorithm on homogeneous points; knots is the full vector.</summary>
        internal static double[] evaluate(int degree, double[] knots, IList<double[]> points, double t)
        {
            int n = points.Count;
            t = Math.Max(knots[degree], Math.Min(knots[n], t));
            int span = degree;
            while (span < n - 1 && t >= knots[span + 1]) span++;
            var d = Enumerable.Range(0, degree + 1).Select(j => (double[])points[span - degree + j].Clone()).ToArray();
            for (int r = 1; r <= degree; r++)
                for (int j = degree; j >= r; j--)
                {
                    int i = span - degree + j;
                    double denominator = knots[i + degree - r + 1] - knots[i];
                    double alpha = denominator == 0 ? 0 : (t - knots[i]) / denominator;
                    for (int c = 0; c < 4; c++) d[j][c] = (1 - alpha) * d[j - 1][c] + alpha * d[j][c];
                }
            return d[degree];
        }

        internal static double[] fullKnots(IEnumerable<double> knots)
        {
            var list = knots.ToList();
            return new[] { list[0] }.Concat(list).Concat(new[] { list[list.Count - 1] }).ToArray();
        }
    }

    public class NurbsCurve : Curve
    {
        private readonly int m_order;
        /// <summary>
        /// The dimension and rational arguments are ignored, and every control point keeps both a
        /// location and a weight.
        /// </summary>
        public NurbsCurve(int dimension, bool rational, int order, int pointCount)
        {
            m_order = order;
            Points = new NurbsCurvePointList(pointCount);
            Knots = new NurbsCurveKnotList(order + pointCount - 2);
        }
        public NurbsCurvePointList Points { get; private set; }
        public NurbsCurveKnotList Knots { get; private set; }
        public int Order => m_order;
        public override int Degree => m_order - 1;
        public bool IsRational => Points.Any(p => p.Weight != 1.0);
        /// <summary>
        /// IsPeriodic is always false in this stub, whereas RhinoCommon reports periodic curves as
        /// periodic.
        /// </summary>
        public bool IsPeriodic => false;
        public override bool IsValid => Knots.Zip(Knots.Skip(1), (a, b) => b >= a).All(x => x) && Knots[Degree - 1] < Knots[Points.Count - 1];
        public override Interval Domain => new Interval(Knots[Degree - 1], Knots[Points.Count - 1]);
        public override Point3d PointAt(double t) => Nurbs.evaluate(Degree, Nurbs.fullKnots(Knots), Points.ToList(), t);
        public override NurbsCurve ToNurbsCurve() => (NurbsCurve)DuplicateCurve();

        public override Curve DuplicateCurve()
        {
            var copy = new NurbsCurve(3, IsRational, m_order, Points.Count);
            for (int i = 0; i < Points.Count; i++) copy.Points[i] = Points[i];
            for (int i = 0; i < Knots.Count; i++) copy.Knots[i] = Knots[i];
            return copy;
        }

        public override bool Reverse()
        {
            var points = Points.Reverse().ToList();
            var knots = Knots.ToList();
            double sum = knots[0] + knots[knots.Count - 1];
            for (int i = 0; i < points.Count; i++) Points[i] = points[i];
            for (int i = 0; i < knots.Count; i++) Knots[i] = sum - knots[knots.Count - 1 - i];
            return true;
        }

        public override bool Transform(Transform xform)
        {
            for (int i = 0; i < Points.Count; i++) Points[i] = new ControlPoint(xform * Points[i].Location, Points[i].Weight);
            return true;
        }

        /// <summary>A degree 1 curve through the points, parameterised over the domain.</summary>
        internal static NurbsCurve fromPoints(IList<Point3d> points, Interval domain)
        {
            var curve = new NurbsCurve(3, false, 2, points.Count);
            for (int i = 0; i < points.Count; i++)
            {
                curve.Points.SetPoint(i, points[i]);
                curve.Knots[i] = domain.ParameterAt((double)i / (points.Count - 1));
            }
            return curve;
        }

        /// <summary>A spiral round an axis: pitch 0 keeps it flat, with its radius going from radius0 to radius1.</summary>
        public static NurbsCurve CreateSpiral(Point3d axisStart, Vector3d axisDir, Point3d radiusPoint, double pitch, double turnCount, double radius0, double radius1)
        {
            var axis = axisDir.unit();
            var toRadius = radiusPoint - axisStart;
            var x = (toRadius - axis * (toRadius * axis)).unit();
            if (x.IsZero || double.IsNaN(x.X)) x = axis.perpendicular();
            var y = Vector3d.CrossProduct(axis, x);
            int count = Math.Max(2, (int)Math.Ceiling(turnCount * 32)) + 1;
            var points = new List<Point3d>();
            for (int i = 0; i < count; i++)
            {
                double f = (double)i / (count - 1), angle = 2 * Math.PI * turnCount * f, radius = radius0 + (radius1 - radius0) * f;
                points.Add(axisStart + axis * (pitch * turnCount * f) + x * (radius * Math.Cos(angle)) + y * (radius * Math.Sin(angle)));
            }
            // The result is a degree 1 polyline with 32 points per turn on the domain 0 to 1,
            // whereas RhinoCommon returns a smooth cubic approximation of the spiral.
            return fromPoints(points, new Interval(0, 1));
        }
    }

    public class PolyCurve : Curve
    {
        private readonly List<Curve> m_segments = new List<Curve>();
        public int SegmentCount => m_segments.Count;
        public Curve SegmentCurve(int index) => m_segments[index];
        public bool Append(Curve curve)
        {
            if (curve is PolyCurve poly) m_segments.AddRange(poly.m_segments.Select(s => s.DuplicateCurve()));
            else m_segments.Add(curve.DuplicateCurve());
            return true;
        }
        public Curve[] Explode() => m_segments.Select(s => s.DuplicateCurve()).ToArray();
        /// <summary>
        /// The domain runs from 0 to the segment count, with one unit for each segment, whereas
        /// RhinoCommon chains the segments' own domains end to end.
        /// </summary>
        public override Interval Domain => new Interval(0, m_segments.Count);
        public override int Degree => m_segments.Max(s => s.Degree);
        public override Point3d PointAt(double t)
        {
            int i = Math.Max(0, Math.Min(m_segments.Count - 1, (int)Math.Floor(t)));
            return m_segments[i].PointAt(m_segments[i].Domain.ParameterAt(t - i));
        }
        internal override List<Point3d> samplePoints(int count) =>
            m_segments.SelectMany((s, i) => s.samplePoints(Math.Max(8, count / m_segments.Count)).Skip(i == 0 ? 0 : 1)).ToList();
        public override Curve DuplicateCurve() { var copy = new PolyCurve(); m_segments.ForEach(s => copy.Append(s)); return copy; }
        public override bool Reverse() { m_segments.Reverse(); m_segments.ForEach(s => s.Reverse()); return true; }
        public override bool Transform(Transform xform) => m_segments.All(s => s.Transform(xform));
        /// <summary>
        /// With more than one segment this gives null, whereas RhinoCommon converts the whole
        /// polycurve into a single NURBS curve.
        /// </summary>
        public override NurbsCurve ToNurbsCurve() => m_segments.Count == 1 ? m_segments[0].ToNurbsCurve() : null;
    }
}
