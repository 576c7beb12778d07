using Grasshopper.Kernel.Types;

using pelrora.Common;
using pelrora.DataModels;

namespace pelrora.Goos
{
    /// <summary>
    /// Wraps a load on its own, with no geometry attached.
    /// </summary>
    public class LoadGoo : GH_Goo<GHLoad>
    {
        /// <summary>
        /// Leaves Value null, so IsValid is false until a load is set.
        /// </summary>
        public LoadGoo()
        {
            this.Value = null;
        }

        /// <summary>
        /// Stores the load as passed; only Duplicate makes a deep copy.
        /// </summary>
        public LoadGoo(GHLoad load)
        {
            this.Value = load;
        }

        public override bool IsValid => this.Value != null;

        public override string TypeName => "Load";

        public override string TypeDescription => "Defines a load.";

        /// <summary>
        /// Needs a load to be set, since the copy is taken from Value.
        /// </summary>
        public override IGH_Goo Duplicate()
        {
            return new LoadGoo(this.Value.getDeepCopy());
        }

        public override string ToString()
        {
            // Requires Value to be set.
            return this.Value.ToString();
        }
    }

    /// <summary>
    /// Wraps a gravity load with its factor and loadcase.
    /// </summary>
    public class GravityGoo : GH_Goo<GHGravity>
    {
        /// <summary>
        /// Leaves Value null, so this goo reports itself invalid.
        /// </summary>
        public GravityGoo()
        {
            this.Value = null;
        }

        public GravityGoo(GHGravity gravity)
        {
            this.Value = gravity;
        }

        public override bool IsValid => this.Value != null;

        public override string TypeName => "Gravity";

        public override string TypeDescription => "Defines a gravity load.";

        /// <summary>
        /// Deep-copies the gravity load; Value must be set.
        /// </summary>
        public override IGH_Goo Duplicate()
        {
            return new GravityGoo(this.Value.getDeepCopy());
        }

        public override string ToString()
        {
            return this.Value.ToString();
        }
    }

    /// <summary>
    /// Wraps the end releases of a line mesh.
    /// </summary>
    public class LineMeshReleasesGoo : GH_Goo<GHLineMeshReleases>
    {
        public LineMeshReleasesGoo()
        {
            this.Value = null;
        }

        public LineMeshReleasesGoo(GHLineMeshReleases releases)
        {
            this.Value = releases;
        }

        public override bool IsValid => this.Value != null;

        public override string TypeName => "Line mesh releases";

        public override string TypeDescription => "Defines the end releases of a line mesh.";

        /// <summary>
        /// Deep-copies the releases; Value must be set.
        /// </summary>
        public override IGH_Goo Duplicate()
        {
            return new LineMeshReleasesGoo(this.Value.getDeepCopy());
        }

        public override string ToString()
        {
            return this.Value.ToString();
        }
    }
}
