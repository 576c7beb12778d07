// Stand-in for the host program (Rhino's RhinoCommon): the document, units and the geometry the
// plug-in reads and makes, computed for real; written from the plug-in's calls.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Rhino
{
    public enum UnitSystem { None = 0, Millimeters = 2, Centimeters = 3, Meters = 4, Kilometers = 5, Inches = 8, Feet = 9 }

    public static class RhinoMath
    {
        /// <summary>
        /// Rhino's constant is about 2.3e-10, so this one is smaller.
        /// </summary>
        public const double ZeroTolerance = 1e-12;

        private static double metres(UnitSystem units)
        {
            switch (units)
            {
                case UnitSystem.Millimeters: return 0.001;
                case UnitSystem.Centimeters: return 0.01;
                case UnitSystem.Kilometers: return 1000;
                case UnitSystem.Inches: return 0.0254;
                case UnitSystem.Feet: return 0.3048;
                default: return 1.0;
            }
        }

        /// <summary>The factor that turns a length in one unit system into another.</summary>
        public static double UnitScale(UnitSystem from, UnitSystem to) => metres(from) / metres(to);
    }

    /// <summary>The open document: its units and tolerance, as a user's file sets them.</summary>
    public class DocumentEventArgs : EventArgs
    {
        public DocumentEventArgs(RhinoDoc document) { Document = document; }
        public RhinoDoc Document { get; }
    }

    public class RhinoDoc
    {
        private UnitSystem m_modelUnitSystem = UnitSystem.Meters;
        public static RhinoDoc ActiveDoc { get; set; } = new RhinoDoc();
        /// <summary>Raised when a property of a document, such as its units, changes.</summary>
        public static event EventHandler<DocumentEventArgs> DocumentPropertiesChanged;
        public UnitSystem ModelUnitSystem
        {
            get => m_modelUnitSystem;
            set { m_modelUnitSystem = value; DocumentPropertiesChanged?.Invoke(this, new DocumentEventArgs(this)); }
        }
        public double ModelAbsoluteTolerance { get; set; } = 0.001;
    }
}

namespace Rhino.Geometry
{
    public struct Point3d : IEquatable<Point3d>
    {
        public Point3d(double x, double y, double z) { X = x; Y = y; Z = z; }
        public Point3d(Vector3d v) : this(v.X, v.Y, v.Z) { }
        public double X { get; set; }
        public double Y { get; set; }
        public double Z { get; set; }
        public static Point3d Origin => new Point3d(0, 0, 0);
        public static Point3d Unset => new Point3d(-1.23432101234321e+308, -1.23432101234321e+308, -1.23432101234321e+308);
        /// <summary>
        /// Only X is tested here, against NaN and the unset value, while Rhino checks all three
        /// coordinates.
        /// </summary>
        public bool IsValid => !double.IsNaN(X) && X > -1e308;
        public double DistanceTo(Point3d other) => (this - other).Length;
        public void Transform(Transform xform) { this = xform * this; }
        public static Point3d operator +(Point3d p, Vector3d v) => new Point3d(p.X + v.X, p.Y + v.Y, p.Z + v.Z);
        public static Point3d operator -(Point3d p, Vector3d v) => new Point3d(p.X - v.X, p.Y - v.Y, p.Z - v.Z);
        public static Vector3d operator -(Point3d a, Point3d b) => new Vector3d(a.X - b.X, a.Y - b.Y, a.Z - b.Z);
        public static Point3d operator +(Point3d a, Point3d b) => new Point3d(a.X + b.X, a.Y + b.Y, a.Z + b.Z);
        public static Point3d operator -(Point3d p) => new Point3d(-p.X, -p.Y, -p.Z);
        public static Point3d operator *(Point3d p, double s) => new Point3d(p.X * s, p.Y * s, p.Z * s);
        public static Point3d operator *(double s, Point3d p) => p * s;
        public static Point3d operator /(Point3d p, double s) => new Point3d(p.X / s, p.Y / s, p.Z / s);
        public static bool operator ==(Point3d a, Point3d b) => a.Equals(b);
        public static bool operator !=(Point3d a, Point3d b) => !a.Equals(b);
        public static implicit operator Point3d(Point3f p) => new Point3d(p.X, p.Y, p.Z);
        public bool Equals(Point3d o) => X == o.X && Y == o.Y && Z == o.Z;
        public override bool Equals(object obj) => obj is Point3d p && Equals(p);
        public override int GetHashCode() => X.GetHashCode() ^ (Y.GetHashCode() * 31) ^ (Z.GetHashCode() * 17);
        public override string ToString() => $"{X},{Y},{Z}";
    }

