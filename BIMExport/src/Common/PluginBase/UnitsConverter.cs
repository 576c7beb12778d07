/*
 * Converts model quantities into the units named by a LANRITORUnitSet by multiplying them by
 * per-unit ratios. The constructor builds three dictionaries keyed by unit name from four base
 * ratios. It then checks that the set's length, mass and temperature units each have an entry, so
 * a unit set with an unknown unit fails at construction. Base conversions look up the set's unit
 * ratio on every call. Derived quantities combine those base factors, each taken at 1.0.
 */
using System;
using System.Collections.Generic;
using BIMExport.LANRITORModelObjects;

namespace BIMExport.Common.PluginBase
{
    public class UnitsConverter
    {
        #region class fields

        /// <summary>
        /// Maps a unit name to the factor a length value is multiplied by. Keys use the default
        /// ordinal comparer, so "MM" does not match "mm".
        /// </summary>
        private Dictionary<string, double> m_lengthRatios = new Dictionary<string, double>();
        private Dictionary<string, double> m_massRatios = new Dictionary<string, double>();
        /// <summary>
        /// Temperature entries are pure scale factors with no offset, which is why "C" and "K"
        /// share one factor.
        /// </summary>
        private Dictionary<string, double> m_temperatureRatios = new Dictionary<string, double>();
        /// <summary>
        /// Applied directly, with no unit-set lookup. It is protected, so subclasses can read or
        /// replace it.
        /// </summary>
        protected double m_angleToDegreeRatio;

        #endregion class fields


        public static UnitsConverter getBaseMetric()
        {
            // Uses base ratios of 1.0 and an angle factor equal to 180/π, so a value in radians
            // comes out in degrees.
            return new UnitsConverter(LANRITORUnitSet.getDefaultMetric(), 1.0, 1.0, 1.0, 57.29577951308232);
        }


        public UnitsConverter(LANRITORUnitSet unitSet, double lengthToMRatio, double massToKgRatio, double temperatureToCRatio, double angleToDegRatio)
        {
            // The ratios are filled first and m_unitSet is assigned next. Validation runs last
            // because it reads m_unitSet, which would still be null earlier.
            setUnitsRatios(lengthToMRatio, massToKgRatio, temperatureToCRatio, angleToDegRatio);
            m_unitSet = unitSet;
            validateRatiosSetUp();
        }

        #region class properties

        public LANRITORUnitSet unitSet
        {
            get { return m_unitSet; }
        }

        #endregion class properties

        #region class functions

        private void setUnitsRatios(double lengthToMRatio, double massToKgRatio, double temperatureToCRatio, double angleToDegRatio)
        {
            m_angleToDegreeRatio = angleToDegRatio;

            // metric units
            setLengthRatio("m", lengthToMRatio);
            // Each metric entry scales the base ratio. With lengthToMRatio 1.0, "mm" gets 1000, so
            // convertLength(2.5) under an "mm" unit set returns 2500.
            setLengthRatio("cm", lengthToMRatio * 100.0);
            setLengthRatio("mm", lengthToMRatio * 1000.0);


            setMassRatio("g", massToKgRatio * 1000.0);
            setMassRatio("kg", massToKgRatio);
            setMassRatio("tg", massToKgRatio / 9806.65);
            setMassRatio("t", massToKgRatio / 1000.0);
            setMassRatio("kt", massToKgRatio / 1000000.0);

            setTemperatureRatio("C", temperatureToCRatio);
            setTemperatureRatio("K", temperatureToCRatio);

            //User defined units
            setLengthRatio("ft", lengthToMRatio * 3.2808399);
            setLengthRatio("in", lengthToMRatio * 39.3700788);

            setMassRatio("lb", massToKgRatio * 2.2046226218);
            // Each k-prefixed entry is its plain factor divided by 1000, so results come out a
            // thousand times smaller.
            setMassRatio("klb", (massToKgRatio * 2.2046226218) / 1000.0);
            setMassRatio("slug", massToKgRatio * 0.0685217659);
            setMassRatio("kslug", (massToKgRatio * 0.0685217659) / 1000.0);
            setMassRatio("slinch", massToKgRatio * 0.0057101471301634);
            setMassRatio("kslinch", (massToKgRatio * 0.0057101471301634) / 1000.0);

            //Fahrenheit (F) units
            setTemperatureRatio("F", temperatureToCRatio * 1.8);
        }

