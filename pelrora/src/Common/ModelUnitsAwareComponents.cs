/*
 * Keeps, for each Grasshopper document, the components that must be solved again when the Rhino
 * document's properties change, and expires all of them when that event fires. The event handler
 * is attached when the first component registers into an empty table, and detached when the last
 * one is removed. So it stays subscribed only while the table holds a component. A component must
 * be deregistered with the same document it was registered with.
 */
using System.Collections.Generic;
using System.Linq;
using Grasshopper.Kernel;
using Rhino;

namespace pelrora.Common
{
    /// <summary>
    /// The components of each document that depend on the Rhino model's units; they are solved
    /// again when the units change.
    /// </summary>
    internal static class ModelUnitsAwareComponents
    {
        private static readonly Dictionary<GH_Document, HashSet<IGH_Component>> s_components = new Dictionary<GH_Document, HashSet<IGH_Component>>();

        internal static void registerComponent(GH_Document document, IGH_Component component)
        {
            // Checked before the table grows, so only the first registration attaches the handler;
            // registering a component twice leaves one entry in its set.
            if (s_components.Count == 0) RhinoDoc.DocumentPropertiesChanged += documentPropertiesChanged;
            if (!s_components.ContainsKey(document)) s_components.Add(document, new HashSet<IGH_Component>());
            s_components[document].Add(component);
        }

        internal static void deregisterComponent(GH_Document document, IGH_Component component)
        {
            if (!s_components.ContainsKey(document)) return;
            s_components[document].Remove(component);
            // Empty sets are dropped, so that the next check sees an empty table once the last
            // component is gone.
            if (s_components[document].Count == 0) s_components.Remove(document);
            if (s_components.Count == 0) RhinoDoc.DocumentPropertiesChanged -= documentPropertiesChanged;
        }

        private static void documentPropertiesChanged(object sender, DocumentEventArgs e)
        {
            // ToList copies the components first, so the table is not being enumerated while
            // expiring runs code that could change it.
            foreach (var component in s_components.Values.SelectMany(c => c).ToList())
            {
                // true expires the component and has its document solved again.
                component.ExpireSolution(true);
            }
        }
    }
}