    public struct Point3f
    {
        public Point3f(float x, float y, float z) { X = x; Y = y; Z = z; }
        public float X; public float Y; public float Z;
    }

    public struct Vector3d : IEquatable<Vector3d>
    {
        public Vector3d(double x, double y, double z) { X = x; Y = y; Z = z; }
        public Vector3d(Point3d p) : this(p.X, p.Y, p.Z) { }
        public double X { get; set; }
        public double Y { get; set; }
        public double Z { get; set; }
        public double Length => Math.Sqrt(X * X + Y * Y + Z * Z);
        public bool IsZero => X == 0 && Y == 0 && Z == 0;
        public static Vector3d XAxis => new Vector3d(1, 0, 0);
        public static Vector3d YAxis => new Vector3d(0, 1, 0);
        public static Vector3d ZAxis => new Vector3d(0, 0, 1);
        public static Vector3d Zero => new Vector3d(0, 0, 0);
        public bool Unitize()
        {
            double length = Length;
            if (length <= RhinoMath.ZeroTolerance) return false;
            this = this / length;
            return true;
        }
        public bool Reverse() { this = -this; return true; }
        public bool PerpendicularTo(Vector3d other) { this = other.perpendicular(); return !IsZero; }
        public void Transform(Transform xform) { this = xform * this; }
        public static Vector3d CrossProduct(Vector3d a, Vector3d b) => new Vector3d(a.Y * b.Z - a.Z * b.Y, a.Z * b.X - a.X * b.Z, a.X * b.Y - a.Y * b.X);
        public static double VectorAngle(Vector3d a, Vector3d b) => Math.Acos(Math.Max(-1, Math.Min(1, a * b / (a.Length * b.Length))));
        public static Vector3d operator +(Vector3d a, Vector3d b) => new Vector3d(a.X + b.X, a.Y + b.Y, a.Z + b.Z);
        public static Vector3d operator -(Vector3d a, Vector3d b) => new Vector3d(a.X - b.X, a.Y - b.Y, a.Z - b.Z);
        public static Vector3d operator -(Vector3d a) => new Vector3d(-a.X, -a.Y, -a.Z);
        public static Vector3d operator *(Vector3d a, double s) => new Vector3d(a.X * s, a.Y * s, a.Z * s);
        public static Vector3d operator *(double s, Vector3d a) => a * s;
        public static Vector3d operator /(Vector3d a, double s) => new Vector3d(a.X / s, a.Y / s, a.Z / s);
        public static double operator *(Vector3d a, Vector3d b) => a.X * b.X + a.Y * b.Y + a.Z * b.Z;
        public static bool operator ==(Vector3d a, Vector3d b) => a.Equals(b);
        public static bool operator !=(Vector3d a, Vector3d b) => !a.Equals(b);
        public bool Equals(Vector3d o) => X == o.X && Y == o.Y && Z == o.Z;
        public override bool Equals(object obj) => obj is Vector3d v && Equals(v);
        public override int GetHashCode() => X.GetHashCode() ^ (Y.GetHashCode() * 31) ^ (Z.GetHashCode() * 17);
        public override string ToString() => $"{X},{Y},{Z}";
        internal Vector3d unit() { var v = this; v.Unitize(); return v; }
        /// <summary>Any unit vector at right angles to this one.</summary>
        internal Vector3d perpendicular() => CrossProduct(Math.Abs(Z) < 0.9 ? ZAxis : XAxis, this).unit();
    }

    public struct Interval
    {
        public Interval(double t0, double t1) { T0 = t0; T1 = t1; }
        public double T0 { get; set; }
        public double T1 { get; set; }
        public double Min => Math.Min(T0, T1);
        public double Max => Math.Max(T0, T1);
        public double Mid => (T0 + T1) / 2;
        public double Length => T1 - T0;
        public double ParameterAt(double normalized) => T0 + normalized * (T1 - T0);
        public double NormalizedParameterAt(double t) => Length == 0 ? 0 : (t - T0) / Length;
        public bool IncludesParameter(double t) => t >= Min - 1e-12 && t <= Max + 1e-12;
    }

