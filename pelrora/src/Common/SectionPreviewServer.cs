/*
 * Turns a section's planar outline into Rhino curves for previewing. getSectionCurveFor rejects
 * sections without geometry and decides on unit conversion, then convertSectionGeometry converts
 * and joins the outer loop and each inner loop.
 */
using System.Collections.Generic;
using System.Linq;

using Grasshopper;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using GH_IO.Serialization;

using Rhino;
using Rhino.Geometry;

using BIMExport.LANRITORModelObjects;


using System.Drawing.Drawing2D;

using LORVILOR_API = BIMExport.ModellerLink;

using pelrora.Properties;
using pelrora.Converter;
using pelrora.Goos;
using pelrora.Common;



namespace pelrora.Common
{
    static class SectionPreviewServer
    {
        internal static Curve[] getSectionCurveFor(LANRITORSection section)
        {
            if (section.sectionGeometry == null)
            {
                // Callers must handle null here, which is distinct from an empty array, whenever
                // the section carries no geometry.
                return null;
            }
            // Only library sections get their units converted; other section kinds pass their
            // coordinates through unchanged.
            return convertSectionGeometry(section.sectionGeometry, section is LANRITORLibrarySection);
        }

        private static Curve[] convertSectionGeometry(BIMExport.LANRITORGeometry.LANRITORPlanarSurface geometry, bool convertUnits)
        {
            List<Curve> returnValue = new List<Curve>();
            var p = GeometryConversions.lanritorCurvesToRhinoCurves(geometry.outerLoop.getCurves(), convertUnits);

            // Joining merges touching segments, but segments that fail to connect stay separate,
            // so one loop can yield several curves.
            returnValue.AddRange(Curve.JoinCurves(p));
            // The outer loop's curves come first in the result, followed by each hole in loop
            // order.
            if(geometry.innerLoops != null)
            {
                foreach(var loop in geometry.innerLoops)
                {
                    var loopSegments = GeometryConversions.lanritorCurvesToRhinoCurves(loop.getCurves(), convertUnits);
                    returnValue.AddRange(Curve.JoinCurves(loopSegments));
                }
            }

            return returnValue.ToArray();


        }
    }
}
