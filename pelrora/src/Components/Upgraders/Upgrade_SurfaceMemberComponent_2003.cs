/*
 * Upgrades the target of Upgrade_SurfaceMemberComponent_1002 to the component with the UpgradeTo
 * id. It registers the second output of a freshly emitted target instance, then copies that
 * instance's labels onto the swapped component.
 */
using System;

using Grasshopper;
using Grasshopper.Kernel;

namespace pelrora.Components.Upgraders
{
    public class Upgrade_SurfaceMemberComponent_2003 : IGH_UpgradeObject
    {
        public DateTime Version
        {
            get
            {
                return new DateTime(2025, 5, 6, 14, 30, 00);
            }
        }

        public Guid UpgradeFrom
        {
            get { return new Guid("43a2c62b-0102-4eb9-b618-466899b911e6"); }
        }

        public Guid UpgradeTo
        {
            get { return new Guid("3e477c54-46e2-4034-9ff3-0e998d6e9410"); }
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
                // Updated surface mesher outputs.
                IGH_Param outputParam = newComponent.Params.Output[1];
                swapped.Params.RegisterOutputParam(outputParam);

                // Copy over params
                UpgradeUtils.copyStrings(newComponent, swapped);
            }
            else
            {
                return null;
            }

            // Returns the swapped component, which now carries the emitted instance's labels.
            return swapped;
        }
    }
}
