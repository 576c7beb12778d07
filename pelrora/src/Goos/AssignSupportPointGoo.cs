/*
 * Wraps a LANRITORSupport for Grasshopper together with the points it applies to, an analysis
 * name, a component id and a modification stamp. The arguments are stored by reference, and
 * Duplicate copies the support through getDeepCopy while passing the same point list on. CastTo
 * hands out the goo itself and never the wrapped support, and CastFrom accepts nothing.
 */
using System;
using System.Collections.Generic;

using Grasshopper;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;

using Rhino.Geometry;

using pelrora.Properties;
using pelrora.Common;
using BIMExport.LANRITORModelObjects;

namespace pelrora.Goos
{
    public class AssignSupportPointGoo : GH_Goo<LANRITORSupport>, IModificationAwareGoo
    {
        /// <summary>
        /// Null after the parameterless constructor. Because Point3d is a struct, the list holds
        /// point values, but the list object itself is shared with every duplicate.
        /// </summary>
        private List<Point3d> m_points;
        private string m_analysis;
        private Guid m_componentId;
        private long m_lastModified;


        public AssignSupportPointGoo()
        {
            this.Value = null;
        }

        public AssignSupportPointGoo(List<Point3d> points, LANRITORSupport support, string analysis, Guid instanceGuid, long lastModified)
        {
            this.Value = support;
            this.m_points = points;
            this.m_analysis = analysis;
            this.m_componentId = instanceGuid;
            this.m_lastModified = lastModified; ;
        }

        public Guid componentId
        {
            get
            {
                return this.m_componentId;
            }
        }

        public long lastModified
        {
            get
            {
                return this.m_lastModified;
            }
        }

        /// <summary>
        /// Returns a read-only view over the same list, so changes made through the list reference
        /// still show.
        /// </summary>
        public IReadOnlyList<Point3d> points
        {
            get
            {
                return this.m_points.AsReadOnly();
            }
        }

        public string analysis
        {
            get
            {
                return this.m_analysis;
            }
        }

        public override bool IsValid
        {
            get { return this.Value != null; }
        }

        public override string TypeName
        {
            get
            {
                return "AssignSupportPoint";
            }
        }

        public override string TypeDescription
        {
            get
            {
                return "Assign a point support.";
            }
        }
        public override IGH_Goo Duplicate()
        {
            return new AssignSupportPointGoo(this.m_points, this.Value.getDeepCopy<LANRITORSupport>(), this.m_analysis, this.componentId, this.lastModified);
        }

        /// <summary>
        /// Value must be non-null, or this call throws a NullReferenceException.
        /// </summary>
        public override string ToString()
        {
            return this.Value.ToString();
        }

        public override bool CastTo<Q>(ref Q target)
        {
            // The test asks whether Q can hold this goo type, and the value written to target is
            // this goo itself, cast through object.
            if (typeof(Q).IsAssignableFrom(typeof(AssignSupportPointGoo)))
            {
                // A null Value writes default but still reports success, so a true result does not
                // guarantee a non-null target.
                if (this.Value == null)
                {
                    target = default;
                }
                else
                {
                    target = (Q)(object)this;
                }

                return true;
            }
            // Q = LANRITORSupport ends up here, because the support type cannot hold this goo.
            target = default;
            return false;
        }

        public override bool CastFrom(object source)
        {
            return false;
        }
    }

}