        /// <summary>
        /// Checks length, then mass, then temperature, and throws ArgumentException naming the
        /// first missing unit. A null unit name makes the dictionary lookup throw
        /// ArgumentNullException instead.
        /// </summary>
        private void validateRatiosSetUp()
        {
            if (!m_lengthRatios.ContainsKey(m_unitSet.lengthUnits))
            {
                throw new ArgumentException("Ratio for length units " + m_unitSet.lengthUnits + " was not set up.");
            }
            if (!m_massRatios.ContainsKey(m_unitSet.massUnits))
            {
                throw new ArgumentException("Ratio for mass units " + m_unitSet.massUnits + " was not set up.");
            }
            if (!m_temperatureRatios.ContainsKey(m_unitSet.temperatureUnits))
            {
                throw new ArgumentException("Ratio for temperature units " + m_unitSet.temperatureUnits + " was not set up.");
            }
        }

        /// <summary>
        /// Adds or replaces an entry. Callers can register extra units or override built-in factors
        /// after construction. Entries are never removed, so the units validated at construction
        /// stay present.
        /// </summary>
        public void setLengthRatio(string lengthUnit, double ratio)
        {
            if (!m_lengthRatios.ContainsKey(lengthUnit))
            {
                m_lengthRatios.Add(lengthUnit, ratio);
            }
            else
            {
                m_lengthRatios[lengthUnit] = ratio;
            }
        }

        public void setMassRatio(string massUnit, double ratio)
        {
            if (!m_massRatios.ContainsKey(massUnit))
            {
                m_massRatios.Add(massUnit, ratio);
            }
            else
            {
                m_massRatios[massUnit] = ratio;
            }
        }

        public void setTemperatureRatio(string temperatureUnit, double ratio)
        {
            if (!m_temperatureRatios.ContainsKey(temperatureUnit))
            {
                m_temperatureRatios.Add(temperatureUnit, ratio);
            }
            else
            {
                m_temperatureRatios[temperatureUnit] = ratio;
            }
        }

        /// <summary>
        /// Repeats the constructor's lookup on every call and throws ArgumentException if the set's
        /// length unit has no entry.
        /// </summary>
        public double convertLength(double length)
        {
            if (m_lengthRatios.ContainsKey(unitSet.lengthUnits))
            {
                return length * m_lengthRatios[unitSet.lengthUnits];
            }
            else
            {
                throw new ArgumentException("Length ratio for " + unitSet.lengthUnits + " was not set up.");
            }
        }

        public double convertMass(double mass)
        {
            if (m_massRatios.ContainsKey(unitSet.massUnits))
            {
                return mass * m_massRatios[unitSet.massUnits];
            }
            else
            {
                throw new ArgumentException("Mass ratio for " + unitSet.massUnits + " was not set up.");
            }
        }

        /// <summary>
        /// Divides instead of multiplying because a per-degree quantity scales inversely. With "F"
        /// and temperatureToCRatio 1.0, an input of 1.8e-5 becomes 1.0e-5.
        /// </summary>
        public double convertInverseTemperature(double inverseTemperature)
        {
            if (m_temperatureRatios.ContainsKey(unitSet.temperatureUnits))
            {
                return inverseTemperature / m_temperatureRatios[unitSet.temperatureUnits];
            }
            else
            {
                throw new ArgumentException("Inverse temperature ratio for " + unitSet.temperatureUnits + " was not set up.");
            }
        }

