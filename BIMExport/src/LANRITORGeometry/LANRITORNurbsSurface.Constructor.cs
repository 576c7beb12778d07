using System.Collections.Generic;
using System.Linq;

namespace BIMExport.LANRITORGeometry
{
    public sealed partial class LANRITORNurbsSurface
    {
        /// <summary>
        /// The knot values are given as a flat list and stored as distinct values with their
        /// multiplicities. Null inner loops give an empty list.
        /// </summary>
        public LANRITORNurbsSurface(int degreeU, int degreeV, List<double> knotUValues, List<double> knotVValues, LANRITORNurbsControlPoint[,] controlPoints, LANRITORNurbsSurfaceLoop outerLoop, List<LANRITORNurbsSurfaceLoop> innerLoops) :
            base(outerLoop, innerLoops?.Cast<ILPICurveLoop>().ToList())
        {
            m_degreeU = degreeU;
            m_degreeV = degreeV;
            m_knotsU = LANRITORNurbsKnot.createFromKnotValues(knotUValues);
            m_knotsV = LANRITORNurbsKnot.createFromKnotValues(knotVValues);
            m_controlPoints = controlPoints;
            m_outerLoop = outerLoop;
            m_innerLoops = innerLoops ?? new List<LANRITORNurbsSurfaceLoop>();
        }
    }
}
