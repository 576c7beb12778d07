/*
 * Defines the orders, shapes, spacing modes and types available for surface meshes. Each
 * SurfaceMeshType member carries a LANRITORSurfaceMeshData attribute holding its analysis
 * category, display name, allowed shapes, allowed element orders, element codes and a flag.
 */
namespace BIMExport.LANRITORModelObjects
{
    /// <summary>
    /// Linear is 0, so an unset field of this type defaults to Linear.
    /// </summary>
    public enum SurfaceMeshElementOrder
    {
        Linear = 0,
        Quadratic = 1,
    }

    /// <summary>
    /// Triangle is 0, so an unset field of this type defaults to Triangle.
    /// </summary>
    public enum SurfaceMeshShape
    {
        Triangle = 0,
        Quadrilateral = 1,
    }

    /// <summary>
    /// Internal, so it is visible only within this assembly. Automatic is 0, so it is the default.
    /// </summary>
    internal enum SurfaceMeshSpacing
    {
        Automatic = 0,
        Divisions = 1,
        ElementSize = 2,
    }

    /// <summary>
    /// Types that are available for surface meshes
    /// </summary>
    public enum SurfaceMeshType
    {
        /// <summary>
        /// None still names an analysis category and one placeholder code. Explicit values keep
        /// each member's integer fixed even if members are reordered.
        /// </summary>
        [LANRITORSurfaceMeshData(LANRITORAnalysisCategory.Structural3D, "None", new SurfaceMeshShape[] { SurfaceMeshShape.Triangle },
        new SurfaceMeshElementOrder[] { SurfaceMeshElementOrder.Linear }, new string[] { "NULL" }, false)]
        None = 0,

        /// <summary>
        /// In every member here, the code list has one entry per shape-and-order pair. Two shapes
        /// times two orders gives four codes.
        /// </summary>
        [LANRITORSurfaceMeshData(LANRITORAnalysisCategory.Structural3D, "Thick shell", new SurfaceMeshShape[] { SurfaceMeshShape.Quadrilateral, SurfaceMeshShape.Triangle },
        new SurfaceMeshElementOrder[] { SurfaceMeshElementOrder.Linear, SurfaceMeshElementOrder.Quadratic }, new string[] { "QTS4", "QTS8", "TTS3", "TTS6" }, true)]
        ThickShell = 1,

        [LANRITORSurfaceMeshData(LANRITORAnalysisCategory.Structural3D, "Thin shell", new SurfaceMeshShape[] { SurfaceMeshShape.Quadrilateral, SurfaceMeshShape.Triangle },
        new SurfaceMeshElementOrder[] { SurfaceMeshElementOrder.Linear, SurfaceMeshElementOrder.Quadratic }, new string[] { "QSI4", "QSL8", "TS3", "TSL6" }, false)]
        ThinShell = 2,

        [LANRITORSurfaceMeshData(LANRITORAnalysisCategory.Structural3D, "Flat thin shell", new SurfaceMeshShape[] { SurfaceMeshShape.Triangle },
        new SurfaceMeshElementOrder[] { SurfaceMeshElementOrder.Quadratic }, new string[] { "TSR6" }, false)]
        FlatThinShell = 3,

        /// <summary>
        /// One order with two shapes gives two codes.
        /// </summary>
        [LANRITORSurfaceMeshData(LANRITORAnalysisCategory.Structural3D, "Space membrane", new SurfaceMeshShape[] { SurfaceMeshShape.Quadrilateral, SurfaceMeshShape.Triangle },
        new SurfaceMeshElementOrder[] { SurfaceMeshElementOrder.Linear }, new string[] { "SMI4", "TSM3" }, false)]
        SpaceMembrane = 4,

        /// <summary>
        /// The category values are powers of two and could be combined with |, but each surface
        /// type here names exactly one category.
        /// </summary>
        [LANRITORSurfaceMeshData(LANRITORAnalysisCategory.Structural2DGrillagePlate, "Thick plate", new SurfaceMeshShape[] { SurfaceMeshShape.Quadrilateral, SurfaceMeshShape.Triangle },
        new SurfaceMeshElementOrder[] { SurfaceMeshElementOrder.Linear, SurfaceMeshElementOrder.Quadratic }, new string[] { "QTF4", "QTF8", "TTF3", "TTF6" }, true)]
        ThickPlate2DGrillage = 5,

        [LANRITORSurfaceMeshData(LANRITORAnalysisCategory.Structural2DGrillagePlate, "Thin plate", new SurfaceMeshShape[] { SurfaceMeshShape.Quadrilateral, SurfaceMeshShape.Triangle },
        new SurfaceMeshElementOrder[] { SurfaceMeshElementOrder.Linear }, new string[] { "QF4", "TF3" }, false)]
        ThinPlate2DGrillage = 6,

        [LANRITORSurfaceMeshData(LANRITORAnalysisCategory.Structural2DInplane, "Plane strain", new SurfaceMeshShape[] { SurfaceMeshShape.Quadrilateral, SurfaceMeshShape.Triangle },
        new SurfaceMeshElementOrder[] { SurfaceMeshElementOrder.Linear, SurfaceMeshElementOrder.Quadratic }, new string[] { "QPN4M", "QPN8", "TPN3", "TPN6" }, true)]
        PlaneStrain2DInplane = 7,

        [LANRITORSurfaceMeshData(LANRITORAnalysisCategory.Structural2DInplane, "Plane stress", new SurfaceMeshShape[] { SurfaceMeshShape.Quadrilateral, SurfaceMeshShape.Triangle },
        new SurfaceMeshElementOrder[] { SurfaceMeshElementOrder.Linear, SurfaceMeshElementOrder.Quadratic }, new string[] { "QPM4M", "QPM8", "TPM3", "TPM6" }, false)]
        PlaneStress2DInplane = 8,

        /// <summary>
        /// The final flag is true only for ThickShell, ThickPlate2DGrillage, PlaneStrain2DInplane
        /// and AxisymmetricSolid2DAxisymmetric.
        /// </summary>
        [LANRITORSurfaceMeshData(LANRITORAnalysisCategory.Structural2DAxisymmetric, "Axisymmetric solid", new SurfaceMeshShape[] { SurfaceMeshShape.Quadrilateral, SurfaceMeshShape.Triangle },
        new SurfaceMeshElementOrder[] { SurfaceMeshElementOrder.Linear, SurfaceMeshElementOrder.Quadratic }, new string[] { "QAX4M", "QAX8", "TAX3", "TAX6" }, true)]
        AxisymmetricSolid2DAxisymmetric = 9,

        [LANRITORSurfaceMeshData(LANRITORAnalysisCategory.Structural2DAxisymmetric, "Fourier", new SurfaceMeshShape[] { SurfaceMeshShape.Quadrilateral, SurfaceMeshShape.Triangle },
        new SurfaceMeshElementOrder[] { SurfaceMeshElementOrder.Linear, SurfaceMeshElementOrder.Quadratic }, new string[] { "QAX4F", "QAX8F", "TAX3F", "TAX6F" }, false)]
        Fourier2DAxisymmetric = 10,
    }
}
