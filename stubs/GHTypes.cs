// Stand-in for the host program (Grasshopper): data wrappers ("goo") with their casts, and the
// data trees parameters hold; written from the plug-in's calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using GH_IO.Serialization;
using Rhino.Geometry;

namespace Grasshopper.Kernel.Types
{
    public interface IGH_Goo
    {
        bool IsValid { get; }
        string TypeName { get; }
        string TypeDescription { get; }
        IGH_Goo Duplicate();
        bool CastFrom(object source);
        bool CastTo<Q>(ref Q target);
        object ScriptVariable();
    }

    public abstract class GH_Goo<T> : IGH_Goo
    {
        protected GH_Goo() { }
        protected GH_Goo(T internalData) { Value = internalData; }
        public virtual T Value { get; set; }
        public abstract bool IsValid { get; }
        public abstract string TypeName { get; }
        public abstract string TypeDescription { get; }
        public abstract IGH_Goo Duplicate();
        public abstract override string ToString();
        public virtual bool CastFrom(object source) => false;
        public virtual bool CastTo<Q>(ref Q target)
        {
            if (Value is Q q) { target = q; return true; }
            return false;
        }
        public virtual object ScriptVariable() => Value;
        public virtual bool Write(GH_IWriter writer) => true;
        public virtual bool Read(GH_IReader reader) => true;
    }

    /// <summary>The goo of simple values: casts between numbers, text and booleans, as the host does.</summary>
    public abstract class GH_SimpleGoo<T> : GH_Goo<T>
    {
        protected GH_SimpleGoo() { }
        protected GH_SimpleGoo(T value) : base(value) { }
        public override bool IsValid => Value != null;
        public override string TypeName => typeof(T).Name;
        public override string TypeDescription => "A " + typeof(T).Name + " value";
        public override string ToString() => Convert.ToString(Value, System.Globalization.CultureInfo.InvariantCulture);
        public override IGH_Goo Duplicate() { var copy = (GH_SimpleGoo<T>)MemberwiseClone(); return copy; }
        public override bool CastFrom(object source)
        {
            if (source is IGH_Goo goo) source = goo.ScriptVariable();
            if (source is T t) { Value = t; return true; }
            try
            {
                // Geometry, points and vectors never cast here, not even into text; a Grasshopper
                // text parameter accepts them and holds their text form.
                if (source == null || source is GeometryBase || source is Point3d || source is Vector3d) return false;
                Value = (T)Convert.ChangeType(source, typeof(T), System.Globalization.CultureInfo.InvariantCulture);
                return true;
            }
            catch (Exception) { return false; }
        }
        public override bool CastTo<Q>(ref Q target)
        {
            if (Value is Q q) { target = q; return true; }
            if (typeof(Q) == typeof(GH_String)) { target = (Q)(object)new GH_String(ToString()); return true; }
            try
            {
                var underlying = Nullable.GetUnderlyingType(typeof(Q)) ?? typeof(Q);
                if (!(Value is IConvertible) || !(typeof(IConvertible).IsAssignableFrom(underlying))) return false;
                target = (Q)Convert.ChangeType(Value, underlying, System.Globalization.CultureInfo.InvariantCulture);
                return true;
            }
            catch (Exception) { return false; }
        }
    }

    public class GH_String : GH_SimpleGoo<string> { public GH_String() { } public GH_String(string value) : base(value) { } }
    public class GH_Number : GH_SimpleGoo<double> { public GH_Number() { } public GH_Number(double value) : base(value) { } }
    public class GH_Integer : GH_SimpleGoo<int> { public GH_Integer() { } public GH_Integer(int value) : base(value) { } }
    public class GH_Boolean : GH_SimpleGoo<bool> { public GH_Boolean() { } public GH_Boolean(bool value) : base(value) { } }

    /// <summary>The goo of geometry and other values: casts to and from the wrapped value only.</summary>
    public class GH_ValueGoo<T> : GH_Goo<T>
    {
        public GH_ValueGoo() { }
        public GH_ValueGoo(T value) : base(value) { }
        public override bool IsValid => Value != null;
        public override string TypeName => typeof(T).Name;
        public override string TypeDescription => "A " + typeof(T).Name;
        public override string ToString() => Value?.ToString() ?? "null";
        public override IGH_Goo Duplicate() => (IGH_Goo)MemberwiseClone();
        public override bool CastFrom(object source)
        {
            if (source is IGH_Goo goo) source = goo.ScriptVariable();
            if (source is T t) { Value = t; return true; }
            return castFromOther(source);
        }
        protected virtual bool castFromOther(object source) => false;
    }

