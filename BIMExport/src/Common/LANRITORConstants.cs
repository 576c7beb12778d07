/*
 * Shared fixed counts for degrees of freedom, support and load parameters, default mesh divisions,
 * and the tolerances used when comparing floating-point values.
 */
namespace BIMExport.Common
{
    public class LANRITORConstants
    {
        public const int LANRITOR_LINE_MEMBER_END_CONDITION_DOFS = 6;

        public const int LANRITOR_SUPPORT_PARAMS = 10;

        public const int MAX_LOAD_COMPONENTS = 6;
        public const int MAX_AREA_LOAD_COMPONENTS = 3;
        public const int LINE_LOAD_MAX_DOFS_NON_UNIFORM = 12;
        public const int LOAD_STRESS_STRAIN_THICK_BEAM_PARAMETERS = 12;


        public const int LINE_MESH_DEFAULT_DIVISIONS = 4;
        public const int SURFACE_MESH_DEFAULT_DIVISIONS = 4;

        /// <summary>
        /// Vector2d and Vector3d pass these two tolerances together to MathHelpers.isEqual.
        /// </summary>
        public const double COMPARISON_TOLERANCE_ABSOLUTE = 1.0e-6;
        public const double COMPARISON_TOLERANCE_RELATIVE = 1.0e-8;
    }
}
