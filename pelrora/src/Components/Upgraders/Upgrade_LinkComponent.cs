/*
 * Upgrades LinkComponent_OBSOLETE1002, whose ComponentGuid matches UpgradeFrom, to the component
 * with the UpgradeTo id. It copies the emitted instance's labels and then adds that instance's
 * fourth input.
 */
using System;

using Grasshopper;
using Grasshopper.Kernel;

namespace pelrora.Components.Upgraders
{
    public class Upgrade_LinkComponent : IGH_UpgradeObject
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
            // Changed LVB link to standard analysis component.
            get { return new Guid("1942adfd-e0de-4fbc-9d8f-c7b602102579"); }
        }

        public Guid UpgradeTo
        {
            get { return new Guid("5e928097-fb11-4792-9bfd-3fef806a4680"); }
        }

        public IGH_DocumentObject Upgrade(IGH_DocumentObject target, GH_Document document)
        {
            IGH_Component targetAsComponent = target as IGH_Component;
            if (targetAsComponent == null) { return null; }

            // Swap with new version.
            IGH_Component swapped = GH_UpgradeUtil.SwapComponents(targetAsComponent, UpgradeTo);
            IGH_DocumentObject source = Instances.ComponentServer.EmitObject(UpgradeTo);
            // Without an emitted instance there is no input to add, so the upgrade yields null.
            if (source == null) { return null; }

            IGH_Component newComponent = source as IGH_Component;
            if (newComponent != null)
            {
                // Copy over params
                UpgradeUtils.copyStrings(newComponent, swapped);

                // Register new input.
                IGH_Param inputParameter = newComponent.Params.Input[3];
                swapped.Params.RegisterInputParam(inputParameter);
            }
            else
            {
                return null;
            }

            return swapped;
        }
    }
}
