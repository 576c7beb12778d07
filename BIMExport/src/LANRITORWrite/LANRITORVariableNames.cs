/*
 * Builds the variable names that the generated script uses for features, members, attributes,
 * loads and helper objects, mostly as a fixed prefix followed by an id. Each name depends only on
 * the object's type and id, so separate calls for the same object return the same text. That is
 * how lines written at different times refer to one script variable. Methods that take no argument
 * return constants for single shared script objects.
 */
using System;
using LANRITORModelObjects = BIMExport.LANRITORModelObjects;

namespace BIMExport.LANRITORWrite
{
    static class LANRITORVariableNames
    {

        #region variable names

        public static string masterObjectSetName()
        {
            return "allGeneratedObjectSet";
        }

        public static string shellSliceLineArrayName()
        {
            return "shellSliceLines";
        }

        /// <summary>
        /// A member is named after its underlying feature, not after the member itself. For
        /// example, a line member whose lineFeature has id 7 becomes line7, so its assignments
        /// target that feature variable. Any other member type throws.
        /// </summary>
        public static string memberName(LANRITORModelObjects.LANRITORMember member)
        {
            if (member is LANRITORModelObjects.LANRITORPointMember) return pointName(((LANRITORModelObjects.LANRITORPointMember)member).pointFeature);
            else if (member is LANRITORModelObjects.LANRITORLineMember) return lineName(((LANRITORModelObjects.LANRITORLineMember)member).lineFeature);
            else if (member is LANRITORModelObjects.LANRITORSurfaceMember) return surfaceName(((LANRITORModelObjects.LANRITORSurfaceMember)member).surfaceFeature);
            else if (member is LANRITORModelObjects.LANRITORVolumeMember) return volumeName(((LANRITORModelObjects.LANRITORVolumeMember)member).volumeFeature);
            else throw new Exception("Unexpected member type.");
        }

        public static string groupName(int groupId)
        {
            return String.Format("group{0}", groupId);
        }
        
        /// <summary>
        /// Example: a point feature with id 12 gives point12.
        /// </summary>
        internal static string pointName(LANRITORModelObjects.LANRITORPointFeature pointFeature)
        {
            return String.Format("point{0}", pointFeature.id);
        }

        public static string lineName(LANRITORModelObjects.LANRITORLineFeature lineFeature)
        {
            return String.Format("line{0}", lineFeature.id);
        }

        public static string customAttributeName(int attrId)
        {
            return String.Format("customAttr{0}", attrId);
        }

        public static string tendonProfileLineName()
        {
            return String.Format("tendonLine");
        }
        
        public static string surfaceHoleLineName(int surfaceMemberId, int surfaceHoleId, int holeLineId)
        {
            return String.Format("surf{0}hole{1}ln{2}", surfaceMemberId, surfaceHoleId, holeLineId);
        }

        public static string surfaceSetName()
        {
            return String.Format("surfaceSet");
        }

        public static string surfaceName(LANRITORModelObjects.LANRITORSurfaceFeature surfaceFeature)
        {
            return String.Format("surface{0}", surfaceFeature.id);
        }

        /// <summary>
        /// Surface and volume prefixes differ, so a surface and a volume with the same id still get
        /// distinct names.
        /// </summary>
        public static string volumeName(LANRITORModelObjects.LANRITORVolumeFeature volumeFeature)
        {
            return String.Format("volume{0}", volumeFeature.id);
        }

        public static string supportAttributeName(LANRITORModelObjects.LANRITORSupport support)
        {
            return String.Format("attrSup{0}", support.id);
        }

