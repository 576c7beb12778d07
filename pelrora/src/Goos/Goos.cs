/*
 * Wraps analysis and load-assignment data as Grasshopper goo so it can travel along component
 * wires. Each wrapper holds its payload in Value, plus the Guid of the producing component
 * instance and a last-modified stamp, which are set only through the full constructor and exposed
 * read-only. The three load wrappers also carry the geometry the load applies to and a load case
 * name. Their casts hand out the wrapper itself, while the analysis wrapper hands out its
 * GHAnalysis. No wrapper accepts incoming casts, and Duplicate copies the payload through
 * getDeepCopy but reuses the geometry list, id and stamp.
 */
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using System;
using System.Collections.Generic;
using System.Linq;
using pelrora.Common;
using Rhino.Geometry;
using BIMExport.ModellerLink;
using BIMExport.Geometry;
using pelrora.DataModels;
using GH_IO.Serialization;
using BIMExport;

namespace pelrora.Goos
{
    /// <summary>
    /// <see cref="GH_Goo{T}"/> for a <see cref="GHAnalysis"/> object.
    /// </summary>
    public class AnalysisGoo : GH_Goo<GHAnalysis>, IModificationAwareGoo
    {

        #region Fields

        /// <summary>
        /// Guid of the component instance that produced this value; it stays Guid.Empty when the
        /// parameterless constructor is used.
        /// </summary>
        private Guid m_componentId;
        /// <summary>
        /// Modification stamp supplied by the producer and passed unchanged into duplicates; it is
        /// zero after the parameterless constructor.
        /// </summary>
        private long m_lastModified;

        #endregion

        #region Constructors

        /// <summary>
        /// Creates an empty goo; IsValid stays false until Value is set.
        /// </summary>
        public AnalysisGoo()
        {
            this.Value = null;
        }

        public AnalysisGoo(GHAnalysis analysis, Guid instanceGuid, long lastModified)
        {
            this.Value = analysis;
            this.m_componentId = instanceGuid;
            this.m_lastModified = lastModified;
        }
        #endregion
        public Guid componentId
        {
            get { return m_componentId; }
        }
        public long lastModified
        {
            get { return m_lastModified; }
        }
        #region Properties
        public override bool IsValid => this.Value != null;

        public override string TypeName => "Analysis";

        public override string TypeDescription => "Defines an analysis.";

        #endregion

        #region Methods
        /// <summary>
        /// The copy keeps the same component id and stamp, so both still identify the same
        /// producing component and change.
        /// </summary>
        public override IGH_Goo Duplicate() => new AnalysisGoo(this.Value.getDeepCopy(), m_componentId, m_lastModified);

        public override string ToString()
        {
            return this.Value.ToString();

        }
        /// <summary>
        /// Succeeds for GHAnalysis and any type it can be assigned to, such as object; a null Value
        /// still returns true but sets target to default.
        /// </summary>
        public override bool CastTo<Q>(ref Q target)
        {
            // Castign to analysis
            if (typeof(Q).IsAssignableFrom(typeof(GHAnalysis)))
            {
                if (this.Value == null)
                {
                    target = default(Q);
                }
                else
                {
                    // The cast goes through object because the generic Q cannot be converted from
                    // GHAnalysis directly.
                    target = (Q)(object)this.Value;
                }
                return true;
            }

            // Casting to others
            target = default(Q);
            return false;
        }
        /// <summary>
        /// Always refuses, so Grasshopper cannot build this goo from other data; instances come
        /// only from the constructors.
        /// </summary>
        public override bool CastFrom(object source)
        {
            return false;
        }
        #endregion

    }
    /// <summary>
    /// <see cref="GH_Goo{T}"/> for a <see cref="GHLoad"/> object.
    /// </summary>
    public class AssignLoadAreaGoo : GH_Goo<GHLoad>, IModificationAwareGoo
    {

        #region Fields

        /// <summary>
        /// The brep list is stored by reference, so the caller and any duplicates see later changes
        /// to it.
        /// </summary>
        private List<Brep> m_breps;
        private string m_loadcase;

        private Guid m_componentId;
        private long m_lastModified;
        #endregion

        #region Constructors

        public AssignLoadAreaGoo()
        {
            this.Value = null;
        }

        // Use this constructor for breps.
        public AssignLoadAreaGoo(List<Brep> breps, GHLoad load, string loadcase, Guid instanceGuid, long lastModified)
        {
            // Example: a load with six values becomes a GHLoad holding values 0 to 2, while a load
            // with two values keeps just those two.
            this.Value = new GHLoad(load.name, load.loadValues.Take(3).ToArray()); // Cream LoadVals array cu primele 3 valori din input' load
            this.m_breps = breps;
            this.m_loadcase = loadcase;
            this.m_componentId = instanceGuid;
            this.m_lastModified = lastModified;
        }
        #endregion
        public Guid componentId
        {
            get { return m_componentId; }
        }
        public long lastModified
        {
            get { return m_lastModified; }
        }

        /// <summary>
        /// Returns the stored list itself, so callers can change it, unlike the read-only views
        /// exposed by the line and point goos.
        /// </summary>
        public List<Brep> breps => this.m_breps;
        public string loadcase => this.m_loadcase;
        #region Properties
        public override bool IsValid => this.Value != null;

        public override string TypeName => "AssignLoadArea";

        public override string TypeDescription => "Assign an area load.";

        #endregion

