using System.Globalization;

namespace BIMExport.LANRITORModelObjects
{
    /// <summary>
    /// Isotropic material for an analysis.
    /// </summary>
    public class LANRITORIsotropicMaterial : LANRITORMaterial
    {
        private double m_youngModulus;
        private double m_poisson;
        private double m_density;
        private double m_thermalExpansionCoeff;

        /// <summary>
        /// Creates a new instance of <see cref="LANRITORIsotropicMaterial"/>.
        /// </summary>
        /// <param name="name">Name of the isotropic material.</param>
        /// <param name="youngModulus">Young modulus of the material.</param>
        /// <param name="poisson">Poisson ratio of the material.</param>
        /// <param name="density">Density of the material.</param>
        /// <param name="thermalExpansionCoefficient">Thermal expansion coefficient of the material.</param>
        public LANRITORIsotropicMaterial(string name, double youngModulus, double poisson, double density, double thermalExpansionCoefficient = 0)
            : base(name)
        {
            this.m_youngModulus = youngModulus;
            this.m_poisson = poisson;
            this.m_density = density;
            this.m_thermalExpansionCoeff = thermalExpansionCoefficient;
        }

        /// <summary>
        /// Creates a new instance of <see cref="LANRITORIsotropicMaterial"/> (deep copy).
        /// </summary>
        /// <param name="other">Material to deep copy.</param>
        private LANRITORIsotropicMaterial(LANRITORIsotropicMaterial other) : base(other.name)
        {
            this.m_youngModulus = other.youngModulus;
            this.m_poisson = other.poisson;
            this.m_density = other.density;
            this.m_thermalExpansionCoeff = other.thermalExpansionCoefficient;
        }

        /// <summary>
        /// Young's modulus.
        /// </summary>
        public double youngModulus
        {
            get { return m_youngModulus; }
        }

        /// <summary>
        /// Poisson ratio.
        /// </summary>
        public double poisson
        {
            get { return m_poisson; }
        }

        /// <summary>
        /// Density.
        /// </summary>
        public double density
        {
            get { return m_density; }
        }

        /// <summary>
        /// Thermal expansion coefficient value.
        /// </summary>
        public double thermalExpansionCoefficient => m_thermalExpansionCoeff;

        public override string ToString()
        {
            // The invariant culture keeps the decimal separator a dot whatever the machine locale
            // is.
            return "E:" + youngModulus.ToString(CultureInfo.InvariantCulture) +
                   " ν:" + poisson.ToString(CultureInfo.InvariantCulture) +
                   " ρ:" + density.ToString(CultureInfo.InvariantCulture) +
                   " θ:" + thermalExpansionCoefficient.ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Determines whether the specified is equal to this instance.
        /// </summary>
        /// <param name="obj">Object to compare with this instance.</param>
        /// <returns>true if <see cref="obj"/> is equal to this instance, false otherwise.</returns>
        public override bool Equals(object obj)
        {
            var other = obj as LANRITORIsotropicMaterial;
            if (other == null)
            {
                return false;
            }

            // The expansion coefficient uses tighter explicit tolerances, because its values are
            // very small and the default tolerance would make them all look equal.
            return base.Equals(other) &&
                MathHelpers.isEqual(this.youngModulus, other.youngModulus) &&
                MathHelpers.isEqual(this.poisson, other.poisson) &&
                MathHelpers.isEqual(this.density, other.density) &&
                MathHelpers.isEqual(this.thermalExpansionCoefficient, other.thermalExpansionCoefficient, 1e-10, MathHelpers.DefaultRelativeTolerance);
        }

        /// <summary>
        /// Serves as a hash function for a particular type.
        /// </summary>
        /// <returns>A hash code for the current instance.</returns>
        public override int GetHashCode()
        {
            // Every value is rounded before hashing so that values within the Equals tolerance are
            // more likely to hash alike.
            return 17 +
                (base.GetHashCode()) * 31 +
                (MathHelpers.round(this.youngModulus)).GetHashCode() * 31 +
                (MathHelpers.round(this.poisson)).GetHashCode() * 31 +
                (MathHelpers.round(this.density)).GetHashCode() * 31 +
                (MathHelpers.round(this.thermalExpansionCoefficient)).GetHashCode() * 31;
        }

        /// <summary>
        /// Returns a deep copy of this object.
        /// </summary>
        /// <returns>Deep copy.</returns>
        public override object deepCopy()
        {
            return new LANRITORIsotropicMaterial(this);
        }
    }
}
