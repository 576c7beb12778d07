/*
 * Builds the names written for model attributes. Each method passes its attribute and a fixed kind
 * label to nameOf, except the three rigid-link methods, which return constants. No state is kept,
 * so each call is independent.
 */
using BIMExport.LANRITORModelObjects;

namespace BIMExport.LANRITORWrite
{
    /// <summary>
    /// The names that attributes get in the model. An attribute keeps its own name; one without a
    /// name is named by its kind and id, e.g. "Support 3".
    /// </summary>
    static class AttributeNames
    {
        /// <summary>
        /// Only a null name falls back to kind and id, so an empty string is kept as the name. A
        /// load with no name and id 7 gets "Load 7".
        /// </summary>
        private static string nameOf(LANRITORAttribute attribute, string kind)
        {
            return attribute.name ?? string.Format("{0} {1}", kind, attribute.id);
        }

        public static string geometricSurfaceAttributeName(LANRITORGeometricSurface attribute) { return nameOf(attribute, "Surface geometric"); }
        public static string geometricLineAttributeName(LANRITORGeometric attribute) { return nameOf(attribute, "Line geometric"); }
        public static string tendonProfileName(LANRITORTendonProfile attribute) { return nameOf(attribute, "Tendon profile"); }
        public static string lineMeshAttributeName(LANRITORLineMesh attribute) { return nameOf(attribute, "Line mesh"); }
        public static string surfaceMeshAttributeName(LANRITORSurfaceMesh attribute) { return nameOf(attribute, "Surface mesh"); }
        public static string volumeMeshAttributeName(LANRITORVolumeMesh attribute) { return nameOf(attribute, "Volume mesh"); }
        public static string activateDeactivateName(LANRITORAttribute attribute) { return nameOf(attribute, "Activate deactivate"); }
        public static string sectionUtilityName(LANRITORSection attribute) { return nameOf(attribute, "Section"); }
        public static string materialAttributeName(LANRITORMaterial attribute) { return nameOf(attribute, "Material"); }
        public static string supportAttributeName(LANRITORSupport attribute) { return nameOf(attribute, "Support"); }
        public static string loadAttributeName(LANRITORLoad attribute) { return nameOf(attribute, "Load"); }
        /// <summary>
        /// These take no attribute, so every rigid link of one kind shares the same name.
        /// </summary>
        public static string rigidLinkMeshAttributeName() { return "Rigid link mesh"; }
        public static string rigidLinkGeometricAttributeName() { return "Rigid link geometric"; }
        public static string rigidLinkMaterialAttributeName() { return "Rigid link material"; }
    }
}
