/*
 * Holds one running modeller COM object with what was read from it (title, filename, version
 * numbers, whether that read succeeded), and can produce a copy through deepCopy.
 */
using BIMExport.LANRITORModelObjects;

namespace BIMExport.ModellerLink
{
    public class ModellerInstance : Copyable
    {
        private object m_modeller;
        /// <summary>
        /// Set by the Running Object Table scan: true for entries ending in .IFModeller, false for
        /// the versioned class-id entries.
        /// </summary>
        private bool m_canConnectUnique;

        public ModellerInstance(object modellerInstance, bool canConnectUnique)
        {
            m_modeller = modellerInstance;
            m_canConnectUnique = canConnectUnique;
        }
        public string modelTitle { get; set; }
        public string modelFilename { get; set; }
        public int versionMajor { get; set; }
        public int versionMinor { get; set; }
        public object modeller
        {
            get { return m_modeller; }
        }

        public bool hasInitialized { get; set; }
        public bool canConnectUnique
        {
            get { return m_canConnectUnique; }
        }

        /// <summary>
        /// The copy receives the same modeller reference, so both copies drive the same running
        /// application, and only the flag, strings and numbers are duplicated.
        /// </summary>
        public object deepCopy()
        {
            return new ModellerInstance(m_modeller, m_canConnectUnique)
            {
                modelTitle      = this.modelTitle,
                modelFilename   = this.modelFilename,
                versionMajor    = this.versionMajor,
                versionMinor    = this.versionMinor,
                hasInitialized  = this.hasInitialized
            };
        }
    }
}
