/*
 * Converts lengths between the active Rhino document's model units and metres, and builds the unit
 * converter with fixed factors.
 */
using BIMExport.Common;
using BIMExport.LANRITORModelObjects;
using Rhino;
using System;

namespace pelrora.Converter
{
    class GHUnitsConverter : BIMExport.Common.PluginBase.UnitsConverter
    {
        public static double convertLengthToM(Double lengthInRhinoModelUnits)
        {
            // Example: with the document in millimetres, 2500 becomes 2.5; both methods read
            // RhinoDoc.ActiveDoc on each call.
            return RhinoMath.UnitScale(RhinoDoc.ActiveDoc.ModelUnitSystem, UnitSystem.Meters)* lengthInRhinoModelUnits;
        }

        public static double convertLengthMToModelUnits(double lengthM)
        {
            var modelUnits = Rhino.RhinoDoc.ActiveDoc.ModelUnitSystem;

            return RhinoMath.UnitScale(Rhino.UnitSystem.Meters, modelUnits) * lengthM;
        }

        /// <summary>
        /// The last argument, 180/π (about 57.2958), is the radians-to-degrees factor.
        /// </summary>
        public GHUnitsConverter(LANRITORUnitSet unitSet) : base(unitSet, 1.0, 1.0, 1.0, 180.0/Math.PI)
        {
        }
    }
}
