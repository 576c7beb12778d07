using System;
using System.Collections.Generic;
using BIMExport.Geometry;
using BIMExport.LANRITORModelObjects;

namespace BIMExport.LANRITORGeometry
{
    /// <summary>
    /// A curve loop is a collection of curves which form a loop.
    /// <para>
    /// The plane normal to the curve loop can be computed using a vertices.
    /// </para>
    /// <para>
    /// e.g. List&lt;Vector3d&gt; normals = new List&lt;Vector3d&gt;();
    /// </para>
    /// <para>
    /// for (int v = 0; v &lt; vertices.Count; v++)
    /// </para>
    /// <para>
    /// {
    /// </para>
    /// <para>
    /// normals.Add(Vector3d.normalize((vertices[(v + 1) % vertices.Count] - 
    /// vertices[v]).cross(vertices[(v - 1 + vertices.Count) % vertices.Count]
    ///  - vertices[v])));
    /// </para>
    /// <para>
    /// }
    /// </para>
    /// <para>
    /// normal = averageOfVectors(normals, warnIfUnreliable: true);
    /// </para>
    /// </summary>
    /// <seealso cref="LANRITORModelObjects.Copyable" />
    public interface ILPICurveLoop : Copyable
    {
        /// <summary>
        /// Gets the curves of the curve loop.
        /// </summary>
        /// <returns> A collection of curves that form the curve loop.</returns>
        IEnumerable<LANRITORCurve> getCurves();

        /// <summary>
        /// Gets the generating points for the curves.
        /// </summary>
        /// <returns>Collection of the location of points that generated the curves of the curve loop.</returns>
        IEnumerable<LANRITORPoint> getPoints();

        /// <summary>
        /// Returns true if the curve loop is is topologically closed.
        /// </summary>
        bool isClosed();

        /// <summary>
        /// Translate each of the curves of the curve loop by a give vector v.
        /// </summary>
        /// <param name="v"> The translation vector.</param>
        void translate(Vector3d v);
    }
}
