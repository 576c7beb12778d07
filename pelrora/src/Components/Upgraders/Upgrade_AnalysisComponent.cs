/*
 * Holds a shared label-copy helper and an upgrader for Grasshopper's component-upgrade mechanism.
 * Upgrade swaps a component whose id is UpgradeFrom for one with UpgradeTo, then emits a fresh
 * UpgradeTo instance to act as a template. It registers that instance's third input on the swapped
 * component, then copies the template's labels across through UpgradeUtils.copyStrings. The other
 * upgraders in this namespace call copyStrings too.
 */
using System;

using Grasshopper;
using Grasshopper.Kernel;

namespace pelrora.Components.Upgraders
{
    internal static class UpgradeUtils
    {
        internal static void copyStrings(IGH_Component source, IGH_Component target)
        {
            // Params are paired by index and copying stops at the shorter list, so extra params on
            // either side keep their own strings.
            for (int i = 0; i < source.Params.Input.Count && i < target.Params.Input.Count; i++)
            {
                copyParamStrings(source.Params.Input[i], target.Params.Input[i]);
            }

            for (int i = 0; i < source.Params.Output.Count && i < target.Params.Output.Count; i++)
            {
                copyParamStrings(source.Params.Output[i], target.Params.Output[i]);
            }

            // Component-level labels are copied after the params.
            target.Name = source.Name;
            target.Description = source.Description;
            target.NickName = source.NickName;
        }

        private static void copyParamStrings(IGH_Param source, IGH_Param target)
        {
            target.Name = source.Name;
            target.Description = source.Description;
            target.NickName = source.NickName;

            // Optional is copied with the text, so each paired input takes the emitted component's
            // optional setting.
            target.Optional = source.Optional;
        }
    }

    public class Upgrade_AnalysisComponent : IGH_UpgradeObject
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
            // Input parameter was changed          
            get { return new Guid("22832f04-c384-49fe-a262-d2ccacdf9661"); }
        }

        public Guid UpgradeTo
        {
            get { return new Guid("2600f01d-b196-4967-83f1-414c7f7cf82f"); }
        }

        public IGH_DocumentObject Upgrade(IGH_DocumentObject target, GH_Document document)
        {
            IGH_Component targetAsComponent = target as IGH_Component;
            // Returns null when the object is not a component or, further down, when the new type
            // cannot be emitted.
            if (targetAsComponent == null) { return null; }

            // Swap with new version.
            IGH_Component swapped = GH_UpgradeUtil.SwapComponents(targetAsComponent, UpgradeTo);
            // A fresh instance of the new type serves as the template for the parameter and labels
            // to add.
            IGH_DocumentObject source = Instances.ComponentServer.EmitObject(UpgradeTo);
            if (source == null) { return null; }

            IGH_Component newComponent = source as IGH_Component;
            if (newComponent != null)
            {
                // Fix input parameter.
                IGH_Param capstripsParameter = newComponent.Params.Input[2];
                swapped.Params.RegisterInputParam(capstripsParameter);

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
