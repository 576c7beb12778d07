/*
 * Wraps a LANRITORSurfaceMesh as Grasshopper data. Duplicate copies the mesh through getDeepCopy,
 * CastTo gives the mesh to any Q that can hold it, and CastFrom accepts nothing. Equals is not
 * overridden, so comparisons use the inherited behaviour.
 */
using BIMExport.LANRITORModelObjects;
using Grasshopper.Kernel.Types;
using pelrora.Common;

namespace pelrora.Goos
{
    public class SurfaceMeshGoo : GH_Goo<LANRITORSurfaceMesh>
    {
        public SurfaceMeshGoo()
        {
            this.Value = null;
        }

        public SurfaceMeshGoo(LANRITORSurfaceMesh surfaceMesh)
        {
            this.Value = surfaceMesh;
        }

        public override bool IsValid
        {
            get { return this.Value != null; }
        }

        public override string TypeName
        {
            get
            {
                return "Surface mesh";
            }
        }

        public override string TypeDescription
        {
            get
            {
                return "Defines a surface mesh.";
            }
        }

        public override IGH_Goo Duplicate()
        {
            return new SurfaceMeshGoo(this.Value.getDeepCopy<LANRITORSurfaceMesh>());
        }

        public override string ToString()
        {
            // Value must be non-null, or this call throws a NullReferenceException.
            return this.Value.ToString();
        }

        public override bool CastTo<Q>(ref Q target)
        {
            // Q = object or Q = LANRITORSurfaceMesh receives the mesh; a null Value still returns
            // true, with target set to default.
            if (typeof(Q).IsAssignableFrom(typeof(LANRITORSurfaceMesh)))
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

        public override bool CastFrom(object source)
        {
            return false;
        }

    }
}