        #region Methods
        /// <summary>
        /// Passing through the constructor again reapplies Take(3), which leaves an already trimmed
        /// array unchanged; the brep list is shared with the original.
        /// </summary>
        public override IGH_Goo Duplicate() => new AssignLoadAreaGoo(m_breps, this.Value.getDeepCopy(), m_loadcase, componentId, lastModified);
        public override string ToString()
        {
            return this.Value.ToString();

        }
        /// <summary>
        /// Casts out the goo itself rather than its GHLoad, so consumers keep access to the breps
        /// and the load case alongside the load.
        /// </summary>
        public override bool CastTo<Q>(ref Q target)
        {
            if (typeof(Q).IsAssignableFrom(typeof(AssignLoadAreaGoo)))
            {
                if (this.Value == null)
                {
                    target = default(Q);
                }
                else
                {
                    target = (Q)(object)this; // Instanta AssignLoadAreaGoo
                }
                return true;
            }

            target = default(Q);
            return false;
        }
        public override bool CastFrom(object source)
        {
            return false;
        }
        #endregion

    }
    /// <summary>
    /// <see cref="GH_Goo{T}"/> for a <see cref="GHLoad"/> object.
    /// </summary>
    public class AssignLoadLineGoo : GH_Goo<GHLoad>, IModificationAwareGoo
    {

        #region Fields

        private List<Curve> m_curves;
        private string m_loadcase;
        private Guid m_componentId;
        private long m_lastModified;
        #endregion

        #region Constructors

        public AssignLoadLineGoo()
        {
            this.Value = null;
        }

        public AssignLoadLineGoo(List<Curve> curves, GHLoad load, string loadcase, Guid instanceGuid, long lastModified)
        {
            // Unlike the area goo, the load is stored as given, with all its values and without
            // being copied.
            this.Value = load;
            this.m_curves = curves;
            this.m_loadcase = loadcase;
            this.m_componentId = instanceGuid;
            this.m_lastModified = lastModified;
        }
        #endregion
        public Guid componentId
        {
            get { return m_componentId; }
        }
        public long lastModified
        {
            get { return m_lastModified; }
        }
        /// <summary>
        /// A read-only view over the same list, so later changes to the underlying list still show
        /// through it.
        /// </summary>
        public IReadOnlyList<Curve> curves => (IReadOnlyList<Curve>)this.m_curves.AsReadOnly();
        public string loadcase => this.m_loadcase;
        #region Properties
        public override bool IsValid => this.Value != null;

        public override string TypeName => "AssignLoadLine";

        public override string TypeDescription => "Assign a line load.";

        #endregion

        #region Methods
        public override IGH_Goo Duplicate() => new AssignLoadLineGoo(m_curves, this.Value.getDeepCopy(), m_loadcase, componentId, lastModified);
        public override string ToString()
        {
            return this.Value.ToString();

        }
        public override bool CastTo<Q>(ref Q target)
        {


            // Casts out the goo itself rather than its GHLoad, keeping the curves and load case
            // available to consumers.
            if (typeof(Q).IsAssignableFrom(typeof(AssignLoadLineGoo)))
            {
                if (this.Value == null)
                {
                    target = default(Q);
                }
                else
                {
                    target = (Q)(object)this;
                }
                return true;
            }

            target = default(Q);
            return false;
        }
        public override bool CastFrom(object source)
        {
            return false;
        }
        #endregion

    }
    /// <summary>
    /// <see cref="GH_Goo{T}"/> for a <see cref="GHLoad"/> object.
    /// </summary>
    public class AssignLoadPointGoo : GH_Goo<GHLoad>, IModificationAwareGoo
    {

        #region Fields

        private List<Point3d> m_points;
        private string m_loadcase;
        private Guid m_componentId;
        private long m_lastModified;
        #endregion

        #region Constructors

        public AssignLoadPointGoo()
        {
            this.Value = null;
        }

        public AssignLoadPointGoo(List<Point3d> points, GHLoad load, string loadcase, Guid instanceGuid, long lastModified)
        {
            this.Value = load;
            this.m_points = points;
            this.m_loadcase = loadcase;
            this.m_componentId = instanceGuid;
            this.m_lastModified = lastModified;
        }
        #endregion

        public Guid componentId
        {
            get { return m_componentId; }
        }
        public long lastModified
        {
            get { return m_lastModified; }
        }
        /// <summary>
        /// Point3d entries are values, but this view wraps the same list that duplicates also
        /// reuse.
        /// </summary>
        public IReadOnlyList<Point3d> points => (IReadOnlyList<Point3d>)this.m_points.AsReadOnly();
        public string loadcase => this.m_loadcase;
        #region Properties
        public override bool IsValid => this.Value != null;

        public override string TypeName => "AssignLoadPoint";

        public override string TypeDescription => "Assign a point load.";

        #endregion

        #region Methods
        public override IGH_Goo Duplicate() => new AssignLoadPointGoo(m_points, this.Value.getDeepCopy(), m_loadcase, componentId, lastModified);
        public override string ToString()
        {
            return this.Value.ToString();

        }
        public override bool CastTo<Q>(ref Q target)
        {
            // Casts out the goo itself rather than its GHLoad, keeping the points and load case
            // available to consumers.
            if (typeof(Q).IsAssignableFrom(typeof(AssignLoadPointGoo)))
            {
                if (this.Value == null)
                {
                    target = default(Q);
                }
                else
                {
                    target = (Q)(object)this;
                }
                return true;
            }

            target = default(Q);
            return false;
        }
        /// <summary>
        /// Always refuses, so this goo can only come from its constructors.
        /// </summary>
        public override bool CastFrom(object source)
        {
            return false;
        }
        #endregion

    }

}
