/*
 * Extension and helper methods used across the plug-in. They cover deep copies that keep their
 * type, and making a Grasshopper component redraw, recompute or move to the top of the canvas draw
 * order. They also collect Rhino validity logs from a brep's edges and face surfaces, split curves
 * into segments, and provide string and hash helpers. The methods share no state.
 */
using System;
using System.Collections.Generic;

using Grasshopper;
using Grasshopper.Kernel;

using Rhino.Geometry;

using BIMExport.LANRITORModelObjects;

namespace pelrora.Common
{
    static class Extensions
    {
        internal static T getDeepCopy<T>(this T obj)
            where T : Copyable
        {
            // deepCopy returns a base-typed object and the cast restores T, so a deepCopy that
            // returns another type throws InvalidCastException here.
            return (T)obj.deepCopy();
        }

        internal static void forceRender(this IGH_Component component)
        {
            component.OnDisplayExpired(false);
        }

        internal static void forceSolution(this IGH_Component component)
        {
            // Marks the solution expired and then asks for a recompute with ExpireSolution(true),
            // whereas forceRender only asks for a redraw.
            component.OnSolutionExpired(true);
            component.ExpireSolution(true);
        }

        internal static void bringToFront(this IGH_Component component)
        {
            IList<IGH_DocumentObject> objects = Instances.ActiveCanvas.Document.Objects;
            // The last object in the document list is drawn on top, so nothing is done when this
            // component is already last.
            if (!objects[objects.Count - 1].InstanceGuid.Equals(component.InstanceGuid))
            {
                GH_Document owner = component.OnPingDocument();
                if (null != owner)
                {
                    // Clears the user's current selection so that BringSelectionToTop moves only
                    // this component.
                    owner.DeselectAll();
                    component.Attributes.Selected = true;
                    owner.BringSelectionToTop();
                }
            }
        }

        public static bool isValid(this Brep brep, out List<string> errorLog)
        {
            // Every edge and face is checked without stopping at the first failure, so errorLog
            // gathers all messages; an empty brep returns true with an empty log.
            bool valid = true;
            errorLog = new List<string>();
            // Check edges.
            foreach (var edge in brep.Edges)
            {
                if (!edge.IsValidWithLog(out string log))
                {
                    errorLog.Add(log);
                    valid = false;
                }
            }

            // Check faces.
            foreach (var face in brep.Faces)
            {
                // Faces are checked through their underlying surface, not the trimmed face.
                if (!face.UnderlyingSurface().IsValidWithLog(out string log))
                {
                    errorLog.Add(log);
                    valid = false;
                }
            }

            return valid;
        }

        public static Curve[] getSubCurves(this Curve curve)
        {
            PolyCurve polyCurve = curve as PolyCurve;
            // A PolyCurve is split into its segments; any other curve comes back as a one-element
            // array holding the same instance.
            if (polyCurve != null) { return polyCurve.Explode(); }

            Curve[] ret = new Curve[1];
            ret[0] = curve;
            return ret;
        }

        public static string toFlattenedString(this Guid id)
        {
            // The default 36-character GUID text loses its four hyphens, leaving 32 hex digits.
            return id.ToString().Replace("-", string.Empty);
        }

        public static int getHashCodeOfItems<T>(IEnumerable<T> source)
        {
            int hashCode = 17;
            foreach (var val in source)
            {
                // Each item adds its hash times 31 to a running sum, so order does not matter: {a,
                // b} and {b, a} give the same value. An empty source gives 17, and overflow wraps
                // in the default unchecked context.
                hashCode += val.GetHashCode() * 31;
            }
            return hashCode;
        }
    }
}
