using BIMExport.Geometry;

namespace BIMExport.LANRITORModelObjects
{
    /// <summary>
    /// Index positions in the volume mesh attributes are formed from both shape and order.
    /// </summary>
    public enum VolumeMeshElementOrder
    {
        Linear = 0,
        Quadratic = 1,
    }

    public enum VolumeMeshShape
    {
        Hexahedral = 0,
        Pentahedral = 1,
        Tetrahedral = 2,
    }

    internal enum VolumeMeshSpacing
    {
        Automatic = 0,
        Divisions = 1,
    }

    /// <summary>
    /// Types that are available for volume meshes
    /// </summary>
    public enum VolumeMeshType
    {
        /// <summary>
        /// Stress volume mesh. Implemented for AbaqusExport only.
        /// </summary>
        [LANRITORVolumeMeshData("Stress", new VolumeMeshShape[] { VolumeMeshShape.Hexahedral, VolumeMeshShape.Pentahedral, VolumeMeshShape.Tetrahedral },
             new VolumeMeshElementOrder[] { VolumeMeshElementOrder.Linear, VolumeMeshElementOrder.Quadratic },
             new string[] { "HX8M", "HX20", "PN6", "PN15", "TH4", "TH10" }, new bool[] { false, false, true }, true)]
        Stress,

        /// <summary>
        /// Explicit dynamics volume mesh. Implemented for AbaqusExport only.
        /// </summary>
        [LANRITORVolumeMeshData("Explicit dynamics", new VolumeMeshShape[] { VolumeMeshShape.Hexahedral, VolumeMeshShape.Pentahedral, VolumeMeshShape.Tetrahedral },
        new VolumeMeshElementOrder[] { VolumeMeshElementOrder.Linear },
        new string[] { "HX8E", "PN6E", "TH4E" }, new bool[] { false, false, true }, false)]
        ExplicitDynamics,

        /// <summary>
        /// Structural composite volume mesh. Implemented for AbaqusExport only.
        /// </summary>
        [LANRITORVolumeMeshData("Structural composites", new VolumeMeshShape[] { VolumeMeshShape.Hexahedral, VolumeMeshShape.Pentahedral, VolumeMeshShape.Tetrahedral },
        new VolumeMeshElementOrder[] { VolumeMeshElementOrder.Linear, VolumeMeshElementOrder.Quadratic },
        new string[] { "HX8L", "HX16L", "PN6L", "PN12L", "TH4S", "TH10S" }, new bool[] { false, false, true }, false)]
        StructuralComposites,

        /// <summary>
        /// Two phase volume mesh. Implemented for AbaqusExport only.
        /// </summary>
        [LANRITORVolumeMeshData("Two phase", new VolumeMeshShape[] { VolumeMeshShape.Hexahedral, VolumeMeshShape.Pentahedral, VolumeMeshShape.Tetrahedral },
        new VolumeMeshElementOrder[] { VolumeMeshElementOrder.Quadratic },
        new string[] { "HX20P", "PN15P", "TH10P" }, new bool[] { false, false, true }, false)]
        TwoPhase
    }
}
