/*
 * Defines an area load: its values go to the global-load base with three components, the string
 * "Area" and at most eight parameters, and only surface members accept it.
 */
namespace BIMExport.LANRITORModelObjects
{
    /// <summary>
    /// Globally distributed area load.
    /// </summary>
    public class LANRITORGlobalDistributedAreaLoad : LANRITORGlobalLoad
    {
        private const int GLOBAL_DISTRIBUTED_AREA_LOAD_MAX_LANRITOR_LOAD_PARAMETERS = 8;

        public LANRITORGlobalDistributedAreaLoad(double[] loadValues, string name = "") : base(name, loadValues,
            3, "Area",
            GLOBAL_DISTRIBUTED_AREA_LOAD_MAX_LANRITOR_LOAD_PARAMETERS)
        {
            this.m_supportedMemberTypes = new[] { typeof(LANRITORSurfaceMember) };
        }
    }
}