    public struct Plane
    {
        public Plane(Point3d origin, Vector3d normal)
        {
            Origin = origin;
            ZAxis = normal.unit();
            XAxis = normal.perpendicular();
            YAxis = Vector3d.CrossProduct(ZAxis, XAxis);
        }
        public Plane(Point3d origin, Vector3d xDirection, Vector3d yDirection)
        {
            Origin = origin;
            XAxis = xDirection.unit();
            ZAxis = Vector3d.CrossProduct(xDirection, yDirection).unit();
            YAxis = Vector3d.CrossProduct(ZAxis, XAxis);
        }
        public Point3d Origin { get; set; }
        public Vector3d XAxis { get; set; }
        public Vector3d YAxis { get; set; }
        public Vector3d ZAxis { get; set; }
        public Vector3d Normal => ZAxis;
        public static Plane WorldXY => new Plane(Point3d.Origin, Vector3d.XAxis, Vector3d.YAxis);
        public Point3d PointAt(double u, double v) => Origin + XAxis * u + YAxis * v;
        public bool ClosestParameter(Point3d p, out double u, out double v) { var d = p - Origin; u = d * XAxis; v = d * YAxis; return true; }
        public double DistanceTo(Point3d p) => (p - Origin) * ZAxis;
    }

    public struct Line
    {
        public Line(Point3d from, Point3d to) { From = from; To = to; }
        public Point3d From { get; set; }
        public Point3d To { get; set; }
        public double Length => From.DistanceTo(To);
        public Vector3d Direction => To - From;
        public Point3d PointAt(double t) => From + (To - From) * t;
    }

    public struct Circle
    {
        public Circle(Plane plane, double radius) { Plane = plane; Radius = radius; }
        public Circle(Plane plane, Point3d center, double radius) : this(new Plane(center, plane.XAxis, plane.YAxis), radius) { }
        public Plane Plane { get; set; }
        public double Radius { get; set; }
        public Point3d Center => Plane.Origin;
        /// <summary>A whole number of turns lands exactly where it started.</summary>
        public Point3d PointAt(double t)
        {
            t %= 2 * Math.PI;
            return Plane.Origin + Plane.XAxis * (Radius * Math.Cos(t)) + Plane.YAxis * (Radius * Math.Sin(t));
        }
    }

    public struct Arc
    {
        /// <summary>The arc through three points.</summary>
        public Arc(Point3d start, Point3d interior, Point3d end)
        {
            Vector3d a = start - end, b = interior - end, axb = Vector3d.CrossProduct(a, b);
            Point3d center = end + Vector3d.CrossProduct(b * (a * a) - a * (b * b), axb) / (2 * (axb * axb));
            var plane = new Plane(center, start - center, interior - center);
            Plane = plane;
            Radius = center.DistanceTo(start);
            Angle = 0;
            Angle = angleOf(end);
        }
        public Arc(Plane plane, double radius, double angleRadians) { Plane = plane; Radius = radius; Angle = angleRadians; }
        public Arc(Circle circle, double angleRadians) : this(circle.Plane, circle.Radius, angleRadians) { }
        public Plane Plane { get; set; }
        public double Radius { get; set; }
        public double Angle { get; set; }
        public double AngleDegrees => Angle * 180.0 / Math.PI;
        public Point3d Center => Plane.Origin;
        public Point3d StartPoint => PointAt(0);
        public Point3d MidPoint => PointAt(Angle / 2);
        public Point3d EndPoint => PointAt(Angle);
        public double Length => Radius * Angle;
        public bool IsValid => Radius > 0 && Angle > 0;
        public Point3d PointAt(double t) => new Circle(Plane, Radius).PointAt(t);
        public Vector3d TangentAt(double t) => (Plane.YAxis * Math.Cos(t) - Plane.XAxis * Math.Sin(t)).unit();
        private double angleOf(Point3d p)
        {
            Plane.ClosestParameter(p, out double u, out double v);
            double angle = Math.Atan2(v, u);
            return angle <= 1e-12 ? angle + 2 * Math.PI : angle;
        }
    }

