using System.Collections.Generic;
using BIMExport.Geometry;

namespace BIMExport.LANRITORGeometry
{
    /// <summary>
    /// A curve is a type of geometry object that represents a system of geometric entities linear in one dimension.
    /// </summary>
    public interface ILPICurve
    {
        /// <summary>
        /// Gets the length of the curve.
        /// </summary>
        double length { get; }

        /// <summary>
        /// Gets a flag indicating whether the curve is planar.
        /// </summary>
        bool isPlanar { get; }

        /// <summary>
        /// Gets the normal to the plane of the curve.
        /// </summary>
        Vector3d planeNormal { get; }

        /// <summary>
        /// Gets the control points of the curve.
        /// </summary>
        IEnumerable<LANRITORPoint> controlPoints { get; }

        /// <summary>
        /// Returns a copy of the curve with reversed start and end.
        /// </summary>
        /// <returns></returns>
        LANRITORCurve getReversed();

        /// <summary>
        /// Returns true if the curve contains a point.
        /// </summary>
        /// <param name="point">The point.</param>
        bool contains(LANRITORPoint point);

        /// <summary>
        /// Computes a curve parameter at a point.
        /// </summary>
        /// <param name="point"> The point of the curve.</param>
        /// <returns>A double representing the parametric position of the point.</returns>
        double getPointParametricPosition(LANRITORPoint point);

        /// <summary>
        /// Give a point between [0,1]. Returns the location of the point on the curve.
        /// </summary>
        LANRITORPoint getPointAt(double t);
    }
}
