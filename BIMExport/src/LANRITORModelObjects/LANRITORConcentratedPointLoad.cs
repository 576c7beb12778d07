/*
 * Defines a point load: its values go to the global-load base with six components, an empty
 * descriptor string and at most ten parameters, and only point members accept it.
 */
namespace BIMExport.LANRITORModelObjects
{
    /// <summary>
    /// Concentrated point load.
    /// </summary>
    public class LANRITORConcentratedPointLoad : LANRITORGlobalLoad
    {
        private const int CONCENTRATED_LOAD_COMPONENTS = 6;
        private const int CONCENTRATED_LOAD_MAX_LANRITOR_LOAD_PARAMETERS = 10;

        public LANRITORConcentratedPointLoad(double[] loadValues, string name = "") : base(name, loadValues, CONCENTRATED_LOAD_COMPONENTS, "", CONCENTRATED_LOAD_MAX_LANRITOR_LOAD_PARAMETERS)
        {
            this.m_supportedMemberTypes = new[] { typeof(LANRITORPointMember) };
        }
    }
}
