using BIMExport.Geometry;
using BIMExport.Logging;

namespace BIMExport.LANRITORModelObjects
{
    /// <summary>
    /// The position of a member in this enum follows the index of the order arrays in the mesh
    /// attributes below.
    /// </summary>
    public enum LineMeshElementOrder
    {
        Linear = 0,
        Quadratic = 1,
    }

    /// <summary>
    /// Selects whether line meshes are sized by default, by a division count, or by element length.
    /// </summary>
    internal enum LineMeshSpacing
    {
        Default = 0,
        Divisions = 1,
        ElementLength = 2,
    }

    /// <summary>
    /// Each attribute pairs an allowed order array with an element-name array of the same length
    /// and position. For example, Bar uses Linear → "BRS2" and Quadratic → "BRS3". The analysis
    /// category may be a combined flag.
    /// </summary>
    public enum LineMeshType
    {
        /// <summary>
        /// None line mesh type
        /// </summary>
        [LANRITORLineMeshData(LANRITORAnalysisCategory.Structural2DInplane | LANRITORAnalysisCategory.Structural2DGrillagePlate
                   | LANRITORAnalysisCategory.Structural2DAxisymmetric | LANRITORAnalysisCategory.Structural3D,
                   "None", new LineMeshElementOrder[] { LineMeshElementOrder.Linear }, new string[] { "NULL" }, false, false, false)]
        None,

        /// <summary>
        /// Bar line mesh type - 3D
        /// </summary>
        [LANRITORLineMeshData(LANRITORAnalysisCategory.Structural3D, "Bar", new LineMeshElementOrder[] { LineMeshElementOrder.Linear, LineMeshElementOrder.Quadratic }
        , new string[] { "BRS2", "BRS3" }, false, false, false)]
        Bar,

        /// <summary>
        /// Thick beam line mesh type - 3D
        /// </summary>
        [LANRITORLineMeshData(LANRITORAnalysisCategory.Structural3D, "Thick beam", new LineMeshElementOrder[] { LineMeshElementOrder.Linear, LineMeshElementOrder.Quadratic }
        , new string[] { "BMI21", "BMI31" }, true, true, true)]
        ThickBeam,

        /// <summary>
        /// Thick cross section beam line mesh type - 3D
        /// </summary>
        [LANRITORLineMeshData(LANRITORAnalysisCategory.Structural3D, "Thick cross section beam", new LineMeshElementOrder[] { LineMeshElementOrder.Linear, LineMeshElementOrder.Quadratic }
        , new string[] { "BMX21", "BMX31" }, true, true, false)]
        ThickCrossSectionBeam,

        /// <summary>
        /// Thick beam with torsional warping line mesh type - 3D
        /// </summary>
        [LANRITORLineMeshData(LANRITORAnalysisCategory.Structural3D, "Thick beam with torsional warping", new LineMeshElementOrder[] { LineMeshElementOrder.Linear, LineMeshElementOrder.Quadratic }
        , new string[] { "BMI21W", "BMI31W" }, true, true, false)]
        ThickBeamTorsionalWarping,

        /// <summary>
        /// Thick cross section beam with torsional warping line mesh type - 3D
        /// </summary>
        [LANRITORLineMeshData(LANRITORAnalysisCategory.Structural3D, "Thick cross section beam with torsional warping", new LineMeshElementOrder[] { LineMeshElementOrder.Linear, LineMeshElementOrder.Quadratic }
         , new string[] {"BMX21W", "BMX31W" }, true, true, false)]
        ThickCrossSectionBeamTorsionalWarping,

        /// <summary>
        /// Not available in LANRITOR interface
        /// Thin beam line mesh type - 3D
        /// </summary>
        [LANRITORLineMeshData(LANRITORAnalysisCategory.Structural3D, "Thin beam", new LineMeshElementOrder[] { LineMeshElementOrder.Quadratic }
        , new string[] { "BS4" }, false, true, false)]
        ThinBeam,

        /// <summary>
        /// Engineering grillage line mesh type - 2D Grillage
        /// </summary>
        [LANRITORLineMeshData(LANRITORAnalysisCategory.Structural2DGrillagePlate, "Engineering grillage", new LineMeshElementOrder[] { LineMeshElementOrder.Linear }
               , new string[] { "GRIL" }, true, false, true)]
        EngineeringGrillage2DGril,

        /// <summary>
        /// Bar line mesh type - 2D InPlane/2D Axisymmetric
        /// </summary>
        [LANRITORLineMeshData(LANRITORAnalysisCategory.Structural2DInplane, "Bar", new LineMeshElementOrder[] { LineMeshElementOrder.Linear, LineMeshElementOrder.Quadratic }
        , new string[] { "BAR2", "BAR3" }, false, false, false)]
        Bar2DInplane,

        /// <summary>
        /// Plain strain beam line mesh type - 2D InPlane
        /// </summary>
        [LANRITORLineMeshData(LANRITORAnalysisCategory.Structural2DInplane, "Plane strain beam", new LineMeshElementOrder[] { LineMeshElementOrder.Linear, LineMeshElementOrder.Quadratic }
        , new string[] { "BMI2N", "BMI3N" }, true, false, false)]
        PlainStrainBeam2DInplane,

        /// <summary>
        /// Thick beam line mesh type - 2D Inplane
        /// </summary>
        [LANRITORLineMeshData(LANRITORAnalysisCategory.Structural2DInplane, "Thick beam", new LineMeshElementOrder[] { LineMeshElementOrder.Linear, LineMeshElementOrder.Quadratic }
        , new string[] { "BMI2", "BMI3" }, true, false, true)]
        ThickBeam2DInplane,

        /// <summary>
        /// Thick cross section beam line mesh type - 2D Inplane
        /// </summary>
        [LANRITORLineMeshData(LANRITORAnalysisCategory.Structural2DInplane, "Thick cross section beam", new LineMeshElementOrder[] { LineMeshElementOrder.Linear, LineMeshElementOrder.Quadratic }
        , new string[] { "BMI2X", "BMI3X" }, true, false, false)]
        ThickCrossSectionBeam2DInplane,

        /// <summary>
        /// Not available in LANRITOR interface
        /// Thin beam line mesh type - 2D Inplane
        /// </summary>
        [LANRITORLineMeshData(LANRITORAnalysisCategory.Structural2DInplane, "Thin beam", new LineMeshElementOrder[] { LineMeshElementOrder.Quadratic }
        , new string[] { "BMI3" }, false, false, false)]
        ThinBeam2DInplane,

        /// <summary>
        /// Axisymmetric membrane line mesh type - Axisymmetric 2D
        /// </summary>
        [LANRITORLineMeshData(LANRITORAnalysisCategory.Structural2DAxisymmetric, "Axisymmetric membrane", new LineMeshElementOrder[] { LineMeshElementOrder.Linear, LineMeshElementOrder.Quadratic }
        , new string[] { "BXM2", "BXM3" }, false, false, false)]
        AxisymmetricMembrane2DAxisymmetric,

        /// <summary>
        /// Axisymmetric shell line mesh type - Axisymmetric 2D
        /// </summary>
        [LANRITORLineMeshData(LANRITORAnalysisCategory.Structural2DAxisymmetric, "Axisymmetric shell",
        new LineMeshElementOrder[] { LineMeshElementOrder.Linear, LineMeshElementOrder.Quadratic }
        , new string[] { "BXSI2", "BXSI3" }, false, false, false)]
        AxisymmetricShell2DAxisymmetric
    }
}
