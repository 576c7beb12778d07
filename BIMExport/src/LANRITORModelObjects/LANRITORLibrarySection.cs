using System;
using System.Collections.Generic;
using BIMExport.LANRITORGeometry;

namespace BIMExport.LANRITORModelObjects
{
    /// <summary>
    /// Class that defines the propertes of a library (country/category/type) section.
    /// </summary>
    public sealed class LANRITORLibrarySection : LANRITORSection, IEquatable<LANRITORLibrarySection>
    {
        /// <summary>
        /// Initialises a new instance of the BIMExport.LANRITORModelObjects.LANRITORLibrarySection.
        /// </summary>
        /// <param name="name">Unique name identifier.</param>
        /// <param name="country">Country to which the library section belongs.</param>
        /// <param name="category">Category to which the library section belongs.</param>
        /// <param name="type">Type of the library section.</param>
        /// <param name="associatedSection">Associated parametric section.</param>
        public LANRITORLibrarySection(string name, string country, string category, string type, LANRITORParametricSection associatedSection) : base(name)
        {
            // No argument is checked here, yet GetHashCode calls GetHashCode on country, category
            // and type, so null values there make hashing throw.
            m_country = country;
            m_category = category;
            m_type = type;
            m_associatedSection = associatedSection;
        }

        /// <summary>
        /// Copy constructor.
        /// </summary>
        /// <param name="other">Object to copy.</param>
        LANRITORLibrarySection(LANRITORLibrarySection other) : base(other.name)
        {
            m_country = other.country;
            m_category = other.category;
            m_type = other.type;
            // The parametric section is deep-copied so the copy does not share geometry parameters
            // with the original.
            m_associatedSection = GlobalHelpers.getDeepCopy(other.associatedSection);
        }

        /// <summary>
        /// Gets the library section country name.
        /// </summary>
        public string country => m_country;

        /// <summary>
        /// Gets the library section category name.
        /// </summary>
        public string category => m_category;

        /// <summary>
        /// Gets the library section type.
        /// </summary>
        public string type => m_type;

        /// <summary>
        /// Gets the parametric definition associated with the library section.
        /// </summary>
        public LANRITORParametricSection associatedSection => m_associatedSection;

        #region Overrides of LANRITORSection
        /// <summary>
        /// Gets the planar surface profile of the section.
        /// </summary>
        public override LANRITORPlanarSurface sectionGeometry => associatedSection?.sectionGeometry;

        /// <summary>
        /// Deep copy method for this library section.
        /// </summary>
        /// <returns>A new object that is a copy of this library section.</returns>
        public override object deepCopy()
        {
            return new LANRITORLibrarySection(this);
        }
        #endregion

        #region Overrides of Object
        public override string ToString()
        {
            return m_country + " | " + m_category + " | " + m_type;
        }
        #endregion

        //
        // private member variables
        //
        private string m_country;
        private string m_category;
        private string m_type;
        private LANRITORParametricSection m_associatedSection;

        #region Equals/GetHashCode

        public override bool Equals(object obj)
        {
            if (!(obj is LANRITORLibrarySection obj2))
            {
                return false;
            }

            return Equals(obj2);
        }

        public override int GetHashCode()
        {
            // The associated section may be null and then adds 0, matching the null-aware comparer
            // in Equals.
            return 17 + base.GetHashCode() * 31 + m_country.GetHashCode() * 31 + m_category.GetHashCode() * 31 +
                   m_type.GetHashCode() * 31 +
                   (m_associatedSection?.GetHashCode() ?? 0) * 31;
        }
        #endregion

        #region IEquatable override implementation

        public bool Equals(LANRITORLibrarySection other)
        {
            return base.Equals(other)
                   && string.Equals(type, other.type)
                   && string.Equals(country, other.country)
                   && string.Equals(category, other.category)
                   && EqualityComparer<LANRITORParametricSection>.Default.Equals(associatedSection, other.associatedSection);
        }
        #endregion
    }
}
