/*
 * Wraps model data together with maps from its curves and surfaces back to the Rhino curves and
 * Brep faces they came from. Callers use it to find the Rhino geometry for a model object. Both
 * lookups return null when nothing matches.
 */
using BIMExport.LANRITORGeometry;
using BIMExport.LANRITORModelObjects;
using Grasshopper.Kernel.Types;
using pelrora.Goos;
using Rhino.Geometry;
using System;
using System.Collections.Generic;
using System.Linq;

namespace pelrora.DataModels
{
    public class LANRITORModelDataEx
    {
        LANRITORModelData m_lanritorModelData;
        Dictionary<LANRITORSurface, BrepFace> m_surfaceMap;
        Dictionary<LANRITORCurve, Curve> m_curveMap;

        public LANRITORModelDataEx(LANRITORModelData modelData, Dictionary<LANRITORCurve, Curve> curveMap,
            Dictionary<LANRITORSurface, BrepFace> surfaceMap)
        {
            m_lanritorModelData = modelData;
            m_surfaceMap = surfaceMap;
            m_curveMap = curveMap;
        }

        public LANRITORModelData lanritorModelData => m_lanritorModelData;
        /// <summary>
        /// The constructor does not set this, so it stays null until a caller assigns it.
        /// </summary>
        public List<int> selectedLineMemberIds { get; set; }

        public Rhino.Geometry.BrepFace getRhinoFaceFor(LANRITORSurface surface)
        {
            if (m_surfaceMap.ContainsKey(surface))
                return m_surfaceMap[surface];
            return null;
        }

        public Rhino.Geometry.Curve getRhinoCurveFor(LANRITORCurve curve)
        {
            if (m_curveMap.ContainsKey(curve))
                return m_curveMap[curve];

            // A curve may be stored in the opposite direction, so the reversed form is tried next.
            var reversedCurve = curve.getReversed();
            if (m_curveMap.ContainsKey(reversedCurve))
                return m_curveMap[reversedCurve];

            // Linear scans with Equals find keys that equal the curve but that the hashed lookup
            // missed, as happens when their hash codes differ.
            var keys = m_curveMap.Keys.ToList();
            var foundKey = keys.FirstOrDefault(k => k.Equals(curve));
            if (foundKey != null)
                return m_curveMap[foundKey];

            foundKey = keys.FirstOrDefault(k => k.Equals(reversedCurve));
            if (foundKey != null)
                return m_curveMap[foundKey];

            return null;
        }
    }
}