        public static string loadAttributeName(LANRITORModelObjects.LANRITORLoad load)
        {
            // Some load types share a prefix. Distributed line and area loads both give
            // attrGlobalDistrLoad, and temperature and temperature profile loads both give
            // attrTempLoad, so the loads in each pair need different ids to get different names.
            // Any load type not listed throws.
            if (load is LANRITORModelObjects.LANRITORConcentratedPointLoad) return String.Format("attrConcPointLoad{0}", load.id);
            else if (load is LANRITORModelObjects.LANRITORGlobalDistributedLineLoad || load is LANRITORModelObjects.LANRITORGlobalDistributedAreaLoad) return String.Format("attrGlobalDistrLoad{0}", load.id);
            else if (load is LANRITORModelObjects.LANRITORTemperatureLoad || load is LANRITORModelObjects.LANRITORTemperatureProfileLoad) return String.Format("attrTempLoad{0}", load.id);
            else if (load is LANRITORModelObjects.LANRITORStressAndStrainThickBeamLoad) return String.Format("stressAndStrain{0}", load.id);
            else if (load is LANRITORModelObjects.LANRITORInternalBeamPointLoad) return String.Format("attrInternalBeamPointLoad{0}", load.id);
            else if (load is LANRITORModelObjects.LANRITORInternalBeamDistributedLoad) return String.Format("attrInternalBeamDistrLoad{0}", load.id);
            else throw new Exception("Unexpected load type.");
        }

        /// <summary>
        /// Arbitrary and parametric section utilities use different prefixes, so the same section
        /// id can serve both without a clash.
        /// </summary>
        public static string arbitrarySectionUtilityName(int sectionId)
        {
            return String.Format("utilAS{0}", sectionId);
        }

        public static string lineMeshAttributeName(int lineMeshId)
        {
            return String.Format("attrLMesh{0}", lineMeshId);
        }

        public static string surfaceMeshAttributeName(int surfaceMeshId)
        {
            return String.Format("attrSMesh{0}", surfaceMeshId);
        }

        public static string volumeMeshAttributeName(int volumeMeshId)
        {
            return String.Format("attrVMesh{0}", volumeMeshId);
        }

        /// <summary>
        /// The rigid-link mesh, geometric and material names carry no id, so every rigid link uses
        /// the same three script variables.
        /// </summary>
        public static string rigidLinkMeshAttributeName()
        {
            return String.Format("attrMeshRigidLink");
        }

        public static string rigidLinkGeometricAttributeName()
        {
            return String.Format("attrGeoRigidLink");
        }

        public static string rigidLinkMaterialAttributeName()
        {
            return String.Format("attrMatRigidLink");
        }

        public static string parametricSectionUtilityName(int sectionId)
        {
            return String.Format("utilParamSection{0}", sectionId);
        }

        public static string geometricAttributeName(LANRITORModelObjects.LANRITORGeometric geometricAttribute)
        {
            string typeString;
            // Only line and surface geometric attributes have a prefix; for example, a line
            // geometric with id 4 gives attrLGeo4. Any other type throws before a name is built.
            if (geometricAttribute is LANRITORModelObjects.LANRITORGeometricLine) typeString = "attrLGeo";
            else if (geometricAttribute is LANRITORModelObjects.LANRITORGeometricSurface) typeString = "attrSGeo";
            else throw new Exception("Unexpected geometric attribute type.");
            return String.Format("{0}{1}", typeString, geometricAttribute.id);
        }

        public static string materialAttributeName(int materialId)
        {
            return String.Format("attrMat{0}", materialId);
        }

        public static string freeLoadHostPoint()
        {
            return String.Format("freeLoadHostPoint");
        }

        /// <summary>
        /// The load id is appended to a fixed prefix that is separate from the names produced by
        /// loadAttributeName.
        /// </summary>
        public static string discretePointLoadAttributeName(int loadId)
        {
            return String.Format("freePointLoad{0}", loadId);
        }

        internal static string tendonProfileName(LANRITORModelObjects.LANRITORTendonProfile profile)
        {
            // The id is shifted by one, so a profile with id 0 is written as tendonPrf1.
            return String.Format("tendonPrf{0}", profile.id + 1);
        }

        internal static string activateDeactivateName(LANRITORModelObjects.LANRITORAttribute attr)
        {
            // Activate and deactivate attributes get separate prefixes, so one of each may share
            // an id. Any other attribute type throws.
            if (attr is LANRITORModelObjects.LANRITORActivate) return String.Format("activateAttr{0}", attr.id);
            else if (attr is LANRITORModelObjects.LANRITORDeactivate) return String.Format("deactivateAttr{0}", attr.id);
            else throw new Exception("Unexpected activate/deactivate attribute.");
        }

        #endregion
    }
}