    public struct BoundingBox
    {
        public BoundingBox(Point3d min, Point3d max) { Min = min; Max = max; }
        public BoundingBox(IEnumerable<Point3d> points)
        {
            this = Empty;
            foreach (var p in points) Union(p);
        }
        public Point3d Min { get; set; }
        public Point3d Max { get; set; }
        public static BoundingBox Empty => new BoundingBox(new Point3d(1, 0, 0), new Point3d(-1, 0, 0));
        public bool IsValid => Min.X <= Max.X && Min.Y <= Max.Y && Min.Z <= Max.Z;
        public Point3d Center => (Min + Max) / 2;
        public Vector3d Diagonal => Max - Min;
        public void Union(Point3d p)
        {
            if (!IsValid) { Min = p; Max = p; return; }
            Min = new Point3d(Math.Min(Min.X, p.X), Math.Min(Min.Y, p.Y), Math.Min(Min.Z, p.Z));
            Max = new Point3d(Math.Max(Max.X, p.X), Math.Max(Max.Y, p.Y), Math.Max(Max.Z, p.Z));
        }
        public void Union(BoundingBox other)
        {
            if (!other.IsValid) return;
            Union(other.Min);
            Union(other.Max);
        }
        public static BoundingBox Union(BoundingBox a, BoundingBox b) { a.Union(b); return a; }
        public void Inflate(double amount) { if (IsValid) { var d = new Vector3d(amount, amount, amount); Min -= d; Max += d; } }
        public bool Contains(Point3d p) => IsValid && p.X >= Min.X && p.Y >= Min.Y && p.Z >= Min.Z && p.X <= Max.X && p.Y <= Max.Y && p.Z <= Max.Z;
    }

    /// <summary>A 4x4 affine transformation.</summary>
    public struct Transform
    {
        /// <summary>
        /// Copies of a Transform share this one array here, so setting an entry through a copy also
        /// changes the original, unlike Rhino's value-type matrix. A default Transform also acts as
        /// the identity here, while Rhino's default is all zeros.
        /// </summary>
        private double[,] m_m;
        private double[,] m => m_m ?? (m_m = identity());
        private static double[,] identity() => new double[,] { { 1, 0, 0, 0 }, { 0, 1, 0, 0 }, { 0, 0, 1, 0 }, { 0, 0, 0, 1 } };
        public static Transform Identity => new Transform { m_m = identity() };
        public double this[int row, int column] { get => m[row, column]; set => m[row, column] = value; }

        public static Transform Translation(Vector3d motion)
        {
            var t = Identity;
            t[0, 3] = motion.X; t[1, 3] = motion.Y; t[2, 3] = motion.Z;
            return t;
        }

        /// <summary>A rotation by an angle about an axis through a point (Rodrigues).</summary>
        public static Transform Rotation(double angleRadians, Vector3d axis, Point3d center)
        {
            var k = axis.unit();
            double c = Math.Cos(angleRadians), s = Math.Sin(angleRadians), v = 1 - c;
            var t = Identity;
            t[0, 0] = c + k.X * k.X * v; t[0, 1] = k.X * k.Y * v - k.Z * s; t[0, 2] = k.X * k.Z * v + k.Y * s;
            t[1, 0] = k.Y * k.X * v + k.Z * s; t[1, 1] = c + k.Y * k.Y * v; t[1, 2] = k.Y * k.Z * v - k.X * s;
            t[2, 0] = k.Z * k.X * v - k.Y * s; t[2, 1] = k.Z * k.Y * v + k.X * s; t[2, 2] = c + k.Z * k.Z * v;
            var moved = t * center;
            t[0, 3] = center.X - moved.X; t[1, 3] = center.Y - moved.Y; t[2, 3] = center.Z - moved.Z;
            return t;
        }

        /// <summary>Maps the axes and origin of one plane onto another's.</summary>
        public static Transform PlaneToPlane(Plane from, Plane to)
        {
            var t = Identity;
            Vector3d[] f = { from.XAxis, from.YAxis, from.ZAxis }, g = { to.XAxis, to.YAxis, to.ZAxis };
            for (int r = 0; r < 3; r++)
                for (int c = 0; c < 3; c++)
                    t[r, c] = get(g[0], r) * get(f[0], c) + get(g[1], r) * get(f[1], c) + get(g[2], r) * get(f[2], c);
            var moved = t * from.Origin;
            t[0, 3] = to.Origin.X - moved.X; t[1, 3] = to.Origin.Y - moved.Y; t[2, 3] = to.Origin.Z - moved.Z;
            return t;
        }

        private static double get(Vector3d v, int i) => i == 0 ? v.X : i == 1 ? v.Y : v.Z;

