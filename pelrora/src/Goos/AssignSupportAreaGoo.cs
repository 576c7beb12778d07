/*
 * Wraps a LANRITORSupport for Grasshopper together with the Breps it applies to, an analysis name,
 * a component id and a modification stamp. The full constructor stores every argument by
 * reference, and the getters expose them, with the Brep list behind a read-only view. Duplicate
 * copies the support through getDeepCopy but hands the same Brep list to the new goo, so a change
 * to that list is seen by both goos. Casting works outward only, to the support type, and CastFrom
 * refuses every source.
 */
using System;
using System.Collections.Generic;

using Grasshopper;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;

using Rhino;
using Rhino.Geometry;

using pelrora.Properties;
using pelrora.Common;
using BIMExport.LANRITORModelObjects;
using pelrora.DataModels;

namespace pelrora.Goos
{
    public class AssignSupportAreaGoo : GH_Goo<LANRITORSupport>, IModificationAwareGoo
    {
        /// <summary>
        /// Null after the parameterless constructor, so the breps getter throws on such a goo; only
        /// the five-argument constructor supplies a list.
        /// </summary>
        private List<Brep> m_breps;
        private string m_analysis;
        private Guid m_componentId;
        private long m_lastModified;


        public AssignSupportAreaGoo()
        {
            this.Value = null;
        }

        public AssignSupportAreaGoo(List<Brep> breps, LANRITORSupport support, string analysis, Guid instanceGuid, long lastModified)
        {
            this.Value = support;
            this.m_breps = breps;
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
        /// AsReadOnly wraps the stored list without copying it, so later changes to that list show
        /// through the returned view.
        /// </summary>
        public IReadOnlyList<Brep> breps
        {
            get
            {
                return this.m_breps.AsReadOnly();
            }
        }

        public string analysis
        {
            get
            {
                return this.m_analysis;
            }
        }

        /// <summary>
        /// Validity rests on the support alone; the Brep list, analysis name and id are not
        /// checked.
        /// </summary>
        public override bool IsValid
        {
            get { return this.Value != null; }
        }

        public override string TypeName
        {
            get
            {
                return "AssignSupportArea";
            }
        }

        public override string TypeDescription
        {
            get
            {
                return "Assign an area support.";
            }
        }

        public override IGH_Goo Duplicate()
        {
            return new AssignSupportAreaGoo(this.m_breps, this.Value.getDeepCopy<LANRITORSupport>(), this.m_analysis, this.componentId, this.lastModified);
        }

        /// <summary>
        /// Value must be set here, because calling ToString on a null Value throws a
        /// NullReferenceException.
        /// </summary>
        public override string ToString()
        {
            return this.Value.ToString();
        }

        /// <summary>
        /// The test asks whether Q can hold the support type, and the value written to target is the
        /// wrapped support, cast through object.
        /// </summary>
        public override bool CastTo<Q>(ref Q target)
        {
            // Q = object or Q = LANRITORSupport both pass this test; a null Value still returns
            // true, with target set to default.
            if (typeof(Q).IsAssignableFrom(typeof(LANRITORSupport)))
            {
                if (this.Value == null)
                {
                    target = default;
                }
                else
                {
                    target = (Q)(object)this.Value;
                }

                return true;
            }
            target = default;
            return false;
        }

        /// <summary>
        /// Every source is rejected, so Grasshopper cannot turn other data into this goo by
        /// casting.
        /// </summary>
        public override bool CastFrom(object source)
        {
            return false;
        }
    }
}
