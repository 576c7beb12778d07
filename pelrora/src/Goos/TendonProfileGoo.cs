/*
 * Wraps a LANRITORTendonProfile as Grasshopper data. Duplicate copies it through getDeepCopy,
 * CastTo hands out the profile, and CastFrom accepts nothing. Neither Equals nor GetHashCode is
 * overridden, so comparisons use the inherited behaviour.
 */
using Grasshopper.Kernel.Types;
using pelrora.Common;

using Rhino.Geometry;
using BIMExport.LANRITORModelObjects;

namespace pelrora.Goos
{
    public class TendonProfileGoo : GH_Goo<LANRITORTendonProfile>
    {
        public TendonProfileGoo()
        {
            this.Value = null;
        }

        public TendonProfileGoo(LANRITORTendonProfile profile)
        {
            this.Value = profile;
        }

        public override bool IsValid
        {
            get { return this.Value != null; }
        }

        public override string TypeName
        {
            get
            {
                return "Tendon profile";
            }
        }

        public override string TypeDescription
        {
            get
            {
                return "Defines a tendon profile.";
            }
        }

        public override IGH_Goo Duplicate()
        {
            return new TendonProfileGoo(this.Value.getDeepCopy<LANRITORTendonProfile>());
        }

        public override string ToString()
        {
            // Value must be non-null, or this call throws a NullReferenceException.
            return this.Value.ToString();
        }

        public override bool CastTo<Q>(ref Q target)
        {
            // Q = object or Q = LANRITORTendonProfile receives the profile; a null Value still
            // returns true, with target set to default.
            if (typeof(Q).IsAssignableFrom(typeof(LANRITORTendonProfile)))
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
