/*
 * Pairs a material with the name of an analysis; Equals is not overridden, so instances compare by
 * reference.
 */
namespace BIMExport.LANRITORModelObjects
{
    public class LANRITORMaterialAssignment
    {
        private LANRITORMaterial m_material;
        private string      m_analysis;

        public LANRITORMaterialAssignment(LANRITORMaterial material, string analysis)
        {
            m_material = material;
            m_analysis = analysis;
        }

        public LANRITORMaterial material
        {
            get { return m_material; }
        }

        public string analysis
        {
            get { return m_analysis; }
        }
    }
}
