using System.ComponentModel;

namespace BIMExport.LANRITORModelObjects
{
    /// <summary>
    /// Analysis categories that mesh and joint types apply to
    /// </summary>
    public enum LANRITORAnalysisCategory
    {
        /// <summary>
        /// The values are bit flags (1, 2, 4, 8), so several categories can be combined with |, as
        /// the line mesh None entry does.
        /// </summary>
        [Description("3D")]
        Structural3D = 1,

        [Description("2D Grillage/Plate")]
        Structural2DGrillagePlate = 2,

        [Description("2D Inplane")]
        Structural2DInplane = 4,

        [Description("2D Axisymmetric")]
        Structural2DAxisymmetric = 8,
    }
}
