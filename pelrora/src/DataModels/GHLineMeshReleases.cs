/*
 * Pairs the end conditions of a line mesh at its start and its end. deepCopy calls getDeepCopy on
 * both ends, so a copy owns its own end-condition objects. The public constructor keeps the
 * objects it is given.
 */
using Grasshopper.Kernel.Types;
using BIMExport.LANRITORGeometry;
using BIMExport.LANRITORModelObjects;
using pelrora.Common;

namespace pelrora.DataModels
{
    public class GHLineMeshReleases : Copyable
    {
        LANRITORLineMeshEndConditions m_startReleases;
        LANRITORLineMeshEndConditions m_endReleases;

        public GHLineMeshReleases(LANRITORLineMeshEndConditions startReleases, LANRITORLineMeshEndConditions endReleases)
        {
            m_startReleases = startReleases;
            m_endReleases = endReleases;
        }

        GHLineMeshReleases(GHLineMeshReleases other) : base()
        {
            m_startReleases = other.startReleases.getDeepCopy();
            m_endReleases = other.endReleases.getDeepCopy();
        }

        public LANRITORLineMeshEndConditions startReleases  =>  m_startReleases;
        public LANRITORLineMeshEndConditions endReleases  => m_endReleases;

        public object deepCopy()
        {
            return new GHLineMeshReleases(this);
        }

        public override string ToString()
        {
            // Produces two lines, "Start:" and "End:", separated by CRLF.
            return "Start:" + this.startReleases.ToString() + "\r\nEnd:" + this.endReleases.ToString();
        }
    }
}
