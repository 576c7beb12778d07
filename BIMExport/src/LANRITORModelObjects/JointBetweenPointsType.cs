using BIMExport.Geometry;
using BIMExport.Logging;

namespace BIMExport.LANRITORModelObjects
{
    /// <summary>
    /// Types that are available.
    /// </summary>
    public enum JointBetweenPointsType
    {
        /// <summary>
        /// Beams 3D joint type
        /// </summary>
        [LANRITORJointBetweenPointsData(LANRITORAnalysisCategory.Structural3D, "Joint for beams", "JSH4", true)]
        JointForBeams3D,

        /// <summary>
        /// Beams 2D InPlane joint type
        /// </summary>
        [LANRITORJointBetweenPointsData(LANRITORAnalysisCategory.Structural2DInplane, "Joint for beams", "JPH3", true)]
        JointForBeams2DInplane,

        /// <summary>
        /// Beams 2D Grillage joint type
        /// </summary>
        [LANRITORJointBetweenPointsData(LANRITORAnalysisCategory.Structural2DGrillagePlate, "Joint for beams", "JF3", true)]
        JointForBeams2DGrillage,

        /// <summary>
        /// Beams 2D Axisymmetric joing type
        /// </summary>
        [LANRITORJointBetweenPointsData(LANRITORAnalysisCategory.Structural2DAxisymmetric, "Joint for beams", "JAX3", true)]
        JointForBeams2DAxisymmetric,
    }
}
