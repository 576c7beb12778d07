/*
 * Upgrades a saved surface-member component to a newer component type, identified by the two GUIDs
 * below. The old instance is swapped for the new type, and a fresh instance of that type is
 * emitted only as a source for copied strings and for its fifth and sixth inputs. Those inputs are
 * then appended to the swapped component.
 */
using Grasshopper;
using Grasshopper.Kernel;
using Rhino.Geometry;
using System;

namespace pelrora.Components.Upgraders
{
    public class Upgrade_SurfaceMemberComponent : IGH_UpgradeObject
    {
        public DateTime Version
        {
            get
            {
                return new DateTime(2025, 02, 27, 13, 49, 00);
            }
        }

        public Guid UpgradeFrom
        {
            get
            {
                return new Guid("ae77d4e8-9676-4ded-b014-7a95fd489775");
            }
        }

        public Guid UpgradeTo
        {
            get
            {
                return new Guid("43a2c62b-0102-4eb9-b618-466899b911e6");
            }
        }

        public IGH_DocumentObject Upgrade(IGH_DocumentObject target, GH_Document document)
        {
            var component = target as IGH_Component;
            
            // Targets that are not components cannot be swapped, so null is returned.
            if (component == null) return null;

            var upgradedComponent = GH_UpgradeUtil.SwapComponents(component, UpgradeTo);
            IGH_DocumentObject emitted = Instances.ComponentServer.EmitObject(UpgradeTo);
            
            if (emitted == null) return null;
            
            var e = emitted as IGH_Component;
            if (e != null)
            {
                //copy user inputs
                UpgradeUtils.copyStrings(e, upgradedComponent);

                // Both indices require the emitted component to expose at least six inputs,
                // otherwise indexing throws.
                var inputParam = e.Params.Input[4];
                upgradedComponent.Params.RegisterInputParam(inputParam);
                inputParam = e.Params.Input[5];
                upgradedComponent.Params.RegisterInputParam(inputParam);
            }
            else return null;

            return upgradedComponent;
        }
    }
}
