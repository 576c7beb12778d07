/*
 * Pairs the point-load parameters at the start and at the end of one linearly varying segment of a
 * distributed load, and exposes them read-only. The two references are stored as given. Neither is
 * checked for null, and nothing checks that the start distance lies before the end distance.
 */
namespace BIMExport.LANRITORModelObjects
{
    /// <summary>
    /// A structural load which adheres to linear relationship and varies along a line member
    /// </summary>
    public class LANRITORInternalBeamDistributedLoadParameters
    {
        private LANRITORInternalBeamPointLoadParameters m_startParametricLoad;
        private LANRITORInternalBeamPointLoadParameters m_endParametricLoad;

        public LANRITORInternalBeamDistributedLoadParameters(LANRITORInternalBeamPointLoadParameters startParametricLoad, LANRITORInternalBeamPointLoadParameters endParametricLoad)
        {
            m_startParametricLoad = startParametricLoad;
            m_endParametricLoad = endParametricLoad;
        }

        public LANRITORInternalBeamPointLoadParameters startParametricLoad
        {
            get
            {
                return m_startParametricLoad;
            }
        }

        public LANRITORInternalBeamPointLoadParameters endParametricLoad
        {
            get
            {
                return m_endParametricLoad;
            }
        }
    }
}
