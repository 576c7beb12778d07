/*
 * Upgrades the component with the UpgradeFrom id to the one whose id is UpgradeFrom in
 * Upgrade_SurfaceMemberComponent_2003, so the two upgraders form a chain. Labels are copied first,
 * then the fifth and sixth inputs of a freshly emitted target instance are added.
 */
using System;

using Grasshopper;
using Grasshopper.Kernel;

namespace pelrora.Components.Upgraders
{
    public class Upgrade_SurfaceMemberComponent_1002 : IGH_UpgradeObject
    {
        public DateTime Version
        {
            get
            {
                return new DateTime(2025, 2, 27, 13, 49, 00);
            }
        }

        public Guid UpgradeFrom
        {
            get { return new Guid("ae77d4e8-9676-4ded-b014-7a95fd489775"); }
        }

        public Guid UpgradeTo
        {
            get { return new Guid("43a2c62b-0102-4eb9-b618-466899b911e6"); }
        }

        public IGH_DocumentObject Upgrade(IGH_DocumentObject target, GH_Document document)
        {
            IGH_Component targetAsComponent = target as IGH_Component;
            if (targetAsComponent == null) { return null; }

            // Swap with new version.
            IGH_Component swapped = GH_UpgradeUtil.SwapComponents(targetAsComponent, UpgradeTo);
            IGH_DocumentObject source = Instances.ComponentServer.EmitObject(UpgradeTo);
            if (source == null) { return null; }

            IGH_Component newComponent = source as IGH_Component;
            if (newComponent != null)
            {
                // Copy over params
                UpgradeUtils.copyStrings(newComponent, swapped);

                // Register input parameters.
                IGH_Param param = newComponent.Params.Input[4];
                swapped.Params.RegisterInputParam(param);

                param = newComponent.Params.Input[5];
                swapped.Params.RegisterInputParam(param);
            }
            else
            {
                return null;
            }

            return swapped;
        }
    }
}
