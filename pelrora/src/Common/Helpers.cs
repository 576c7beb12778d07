/*
 * Computes a section's net area from its preview curves, finds the folder the plug-in assembly was
 * loaded from, and splits an interval into evenly spaced values.
 */
using Grasshopper;
using System;

namespace pelrora.Common
{
    internal static class Helpers
    {
        internal static double getSectionArea(BIMExport.LANRITORModelObjects.LANRITORSection section)
        {
            // -1 marks a section with no geometry or no curves, so callers can tell it apart from
            // a real area.
            if (section.sectionGeometry == null) { return -1; }
            Rhino.Geometry.Curve[] curves = SectionPreviewServer.getSectionCurveFor(section);
            if (curves.Length == 0) { return -1; }
            // The first curve gives the gross area and each further curve is subtracted from it,
            // e.g. 100 minus 12 and 8 gives 80.
            double area = Rhino.Geometry.AreaMassProperties.Compute(curves[0]).Area;
            for (int i = 1; i < curves.Length; i++)
            {
                area -= Rhino.Geometry.AreaMassProperties.Compute(curves[i]).Area;
            }
            return area;
        }

        internal static string tryGetPluginDirectory()
        {
            // Attempt to get the directory location via the PELRORA source assembly.
            string directory = System.Reflection.Assembly.GetAssembly(typeof(pelroraInfo)).Location;
            if (!string.IsNullOrEmpty(directory))
            {
                return System.IO.Path.GetDirectoryName(directory);
            }

            // Attempt to get the directory location via a proxy object within the PELRORA library.
            var proxy = Instances.ComponentServer.EmitObjectProxy(new Guid("1942ADFD-E0DE-4FBC-9D8F-C7B602102579"));
            directory = proxy.Location;
            if (!string.IsNullOrEmpty(directory))
            {
                return System.IO.Path.GetDirectoryName(directory);
            }

            // An empty string means neither lookup gave a location.
            return string.Empty;
        }

        public static double[] divideInterval(Rhino.Geometry.Interval interval, int segments)
        {
            double[] values = new double[segments + 1];
            for (int i = 0; i < (segments + 1); i++)
            {
                // Returns segments+1 values including both ends, e.g. [0, 10] with 4 segments
                // gives 0, 2.5, 5, 7.5, 10.
                values[i] = interval.Min + ((interval.Length * i) / segments);
            }
            return values;
        }
    }
}
