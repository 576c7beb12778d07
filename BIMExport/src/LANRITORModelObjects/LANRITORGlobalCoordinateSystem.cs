using System;
using System.Linq;
using BIMExport.Geometry;

namespace BIMExport.LANRITORModelObjects
{
    /// <summary>
    /// Global coordinate system shared by all components.
    /// </summary>
    public static class LANRITORGlobalCoordinateSystem
    {
        private static Vector3d m_globalTranslationVector;

        /// <summary>
        /// Global model transaltion vector.
        /// </summary>
        public static Vector3d GlobalTranslationVector
        {
            get
            {
                return m_globalTranslationVector;
            }
        }

        /// <summary>
        /// Computes a default global translation vector based on the provided data.
        /// </summary>
        /// <param name="lanritorModelData">Model to compute default global transaltion vector from.</param>
        public static void setDefaultGlobalTranslationVector(LANRITORModelData lanritorModelData)
        {
            // Start values of positive infinity make the first curve seen set each minimum; with
            // no curves the vector becomes all negative infinity.
            double vx = Double.PositiveInfinity;
            double vy = Double.PositiveInfinity;
            double vz = Double.PositiveInfinity;

            var curves =
                lanritorModelData.lineMembers.Select(lm => lm.curve)
                .Concat(lanritorModelData.surfaceMembers.SelectMany(sm => sm.surface.outerLoop.getCurves()));
            // Only curve start points are checked, so an end point lower than every start point is
            // not counted.
            foreach (var curve in curves) // Identify most extreme point coordinates
            {
                if (curve.startPoint.X < vx)
                    vx = curve.startPoint.X;
                if (curve.startPoint.Y < vy)
                    vy = curve.startPoint.Y;
                if (curve.startPoint.Z < vz)
                    vz = curve.startPoint.Z;
            }
            // Negating the minimum corner moves it to the origin, e.g. a minimum (-5, 2, 10) gives
            // the vector (5, -2, -10).
            m_globalTranslationVector = new Vector3d(-vx, -vy, -vz);
        }

        /// <summary>
        /// Sets the global translation vector to be used. Use this method if you don't want to use the default result of the setDefaultGlobalTranslationVector method.
        /// </summary>
        /// <param name="translationVector">Translation vector from the original model coordinates to the translated LANRITOR coordinate space.</param>
        public static void setGlobalTranslationVector(Vector3d translationVector)
        {
            m_globalTranslationVector = translationVector;
        }

        public static void removeGlobalTranslationVector()
        {
            // After this the global vector is null, so anyone reading GlobalTranslationVector must
            // handle null.
            m_globalTranslationVector = null;
        }
    }
}
