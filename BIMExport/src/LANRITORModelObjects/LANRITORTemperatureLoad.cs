using System;

namespace BIMExport.LANRITORModelObjects
{
    /// <summary>
    /// Temperature load.
    /// </summary>
    public class LANRITORTemperatureLoad : LANRITORLoad
    {
        /// <summary>
        /// Creates a new instance of <see cref="LANRITORTemperatureLoad"/>.
        /// </summary>
        /// <param name="name">Name of the temperature load.</param>
        public LANRITORTemperatureLoad(string name = "") : base(name)
        {
            // Loads of this type can be assigned to line, surface and volume members only;
            // getAssignableMemberTypes returns a copy of this list.
            this.m_supportedMemberTypes = new[] { typeof(LANRITORLineMember), typeof(LANRITORSurfaceMember), typeof(LANRITORVolumeMember) };
        }

        /// <summary>
        /// Final temperature.
        /// </summary>
        public double finalTemperature { get; set; }

        /// <summary>
        /// Final X temperature gradient.
        /// </summary>
        public double finalXTemperatureGradient { get; set; }

        /// <summary>
        /// Final Y temperature gradient.
        /// </summary>
        public double finalYTemperatureGradient { get; set; }

        /// <summary>
        /// Final Z temperature gradient.
        /// </summary>
        public double finalZTemperatureGradient { get; set; }

        /// <summary>
        /// Initial temperature.
        /// </summary>
        public double initialTemperature { get; set; }


        /// <summary>
        /// Initial X temperature gradient.
        /// </summary>
        public double initialXTemperatureGradient { get; set; }

        /// <summary>
        /// Initial Y temperature gradient.
        /// </summary>
        public double initialYTemperatureGradient { get; set; }

        /// <summary>
        /// Initial Z temperature gradient.
        /// </summary>
        public double initialZTemperatureGradient { get; set; }

        /// <summary>
        /// Determines whether the specified is equal to this instance.
        /// </summary>
        /// <param name="obj">Object to compare with this instance.</param>
        /// <returns>true if <see cref="obj"/> is equal to this instance, false otherwise.</returns>
        public override bool Equals(object obj)
        {
            var other = obj as LANRITORTemperatureLoad;
            if (other == null)
            {
                return false;
            }

            // Every temperature and gradient is compared with the MathHelpers tolerance rather
            // than exactly, so values that differ by rounding noise still count as equal.
            var areEqual =
                base.Equals(other) &&
                MathHelpers.isEqual(finalTemperature,other.finalTemperature) &&
                MathHelpers.isEqual(finalXTemperatureGradient,other.finalXTemperatureGradient) &&
                MathHelpers.isEqual(finalYTemperatureGradient,other.finalYTemperatureGradient) &&
                MathHelpers.isEqual(finalZTemperatureGradient,other.finalZTemperatureGradient) &&
                MathHelpers.isEqual(initialTemperature,other.initialTemperature) &&
                MathHelpers.isEqual(initialXTemperatureGradient,other.initialXTemperatureGradient) &&
                MathHelpers.isEqual(initialYTemperatureGradient,other.initialYTemperatureGradient) &&
                MathHelpers.isEqual(initialZTemperatureGradient,other.initialZTemperatureGradient);

            return areEqual;
        }

        /// <summary>
        /// Serves as a hash function for a particular type.
        /// </summary>
        /// <returns>A hash code for the current instance.</returns>
        public override int GetHashCode()
        {
            // Uses only the base hash so that loads equal within tolerance still hash alike; the
            // temperatures are left out on purpose, because exact doubles could split
            // tolerant-equal values.
            return base.GetHashCode();
        }
    }
}
