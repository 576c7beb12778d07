/*
 * Upgrades a saved component identified by one GUID to the component identified by another when a
 * Grasshopper document is opened. Upgrade swaps the old instance for the new type, then creates a
 * separate fresh instance of the new type to serve as a source. It copies strings from that
 * instance and appends its fifth and sixth input parameters to the swapped component before
 * returning it.
 */
using Grasshopper;
using Grasshopper.Kernel;
using Rhino.Geometry;
using System;


namespace pelrora.Components.Upgraders
{
    public class Upgrade_LineMemberComponent : IGH_UpgradeObject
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
                return new Guid("9762b76c-7d8e-489b-9442-f4598a362b6d");
            }
        }

        public Guid UpgradeTo
        {
            get
            {
                return new Guid("85d4fb0c-72a7-4e91-a923-9a2709680cc7");
            }
        }

        public IGH_DocumentObject Upgrade(IGH_DocumentObject target, GH_Document document)
        {
            var component = target as IGH_Component;
            
            // Only components can be swapped; any other document object yields null.
            if (component == null) return null;

            var upgradedComponent = GH_UpgradeUtil.SwapComponents(component, UpgradeTo);
            IGH_DocumentObject emitted = Instances.ComponentServer.EmitObject(UpgradeTo);
            
            if (emitted == null) return null;
            
            var e = emitted as IGH_Component;
            if (e != null)
            {
                //copy user inputs
                UpgradeUtils.copyStrings(e, upgradedComponent);
                
                // Indices 4 and 5 assume the new component registers at least six inputs; with
                // fewer, the list indexer throws an out-of-range exception.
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
