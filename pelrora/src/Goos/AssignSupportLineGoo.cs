/*
 * Wraps a LANRITORSupport for Grasshopper together with the curves it runs along, an analysis
 * name, a component id and a modification stamp. The arguments are stored by reference, and
 * Duplicate copies the support through getDeepCopy but shares the curve list with the copy. CastTo
 * tries the goo type first and the support type second, and CastFrom accepts nothing.
 * DrawViewportWires walks each curve, divides it into points by its length, and checks the six
 * support states against SupportState.Free, three translational ones and then three rotational
 * ones.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Grasshopper;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;


using Rhino;
using Rhino.Geometry;

using pelrora.Properties;
using pelrora.Common;
using pelrora.DataModels;
using BIMExport.LANRITORModelObjects;
using BIMExport.Common.Enums;

namespace pelrora.Goos
{
    public class AssignSupportLineGoo : GH_Goo<LANRITORSupport>, IModificationAwareGoo
    {
        /// <summary>
        /// Null after the parameterless constructor; both the curves getter and DrawViewportWires
        /// need a list here.
        /// </summary>
        private List<Curve> m_curves;
        private string m_analysis;
        private Guid m_componentId;
        private long m_lastModified;


        public AssignSupportLineGoo()
        {
            this.Value = null;
        }

        public AssignSupportLineGoo(List<Curve> curves, LANRITORSupport support, string analysis, Guid instanceGuid, long lastModified)
        {
            this.Value = support;
            this.m_curves = curves;
            this.m_analysis = analysis;
            this.m_componentId = instanceGuid;
            this.m_lastModified = lastModified;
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
        /// Returns a read-only wrapper over the same list, not a copy, so later changes to the list
        /// show through it.
        /// </summary>
        public IReadOnlyList<Curve> curves
        {
            get
            {
                return this.m_curves.AsReadOnly();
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
                return "AssignSupportLine";
            }
        }

        public override string TypeDescription
        {
            get
            {
                return "Assign a line support.";
            }
        }
        /// <summary>
        /// Returns BoundingBox.Empty whatever the curves are; it does not measure the geometry.
        /// </summary>
        public BoundingBox ClippingBox
        {
            get { return BoundingBox.Empty; }
        }

        public override IGH_Goo Duplicate()
        {
            return new AssignSupportLineGoo(this.m_curves, this.Value.getDeepCopy<LANRITORSupport>(), this.m_analysis, this.componentId, this.lastModified);
        }

        public override string ToString()
        {
            return this.Value.ToString();
        }

        public override bool CastTo<Q>(ref Q target)
        {
            // When Q can hold this goo type the goo itself is written to target; when Q can hold
            // the support type the wrapped support is written, cast through object.
            if (typeof(Q).IsAssignableFrom(typeof(AssignSupportLineGoo)))
            {
                // The goo test runs first, so a Q of object or IGH_Goo receives the goo and not
                // the support. The goo is returned even when Value is null.
                target = (Q)(object)this;
                return true;
            }
            // This is reached only for a Q that cannot hold this goo but can hold the support,
            // such as LANRITORSupport itself.
            if (typeof(Q).IsAssignableFrom(typeof(LANRITORSupport)))
            {
                if (this.Value == null)
                {
                    target = default(Q);
                }
                else
                {
                    target = (Q)(object)this.Value;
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

        /// <summary>
        /// Both Value and m_curves must be set, since the loops read Value.supportStates and
        /// iterate over the curve list.
        /// </summary>
        public void DrawViewportWires(GH_PreviewWireArgs args)
        {
            Vector3d[] dirVecs = new Vector3d[] { new Vector3d(1, 0, 0), new Vector3d(0, 1, 0), new Vector3d(0, 0, 1) };

            foreach (Curve crv in this.m_curves)
            {
                // The segment count is the curve length rounded down and then clamped to the range
                // 4..20. For example, a length of 2.5 gives 4, a length of 7.9 gives 7 and a
                // length of 35 gives 20.
                int divisions = Math.Min(20, Math.Max(4, (int)(crv.GetLength() / 1.0)));
                // With includeEnds set to true, both ends of the curve are among the points
                // returned.
                Point3d[] pts; crv.DivideByCount(divisions, true, out pts);

                // First loop through the Support X,Y,Z types
                for (int i = 0; i < 3; i++)
                {
                    if (this.Value.supportStates[i] != SupportState.Free)
                    {
                        foreach (Point3d pt in pts)
                        {
                        }
                    }
                }

                // Now the rotational types
                for (int i = 3; i < 6; i++)
                {
                    if (this.Value.supportStates[i] != SupportState.Free)
                    {
                        foreach (Point3d pt in pts)
                        {
                        }
                    }
                }
            }
        }

        public void DrawViewportMeshes(GH_PreviewMeshArgs args)
        {
        }
    }
}
