/*
 * Upgrades the component with the UpgradeFrom id to the same target as
 * Upgrade_LineMemberComponent_1002. Here only the second output of a freshly emitted target
 * instance is added, and then that instance's names, descriptions and optional flags are copied
 * onto the swapped component.
 */
using System;

using Grasshopper;
using Grasshopper.Kernel;

namespace pelrora.Components.Upgraders
{
    public class Upgrade_LineMemberComponent_2003 : IGH_UpgradeObject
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
            get { return new Guid("85d4fb0c-72a7-4e91-a923-9a2709680cc7"); }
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
            if (source == null) { return null; }

            IGH_Component newComponent = source as IGH_Component;
            if (newComponent != null)
            {
                // Updated line mesher outputs.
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
