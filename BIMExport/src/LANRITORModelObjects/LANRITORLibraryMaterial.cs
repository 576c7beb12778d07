using System.Collections.Generic;

namespace BIMExport.LANRITORModelObjects
{
    /// <summary>
    /// Library material for an analysis.
    /// </summary>
    public class LANRITORLibraryMaterial : LANRITORMaterial
    {
        private string m_material;
        private string m_region;
        private string m_standard;
        private string m_grade;
        private LANRITORIsotropicMaterial m_associatedMaterial;

        /// <summary>
        /// Creates a new instance of <see cref="LANRITORLibraryMaterial"/>.
        /// </summary>
        /// <param name="name">Name of the library material.</param>
        /// <param name="material">Material</param>
        /// <param name="region">Region</param>
        /// <param name="standard">Standard</param>
        /// <param name="grade">Grade</param>
        /// <param name="associatedMaterial">Associated isotropic material.</param>
        public LANRITORLibraryMaterial(string name, string material, string region, string standard, string grade, LANRITORIsotropicMaterial associatedMaterial)
            : base(name)
        {
            this.m_material = material;
            this.m_region = region;
            this.m_standard = standard;
            this.m_grade = grade;
            this.m_associatedMaterial = associatedMaterial;
        }

        /// <summary>
        /// Creates a new instance of <see cref="LANRITORLibraryMaterial"/> (deep copy).
        /// </summary>
        /// <param name="other">Library material to deep copy.</param>
        private LANRITORLibraryMaterial(LANRITORLibraryMaterial other)
            : base(other.name)
        {
            // The type getter returns the material field, so this copies the same value.
            this.m_material = other.type;
            this.m_region = other.region;
            this.m_standard = other.standard;
            this.m_grade = other.grade;
            // The associated isotropic material is copied deeply, so the copy never shares it with
            // the source.
            this.m_associatedMaterial = GlobalHelpers.getDeepCopy<LANRITORIsotropicMaterial>(other.associatedMaterial);
        }

        /// <summary>
        /// Type material.
        /// </summary>
        public string type
        {
            get { return m_material; }
        }

        /// <summary>
        /// Region.
        /// </summary>
        public string region
        {
            get { return m_region; }
        }

        /// <summary>
        /// Standard.
        /// </summary>
        public string standard
        {
            get { return m_standard; }
        }

        /// <summary>
        /// Grade.
        /// </summary>
        public string grade
        {
            get { return m_grade; }
        }

        /// <summary>
        /// Associated isotropic material data.
        /// </summary>
        public LANRITORIsotropicMaterial associatedMaterial
        {
            get { return m_associatedMaterial; }
        }

        /// <summary>
        /// Returns a deep copy of this object.
        /// </summary>
        /// <returns>Deep copy.</returns>
        public override object deepCopy()
        {
            return new LANRITORLibraryMaterial(this);
        }

        public override string ToString()
        {
            return m_material + " | " + m_region + " | " + m_standard + " | " + m_grade;
        }

        public override bool Equals(object obj)
        {
            var other = obj as LANRITORLibraryMaterial;
            if (other == null)
            {
                return false;
            }

            // The string equality calls throw if this instance has a null field; the associated
            // material, by contrast, may be null on either side.
            return base.Equals(other) &&
                this.type.Equals(other.type) &&
                this.region.Equals(other.region) &&
                this.standard.Equals(other.standard) &&
                this.grade.Equals(other.grade) &&
                EqualityComparer<LANRITORIsotropicMaterial>.Default.Equals(this.associatedMaterial, other.associatedMaterial);
        }

        public override int GetHashCode()
        {
            // The hash is taken from the four library strings only; name and associated material
            // are left out, which stays consistent with Equals.
            return ToString().GetHashCode();
        }
    }
}
