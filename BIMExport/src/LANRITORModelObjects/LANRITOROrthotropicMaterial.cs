/*
 * Holds an orthotropic material with direction-dependent Young's modulus and thermal expansion as
 * two-component vectors, a three-component shear modulus, and scalar Poisson ratio, density and
 * angle of orthotropy. Values are set only by the constructors and read back through getters.
 * Equality compares the vectors through their own Equals and the scalars within tolerances.
 * deepCopy goes through a private copy constructor.
 */
namespace BIMExport.LANRITORModelObjects
{
    using System;
    using BIMExport.Common;
    using BIMExport.Geometry;
    using BIMExport.Geometry.Gmap;

    public class LANRITOROrthotropicMaterial : LANRITORMaterial
    {
        /// <summary>
        /// Stores the arguments as given with no range or consistency checks, so zero or negative
        /// values are accepted.
        /// </summary>
        public LANRITOROrthotropicMaterial( string name, Vector2d youngModulus, double poisson, double density, 
            Vector2d thermalExpansionCoefficient, Vector3d shearModulus, double angleOfOrthotropy )
            : base( name )
        {
            this.m_youngModulus = youngModulus;
            this.m_poisson = poisson;
            this.m_density = density;
            this.m_thermalExpansionCoeff = thermalExpansionCoefficient;
            this.m_shearModulus = shearModulus;
            this.m_angleOfOrthotropy = angleOfOrthotropy;
        }

        public Vector2d youngModulus
        {
            get { return m_youngModulus; }
        }

        public double poisson
        {
            get { return m_poisson; }
        }

        public double density
        {
            get { return m_density; }
        }

        public Vector2d thermalExpansionCoefficient
        {
            get { return m_thermalExpansionCoeff; }
        }

        public Vector3d shearModulus
        {
            get { return m_shearModulus; }
        }

        public double angleOfOrthotropy
        {
            get { return m_angleOfOrthotropy; }
        }

        public override bool Equals(object obj)
        {
            // The as cast yields null for a null argument or any unrelated type, so those compare
            // unequal instead of throwing.
            var other = obj as LANRITOROrthotropicMaterial;
            if (other == null)
            {
                return false;
            }

            // Equality needs the base to match, the Young's modulus, thermal expansion and shear
            // modulus vectors to be equal, and the Poisson ratio, density and angle of orthotropy
            // to agree within the 1e-06 and 1e-8 tolerances passed to isEqual.
            return base.Equals(other) &&
                this.youngModulus.Equals(other.youngModulus) &&
                this.poisson.isEqual(other.poisson, MathHelpers.DefaultAbsoluteTolerance, MathHelpers.DefaultRelativeTolerance) &&
                this.density.isEqual(other.density, MathHelpers.DefaultAbsoluteTolerance, MathHelpers.DefaultRelativeTolerance) &&
                this.angleOfOrthotropy.isEqual(other.angleOfOrthotropy, MathHelpers.DefaultAbsoluteTolerance, MathHelpers.DefaultRelativeTolerance) &&
                this.thermalExpansionCoefficient.Equals(other.thermalExpansionCoefficient) &&
                string.Equals(this.name, other.name) &&
                this.shearModulus.Equals(other.shearModulus);
        }

        /// <summary>
        /// Uses only the base hash, so objects that Equals reports equal share a hash as long as
        /// the base keeps its own Equals and GetHashCode consistent. Hashing the scalars would not
        /// match the tolerance-based comparison, since values within tolerance could hash
        /// differently.
        /// </summary>
        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        /// <summary>
        /// This is a private copy constructor used by deepCopy. It copies every field, including
        /// the angle of orthotropy.
        /// </summary>
        LANRITOROrthotropicMaterial(LANRITOROrthotropicMaterial other) : base(other.name)
        {
            m_youngModulus = other.youngModulus;
            m_poisson = other.poisson;
            m_density = other.density;
            m_thermalExpansionCoeff = other.thermalExpansionCoefficient;
            m_shearModulus = other.shearModulus;
            m_angleOfOrthotropy = other.angleOfOrthotropy;
        }
        
        /// <summary>
        /// Overrides the base deepCopy so that the copy keeps the orthotropic type and its extra
        /// fields; it is returned as object.
        /// </summary>
        public override object deepCopy()
        {
            return new LANRITOROrthotropicMaterial(this);
        }

        /// <summary>
        /// The vector fields are compared through Vector2d.Equals and Vector3d.Equals, not through
        /// the isEqual tolerances used for the scalar fields.
        /// </summary>
        private Vector2d m_youngModulus;
        private double m_poisson;
        private double m_density;
        private Vector2d m_thermalExpansionCoeff;
        private Vector3d m_shearModulus;
        private double m_angleOfOrthotropy;
    }
}