        /// <summary>
        /// Needs no lookup, so it never throws.
        /// </summary>
        public double convertAngle(double angle)
        {
            return angle * m_angleToDegreeRatio;
        }


        /// <summary>
        /// Multiplies the length factor by the mass factor. With base ratios 1.0, "mm" (1000) and
        /// "t" (0.001) give a factor of 1.0. It throws if either unit is missing.
        /// </summary>
        public double convertForce(double force)
        {
            if (m_massRatios.ContainsKey(unitSet.massUnits) && m_lengthRatios.ContainsKey(unitSet.lengthUnits))
            {
                return force * m_lengthRatios[unitSet.lengthUnits] * m_massRatios[unitSet.massUnits];
            }

            throw new ArgumentException("Unit ratio swas not set up.");
        }

        #region derived units

        /// <summary>
        /// Each derived conversion is built from base conversions called at 1.0, so their lookups
        /// and exceptions carry through. With "cm", the area factor is 100 × 100 = 10000.
        /// </summary>
        public double convertArea(double area)
        {
            return area * convertLength(1.0) * convertLength(1.0);
        }

        public double convertVolume(double volume)
        {
            return volume * convertLength(1.0) * convertLength(1.0) * convertLength(1.0);
        }

        /// <summary>
        /// The area factor squared is the length factor to the fourth power. With "cm", that is
        /// 1e8.
        /// </summary>
        public double convertInertia(double inertia)
        {
            return inertia * convertArea(1.0) * convertArea(1.0);
        }

        /// <summary>
        /// The volume factor squared is the length factor to the sixth power.
        /// </summary>
        public double convertLengthToTheSixthPower(double lengthToTheSixthPower)
        {
            return lengthToTheSixthPower * convertVolume(1.0) * convertVolume(1.0);
        }

        public double convertMoment(double moment)
        {
            return moment * convertForce(1.0) * convertLength(1.0);
        }

        public double convertForcePerLength(double forcePerLength)
        {
            // Per-length values divide by the length factor. With a force factor of 1 and "mm",
            // 5.0 becomes 0.005.
            return forcePerLength * convertForce(1.0) / convertLength(1.0);
        }

        public double convertForcePerArea(double forcePerArea)
        {
            return forcePerArea * convertForce(1.0) / convertArea(1.0);
        }

        public double convertForcePerVolume(double forcePerVolume)
        {
            return forcePerVolume * convertForce(1.0) / convertVolume(1.0);
        }

        public double convertMomentPerLength(double momentPerLength)
        {
            return momentPerLength * convertMoment(1.0) / convertLength(1.0);
        }

        public double convertMomentPerAngle(double momentPerAngle)
        {
            // Divides by the angle factor. Under getBaseMetric a per-radian value is divided by
            // about 57.3. An angle ratio of zero produces infinity or NaN rather than an
            // exception.
            return momentPerAngle * convertMoment(1.0) / convertAngle(1.0);
        }

        public double convertMomentPerAnglePerLength(double momentPerAnglePerLength)
        {
            return momentPerAnglePerLength * convertMoment(1.0) / convertAngle(1.0) / convertLength(1.0);
        }

        public double convertYoungModulus(double youngModulus)
        {
            // Uses exactly the same factor as convertForcePerArea.
            return convertForcePerArea(youngModulus);
        }

        public double convertMassPerVolume(double massPerVolume)
        {
            // Mass factor over volume factor. With base ratios 1.0, "g" and "cm" give 1000 / 1e6 =
            // 0.001.
            return massPerVolume * convertMass(1.0) / convertVolume(1.0);
        }
        #endregion derived units

        #endregion class functions

        #region private fields

        /// <summary>
        /// Assigned only in the constructor and exposed read-only through unitSet.
        /// </summary>
        private LANRITORUnitSet m_unitSet;

        #endregion private fields
    }
}
