/*
 * Upgrades the component with the UpgradeFrom id to the one with UpgradeTo. It adds the fifth and
 * sixth inputs and the second output of a freshly emitted target instance, then copies that
 * instance's labels across. Upgrade_LineMemberComponent_2003 reaches the same target id.
 */
using System;

using Grasshopper;
using Grasshopper.Kernel;

namespace pelrora.Components.Upgraders
{
    public class Upgrade_LineMemberComponent_1002 : IGH_UpgradeObject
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
            get { return new Guid("9762b76c-7d8e-489b-9442-f4598a362b6d"); }
        }

        public Guid UpgradeTo
        {
            get { return new Guid("e5409822-abb5-46ae-8920-8c5519632529"); }
        }

        public IGH_DocumentObject Upgrade(IGH_DocumentObject target, GH_Document document)
        {
            IGH_Component targetAsComponent = target as IGH_Component;
            if (targetAsComponent == null) { return null; }

            // Swap with new version.
            IGH_Component swapped = GH_UpgradeUtil.SwapComponents(targetAsComponent, UpgradeTo);
            IGH_DocumentObject source = Instances.ComponentServer.EmitObject(UpgradeTo);
            // Without an emitted instance there are no params to take, so the upgrade yields null.
            if (source == null) { return null; }

            IGH_Component newComponent = source as IGH_Component;
            if (newComponent != null)
            {
                // Register inputs.
                IGH_Param inputParam = newComponent.Params.Input[4];
                swapped.Params.RegisterInputParam(inputParam);

                inputParam = newComponent.Params.Input[5];
                swapped.Params.RegisterInputParam(inputParam);


                // Register outputs.
                IGH_Param outputParam = newComponent.Params.Output[1];
                swapped.Params.RegisterOutputParam(outputParam);

                // Copy over params
                UpgradeUtils.copyStrings(newComponent, swapped);
            }
            else
            {
                return null;
            }

            return swapped;
        }
    }
}
