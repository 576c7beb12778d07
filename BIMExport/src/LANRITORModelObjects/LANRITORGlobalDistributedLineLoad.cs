/*
 * Defines a line load: its values go to the global-load base with six components, the string
 * "Length" and at most eight parameters.
 */
namespace BIMExport.LANRITORModelObjects
{
    /// <summary>
    /// Globally distributed line load.
    /// </summary>
    public class LANRITORGlobalDistributedLineLoad : LANRITORGlobalLoad
    {
        private const int GLOBAL_DISTRIBUTED_LINE_LOAD_COMPONENTS = 6;
        private const int GLOBAL_DISTRIBUTED_LINE_LOAD_MAX_LANRITOR_LOAD_PARAMETERS = 8;

        public LANRITORGlobalDistributedLineLoad(double[] loadValues, string name = "") : base(name, loadValues,
            GLOBAL_DISTRIBUTED_LINE_LOAD_COMPONENTS, "Length",
            GLOBAL_DISTRIBUTED_LINE_LOAD_MAX_LANRITOR_LOAD_PARAMETERS)
        {
            // Only line members accept this load; getAssignableMemberTypes hands out a copy of
            // this array.
            this.m_supportedMemberTypes = new[] { typeof(LANRITORLineMember) };
        }
    }
}