        /// <summary>
        /// The bottom row is never applied and there is no division by w, so only affine matrices
        /// map points as they do in Rhino.
        /// </summary>
        public static Point3d operator *(Transform t, Point3d p) => new Point3d(
            t[0, 0] * p.X + t[0, 1] * p.Y + t[0, 2] * p.Z + t[0, 3],
            t[1, 0] * p.X + t[1, 1] * p.Y + t[1, 2] * p.Z + t[1, 3],
            t[2, 0] * p.X + t[2, 1] * p.Y + t[2, 2] * p.Z + t[2, 3]);

        public static Vector3d operator *(Transform t, Vector3d v) => new Vector3d(
            t[0, 0] * v.X + t[0, 1] * v.Y + t[0, 2] * v.Z,
            t[1, 0] * v.X + t[1, 1] * v.Y + t[1, 2] * v.Z,
            t[2, 0] * v.X + t[2, 1] * v.Y + t[2, 2] * v.Z);
    }

    public struct ControlPoint
    {
        public ControlPoint(Point3d location, double weight) { Location = location; Weight = weight; }
        public Point3d Location { get; set; }
        public double Weight { get; set; }
    }

    public enum CurveEnd { None = 0, Start = 1, End = 2, Both = 3 }
    public enum PointFaceRelation { Exterior = 0, Interior = 1, Boundary = 2 }
    public enum BrepLoopType { Unknown = 0, Outer = 1, Inner = 2 }

    public abstract class GeometryBase
    {
        /// <summary>
        /// For every type shown, this is always true here, while Rhino checks the object's data.
        /// </summary>
        public virtual bool IsValid => true;
        public abstract bool Transform(Transform xform);
        public bool Translate(Vector3d motion) => Transform(Geometry.Transform.Translation(motion));
        public abstract BoundingBox GetBoundingBox(bool accurate);
        public bool IsValidWithLog(out string log) { log = IsValid ? string.Empty : GetType().Name + " is not valid."; return IsValid; }

        /// <summary>The points whose coordinates the data checksum is made of.</summary>
        internal virtual IEnumerable<Point3d> crcPoints() { var box = GetBoundingBox(true); return new[] { box.Min, box.Max }; }

        /// <summary>A CRC-32 of the geometry's points, continuing from the given remainder.</summary>
        public uint DataCRC(uint currentRemainder)
        {
            // The checksum here covers only the points that crcPoints yields, which are the box
            // corners unless overridden, so its values are not those of Rhino's DataCRC.
            uint crc = ~currentRemainder;
            foreach (var p in crcPoints())
                foreach (byte b in new[] { p.X, p.Y, p.Z }.SelectMany(BitConverter.GetBytes))
                {
                    crc ^= b;
                    for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320u : crc >> 1;
                }
            return ~crc;
        }
    }

    public class AreaMassProperties
    {
        private AreaMassProperties(double area, Point3d centroid) { Area = area; Centroid = centroid; }
        public double Area { get; }
        public Point3d Centroid { get; }

        /// <summary>Area and centroid of a closed planar curve, from a fine polygon of it.</summary>
        public static AreaMassProperties Compute(Curve closedPlanarCurve)
        {
            if (closedPlanarCurve == null || !closedPlanarCurve.IsClosed || !closedPlanarCurve.TryGetPlane(out Plane plane)) return null;
            // The area and centroid come from a polygon through sampled points here, so they are
            // close to Rhino's integrated values but not equal to them.
            var points = closedPlanarCurve.samplePoints(256).Select(p => { plane.ClosestParameter(p, out double u, out double v); return (u, v); }).ToList();
            double area = 0, cu = 0, cv = 0;
            for (int i = 0; i < points.Count - 1; i++)
            {
                double cross = points[i].u * points[i + 1].v - points[i + 1].u * points[i].v;
                area += cross;
                cu += (points[i].u + points[i + 1].u) * cross;
                cv += (points[i].v + points[i + 1].v) * cross;
            }
            area /= 2;
            return new AreaMassProperties(Math.Abs(area), plane.PointAt(cu / (6 * area), cv / (6 * area)));
        }
    }

}

namespace Rhino.Geometry
{
    /// <summary>A point as a piece of geometry.</summary>
    public class Point : GeometryBase
    {
        public Point(Point3d location) { Location = location; }
        public Point3d Location { get; set; }
        public override bool Transform(Transform xform) { Location = xform * Location; return true; }
        public override BoundingBox GetBoundingBox(bool accurate) => new BoundingBox(Location, Location);
        internal override IEnumerable<Point3d> crcPoints() => new[] { Location };
    }
}