    public class GH_Vector : GH_ValueGoo<Vector3d>
    {
        public GH_Vector() { }
        public GH_Vector(Vector3d value) : base(value) { }
        protected override bool castFromOther(object source)
        {
            if (source is Point3d p) { Value = new Vector3d(p); return true; }
            return false;
        }
    }

    public class GH_Point : GH_ValueGoo<Point3d>
    {
        public GH_Point() { }
        public GH_Point(Point3d value) : base(value) { }
        /// <summary>
        /// Only points and vectors cast into a point in this stub; Grasshopper's point parameter
        /// also parses text such as "1,2,3".
        /// </summary>
        protected override bool castFromOther(object source)
        {
            if (source is Vector3d v) { Value = new Point3d(v); return true; }
            return false;
        }
    }

    public class GH_Curve : GH_ValueGoo<Curve>
    {
        public GH_Curve() { }
        public GH_Curve(Curve value) : base(value) { }
        /// <summary>
        /// Only lines, arcs and circles cast into a curve here; Grasshopper also casts polylines
        /// into curves.
        /// </summary>
        protected override bool castFromOther(object source)
        {
            if (source is Line line) { Value = new LineCurve(line); return true; }
            if (source is Arc arc) { Value = new ArcCurve(arc); return true; }
            if (source is Circle circle) { Value = new ArcCurve(circle); return true; }
            return false;
        }
    }

    public class GH_Brep : GH_ValueGoo<Brep>
    {
        public GH_Brep() { }
        public GH_Brep(Brep value) : base(value) { }
        protected override bool castFromOther(object source)
        {
            if (source is Surface surface) { Value = Brep.CreateFromSurface(surface); return true; }
            return false;
        }
    }

    /// <summary>Any object at all, for generic parameters.</summary>
    public class GH_ObjectWrapper : GH_ValueGoo<object>
    {
        public GH_ObjectWrapper() { }
        public GH_ObjectWrapper(object value) : base(value) { }
        public override bool CastTo<Q>(ref Q target)
        {
            if (Value is Q q) { target = q; return true; }
            if (Value is IGH_Goo goo) return goo.CastTo(ref target);
            return false;
        }
    }
}

namespace Grasshopper.Kernel.Data
{
    public class GH_Path : IEquatable<GH_Path>
    {
        public GH_Path(params int[] indices) { Indices = indices; }
        public int[] Indices { get; }
        public bool Equals(GH_Path other) => other != null && Indices.SequenceEqual(other.Indices);
        public override bool Equals(object obj) => Equals(obj as GH_Path);
        public override int GetHashCode() => Indices.Aggregate(17, (h, i) => h * 31 + i);
        public override string ToString() => "{" + string.Join(";", Indices) + "}";
    }

    public interface IGH_Structure
    {
        int PathCount { get; }
        int DataCount { get; }
        IEnumerable<Types.IGH_Goo> AllData(bool skipNulls);
    }

    /// <summary>A data tree: branches of items, each under a path.</summary>
    public class GH_Structure<T> : IGH_Structure where T : class, Types.IGH_Goo
    {
        /// <summary>
        /// Paths stay in the order in which they were first added; Grasshopper's data tree keeps
        /// its paths sorted.
        /// </summary>
        private readonly List<GH_Path> m_paths = new List<GH_Path>();
        private readonly List<List<T>> m_branches = new List<List<T>>();
        public int PathCount => m_paths.Count;
        public int DataCount => m_branches.Sum(b => b.Count);
        public IList<GH_Path> Paths => m_paths;
        public IList<List<T>> Branches => m_branches;
        public List<T> EnsurePath(GH_Path path)
        {
            int index = m_paths.IndexOf(path);
            if (index >= 0) return m_branches[index];
            m_paths.Add(path);
            m_branches.Add(new List<T>());
            return m_branches[m_branches.Count - 1];
        }
        public void Append(T data, GH_Path path) => EnsurePath(path).Add(data);
        public void Append(T data) => Append(data, new GH_Path(0));
        public void Clear() { m_paths.Clear(); m_branches.Clear(); }
        /// <summary>All items into one branch, in order.</summary>
        public void Flatten()
        {
            var all = m_branches.SelectMany(b => b).ToList();
            Clear();
            EnsurePath(new GH_Path(0)).AddRange(all);
        }
        public IEnumerable<T> AllItems => m_branches.SelectMany(b => b);
        public IEnumerable<Types.IGH_Goo> AllData(bool skipNulls) => AllItems.Where(i => !skipNulls || i != null);
    }
}
