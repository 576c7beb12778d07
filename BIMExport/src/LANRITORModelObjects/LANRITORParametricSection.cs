/*
 * Describes a cross-section by named numeric dimensions. Static tables map each concrete section
 * subtype to the dimension kinds it expects, to the kinds among those that may be left out, and
 * each kind to a readable label. The constructor looks up the runtime subtype and registers its
 * expected kinds. Callers then add values through addSectionParameter, which drops kinds that were
 * not registered, and validateInput checks that each registered kind has a value. Subtypes supply
 * the outline through getSectionGeometry, and the protected type string, not assigned here, feeds
 * ToString, Equals and GetHashCode.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BIMExport.Common.Enums;

namespace BIMExport.LANRITORModelObjects
{
    public abstract class LANRITORParametricSection : LANRITORSection, Copyable, IEquatable<LANRITORParametricSection>
    {
        #region Static fields
        /// <summary>
        /// Maps each concrete subtype to its dimension kinds, in the order the constructor
        /// registers them; validateInput reports a missing kind in this same order. A subtype
        /// without an entry here cannot be constructed, because the constructor indexes this table
        /// directly. For example LANRITORParametricSectionCircularSolid needs only D, while
        /// LANRITORParametricSectionIUnequal needs seven kinds.
        /// </summary>
        private static readonly Dictionary<Type, LANRITORParametricSectionParameterType[]> m_expectedParameterTypesPerSectionType =
            new Dictionary<Type, LANRITORParametricSectionParameterType[]>()
            {
                {
                    typeof(LANRITORParametricSectionC),
                    new[]
                    {
                        LANRITORParametricSectionParameterType.B,
                        LANRITORParametricSectionParameterType.D,
                        LANRITORParametricSectionParameterType.tf,
                        LANRITORParametricSectionParameterType.tw,
                        LANRITORParametricSectionParameterType.r
                    }
                },
                {
                    typeof(LANRITORParametricSectionCUnequal),
                    new[]
                    {
                        LANRITORParametricSectionParameterType.Bt,
                        LANRITORParametricSectionParameterType.Bb,
                        LANRITORParametricSectionParameterType.D,
                        LANRITORParametricSectionParameterType.t,
                        LANRITORParametricSectionParameterType.r
                    }
                },
                {
                    typeof(LANRITORParametricSectionCExternalRadius),
                    new[]
                    {
                        LANRITORParametricSectionParameterType.B,
                        LANRITORParametricSectionParameterType.D,
                        LANRITORParametricSectionParameterType.t,
                        LANRITORParametricSectionParameterType.r
                    }
                },
                {
                    typeof(LANRITORParametricSectionCLipped),
                    new[]
                    {
                        LANRITORParametricSectionParameterType.B,
                        LANRITORParametricSectionParameterType.D,
                        LANRITORParametricSectionParameterType.t,
                        LANRITORParametricSectionParameterType.L,
                        LANRITORParametricSectionParameterType.r
                    }
                },
                {
                    typeof(LANRITORParametricSectionCTapered),
                    new[]
                    {
                        LANRITORParametricSectionParameterType.B,
                        LANRITORParametricSectionParameterType.D,
                        LANRITORParametricSectionParameterType.tf,
                        LANRITORParametricSectionParameterType.tw,
                        LANRITORParametricSectionParameterType.r1,
                        LANRITORParametricSectionParameterType.r2,
                        LANRITORParametricSectionParameterType.m
                    }
                },
                {
                    typeof(LANRITORParametricSectionCircularHollow),
                    new[]
                    {
                        LANRITORParametricSectionParameterType.D,
                        LANRITORParametricSectionParameterType.t
                    }
                },
                {
                    typeof(LANRITORParametricSectionCircularSolid),
                    new[] 
                    {
                        LANRITORParametricSectionParameterType.D
                    }
                },
                {
                    typeof(LANRITORParametricSectionEllipticalHollow),
                    new[]
                    {
                        LANRITORParametricSectionParameterType.B,
                        LANRITORParametricSectionParameterType.D,
                        LANRITORParametricSectionParameterType.t
                    }
                },
                {
                    typeof(LANRITORParametricSectionHat),
                    new[]
                    {
                        LANRITORParametricSectionParameterType.B,
                        LANRITORParametricSectionParameterType.D,
                        LANRITORParametricSectionParameterType.t,
                        LANRITORParametricSectionParameterType.L,
                        LANRITORParametricSectionParameterType.r
                    }
                },
                {
                    typeof(LANRITORParametricSectionHexagonSolid),
                    new[] 
                    {
                        LANRITORParametricSectionParameterType.D
                    }
                },
                {
                    typeof(LANRITORParametricSectionHexagonHollow),
                    new[]
                    {
                        LANRITORParametricSectionParameterType.D,
                        LANRITORParametricSectionParameterType.t
                    }
                },
                {
                    typeof(LANRITORParametricSectionI),
                    new[]
                    {
                        LANRITORParametricSectionParameterType.B,
                        LANRITORParametricSectionParameterType.D,
                        LANRITORParametricSectionParameterType.tf,
                        LANRITORParametricSectionParameterType.tw,
                        LANRITORParametricSectionParameterType.r
                    }
                },
                {
                    typeof(LANRITORParametricSectionITapered),
                    new[]
                    {
                        LANRITORParametricSectionParameterType.B,
                        LANRITORParametricSectionParameterType.D,
                        LANRITORParametricSectionParameterType.tf,
                        LANRITORParametricSectionParameterType.tw,
                        LANRITORParametricSectionParameterType.r1,
                        LANRITORParametricSectionParameterType.r2,
                        LANRITORParametricSectionParameterType.m
                    }
                },
                {
                    typeof(LANRITORParametricSectionIUnequal),
                    new[]
                    {
                        LANRITORParametricSectionParameterType.Bt,
                        LANRITORParametricSectionParameterType.Bb,
                        LANRITORParametricSectionParameterType.D,
                        LANRITORParametricSectionParameterType.tft,
                        LANRITORParametricSectionParameterType.tfb,
                        LANRITORParametricSectionParameterType.tw,
                        LANRITORParametricSectionParameterType.r
                    }
                },
                {
                    typeof(LANRITORParametricSectionL),
                    new[]
                    {
                        LANRITORParametricSectionParameterType.B,
                        LANRITORParametricSectionParameterType.D,
                        LANRITORParametricSectionParameterType.tf,
                        LANRITORParametricSectionParameterType.tw,
                        LANRITORParametricSectionParameterType.r1,
                        LANRITORParametricSectionParameterType.r2,
                    }
                },
                {
                    typeof(LANRITORParametricSectionLExternalRadius),
                    new[]
                    {
                        LANRITORParametricSectionParameterType.B,
                        LANRITORParametricSectionParameterType.D,
                        LANRITORParametricSectionParameterType.t,
                        LANRITORParametricSectionParameterType.r
                    }
                },
                {
                    typeof(LANRITORParametricSectionOctagonSolid),
                    new[]
                    {
                        LANRITORParametricSectionParameterType.D
                    }
                },
                {
                    typeof(LANRITORParametricSectionRectangularHollow),
                    new[]
                    {
                        LANRITORParametricSectionParameterType.B,
                        LANRITORParametricSectionParameterType.D,
                        LANRITORParametricSectionParameterType.t,
                        LANRITORParametricSectionParameterType.ri,
                        LANRITORParametricSectionParameterType.ro
                    }
                },
                {
                    typeof(LANRITORParametricSectionRectangularSolid),
                    new[]
                    {
                        LANRITORParametricSectionParameterType.B,
                        LANRITORParametricSectionParameterType.D,
                    }
                },
                {
                    typeof(LANRITORParametricSectionT),
                    new[]
                    {
                        LANRITORParametricSectionParameterType.B,
                        LANRITORParametricSectionParameterType.D,
                        LANRITORParametricSectionParameterType.tf,
                        LANRITORParametricSectionParameterType.tw,
                        LANRITORParametricSectionParameterType.r
                    }
                    },
                {
                    typeof(LANRITORParametricSectionTTapered),
                    new[]
                    {
                        LANRITORParametricSectionParameterType.B,
                        LANRITORParametricSectionParameterType.D,
                        LANRITORParametricSectionParameterType.tf,
                        LANRITORParametricSectionParameterType.tw,
                        LANRITORParametricSectionParameterType.r1,
                        LANRITORParametricSectionParameterType.r2,
                        LANRITORParametricSectionParameterType.m
                    }
                },
                {
                    typeof(LANRITORParametricSectionZ),
                    new[]
                    {
                        LANRITORParametricSectionParameterType.D,
                        LANRITORParametricSectionParameterType.E,
                        LANRITORParametricSectionParameterType.F,
                        LANRITORParametricSectionParameterType.t,
                        LANRITORParametricSectionParameterType.r
                    }
                },
                {
                    typeof(LANRITORParametricSectionZLipped),
                    new[]
                    {
                        LANRITORParametricSectionParameterType.D,
                        LANRITORParametricSectionParameterType.E,
                        LANRITORParametricSectionParameterType.F,
                        LANRITORParametricSectionParameterType.t,
                        LANRITORParametricSectionParameterType.L,
                        LANRITORParametricSectionParameterType.r
                    }
                },
            };

        /// <summary>
        /// Lists, per subtype, the kinds from the table above that may be left unset, and every
        /// entry here is a subset of that subtype's expected list. Subtypes with no entry, such as
        /// the circular, hexagonal and octagonal solids, the rectangular solid and the elliptical
        /// hollow, have no optional kinds. Only parameterIsOptional reads this table.
        /// </summary>
        private static readonly Dictionary<Type, LANRITORParametricSectionParameterType[]> m_optionalParametersPerSectionType =
            new Dictionary<Type, LANRITORParametricSectionParameterType[]>()
            {
                {
                    typeof(LANRITORParametricSectionC),
                    new[]
                    {
                        LANRITORParametricSectionParameterType.r,
                    }
                },
                {
                    typeof(LANRITORParametricSectionCUnequal),
                    new[]
                    {
                        LANRITORParametricSectionParameterType.r,
                    }
                },
                {
                    typeof(LANRITORParametricSectionCExternalRadius),
                    new[]
                    {
                        LANRITORParametricSectionParameterType.r,
                    }
                },
                {
                    typeof(LANRITORParametricSectionCLipped),
                    new[]
                    {
                        LANRITORParametricSectionParameterType.r,
                    }
                },
                {
                    typeof(LANRITORParametricSectionCTapered),
                    new[]
                    {
                        LANRITORParametricSectionParameterType.m,
                    }
                },
                {
                    typeof(LANRITORParametricSectionHat),
                    new[]
                    {
                        LANRITORParametricSectionParameterType.r
                    }
                },
                {
                    typeof(LANRITORParametricSectionI),
                    new[]
                    {
                        LANRITORParametricSectionParameterType.r
                    }
                },
                {
                    typeof(LANRITORParametricSectionITapered),
                    new[]
                    {
                        LANRITORParametricSectionParameterType.m
                    }
                },
                {
                    typeof(LANRITORParametricSectionIUnequal),
                    new[]
                    {
                        LANRITORParametricSectionParameterType.r
                    }
                },
                {
                    typeof(LANRITORParametricSectionL),
                    new[]
                    {
                        LANRITORParametricSectionParameterType.r1,
                        LANRITORParametricSectionParameterType.r2,
                    }
                },
                {
                    typeof(LANRITORParametricSectionLExternalRadius),
                    new[]
                    {
                        LANRITORParametricSectionParameterType.r,
                    }
                },
                {
                    typeof(LANRITORParametricSectionRectangularHollow),
                    new[]
                    {
                        LANRITORParametricSectionParameterType.ri,
                        LANRITORParametricSectionParameterType.ro
                    }
                },
                {
                    typeof(LANRITORParametricSectionT),
                    new[]
                    {
                        LANRITORParametricSectionParameterType.r
                    }
                },
                {
                    typeof(LANRITORParametricSectionTTapered),
                    new[]
                    {
                        LANRITORParametricSectionParameterType.m
                    }
                },
                {
                    typeof(LANRITORParametricSectionZ),
                    new[]
                    {
                        LANRITORParametricSectionParameterType.r
                    }
                },
                {
                    typeof(LANRITORParametricSectionZLipped),
                    new[]
                    {
                        LANRITORParametricSectionParameterType.r
                    }
                },
            };

        /// <summary>
        /// Holds a label for every kind used in the two tables above. The 90 to 120 degree range
        /// for m appears only in its label text.
        /// </summary>
        private static readonly Dictionary<LANRITORParametricSectionParameterType, string> m_parameterDescription =
            new Dictionary<LANRITORParametricSectionParameterType, string>()
            {
                {LANRITORParametricSectionParameterType.B, "Section width"},
                {LANRITORParametricSectionParameterType.Bt, "Section width for the top flange"},
                {LANRITORParametricSectionParameterType.Bb, "Section width for the bottom flange"},
                {LANRITORParametricSectionParameterType.D, "Section depth" },
                {LANRITORParametricSectionParameterType.t, "Section thickness" },
                {LANRITORParametricSectionParameterType.tf, "Flange thickness"},
                {LANRITORParametricSectionParameterType.tw, "Web thickness" },
                {LANRITORParametricSectionParameterType.tft, "Top flange thickness" },
                {LANRITORParametricSectionParameterType.tfb, "Bottom flange thickness" },
                {LANRITORParametricSectionParameterType.r, "Fillet radius" },
                {LANRITORParametricSectionParameterType.ri, "Inner fillet radius" },
                {LANRITORParametricSectionParameterType.ro, "Outer fillet radius" },
                {LANRITORParametricSectionParameterType.r1, "Fillet radius between the web and the flange" },
                {LANRITORParametricSectionParameterType.r2, "Fillet radius at the flange" },
                {LANRITORParametricSectionParameterType.m, "Flange taper angle (degrees between 90 and 120)" },
                {LANRITORParametricSectionParameterType.E, "Flange width left" },
                {LANRITORParametricSectionParameterType.F, "Flange width right" },
                {LANRITORParametricSectionParameterType.L, "Lip length" },
            };
        #endregion

        #region Static functinos
        public static string getParameterDescription(LANRITORParametricSectionParameterType parameter)
        {
            // Throws KeyNotFoundException for a kind with no entry; every kind used by the section
            // tables has one.
            return m_parameterDescription[parameter];
        }

        /// <summary>
        /// Returns the table's own array rather than a copy, so callers must treat it as read-only:
        /// writing to it changes what later instances of that subtype register.
        /// </summary>
        public static LANRITORParametricSectionParameterType[] getExpectedParameterTypesForSectionType(Type parametricSectionSubType)
        {
            // IsAssignableFrom is also true for the abstract base itself. That type passes this
            // check but has no table entry, so the lookup below throws KeyNotFoundException, as it
            // does for any derived type that is not listed.
            if (!typeof(LANRITORParametricSection).IsAssignableFrom(parametricSectionSubType))
            {
                throw new ArgumentException($"The specified type must derive from {typeof(LANRITORParametricSection).Name}");
            }

            return m_expectedParameterTypesPerSectionType[parametricSectionSubType];
        }

        /// <summary>
        /// Reports false for a kind outside the subtype's expected list as well as for an expected
        /// but mandatory kind. Example: (LANRITORParametricSectionL, r1) gives true, and
        /// (LANRITORParametricSectionI, tw) gives false.
        /// </summary>
        public static bool parameterIsOptional(Type parametricSectionSubType, LANRITORParametricSectionParameterType type)
        {
            if (!typeof(LANRITORParametricSection).IsAssignableFrom(parametricSectionSubType))
            {
                throw new ArgumentException($"The specified type must derive from {typeof(LANRITORParametricSection).Name}");
            }

            // Subtypes without an entry have no optional kinds, so this returns false instead of
            // throwing. For example, (LANRITORParametricSectionCircularHollow, t) returns false
            // here.
            if (!m_optionalParametersPerSectionType.ContainsKey(parametricSectionSubType))
            {
                return false;
            }

            return m_optionalParametersPerSectionType[parametricSectionSubType].Contains(type);
        }
        #endregion

        #region Private fields
        /// <summary>
        /// Holds the kinds this instance accepts, without duplicates and in first-seen order. The
        /// constructor fills it and copyParameters may extend it.
        /// </summary>
        private List<LANRITORParametricSectionParameterType> m_expectedParameterTypes = new List<LANRITORParametricSectionParameterType>();

        /// <summary>
        /// Holds values in insertion order. A kind can appear more than once, because
        /// addSectionParameter does not look for an existing value.
        /// </summary>
        private List<LANRITORParametricSectionParameter> m_sectionParameters = new List<LANRITORParametricSectionParameter>();
        #endregion

        #region Protected fields
        /// <summary>
        /// Not assigned in this class. ToString, Equals and GetHashCode all read it, and
        /// GetHashCode throws while it is still null.
        /// </summary>
        protected string m_typeString;
        
        /// <summary>
        /// Holds one flag per expected kind; the constructor creates it with every entry false.
        /// </summary>
        protected bool[] m_optionalParameters;
        #endregion

        #region Constructors, deconstructors
        protected LANRITORParametricSection(string name) : base(name)
        {
            // GetType returns the runtime subtype, so the lookup uses the most derived class. A
            // class missing from the table makes construction fail with KeyNotFoundException
            // before any parameter exists.
            var type = GetType();
            addExpectedSectionParameterTypes(m_expectedParameterTypesPerSectionType[type]);
            // Created after registration so it has exactly as many slots as expected kinds; for
            // LANRITORParametricSectionC that is five.
            m_optionalParameters = new bool[m_expectedParameterTypes.Count];
        }

        #endregion

        #region Properties
        /// <summary>
        /// Calls the subtype's getSectionGeometry on every read; this class keeps no cached result.
        /// </summary>
        public override LANRITORGeometry.LANRITORPlanarSurface sectionGeometry => getSectionGeometry();

        /// <summary>
        /// Read-only wrapper over the live list, so values added later show through it.
        /// </summary>
        internal IReadOnlyList<LANRITORParametricSectionParameter> sectionParameters => m_sectionParameters.AsReadOnly();

        internal string typeString => m_typeString;

        /// <summary>
        /// Counts kinds after duplicates were skipped, so it matches the length of
        /// m_optionalParameters only while copyParameters has added nothing new.
        /// </summary>
        internal int expectedParametersCount => m_expectedParameterTypes.Count;
        #endregion

        #region Functions

        public abstract LANRITORGeometry.LANRITORPlanarSurface getSectionGeometry();

        /// <summary>
        /// Returns the first stored value of the kind, so an earlier duplicate wins over later
        /// ones.
        /// </summary>
        public double getSectionParameterValue(LANRITORParametricSectionParameterType parameterType)
        {
            var param = sectionParameters.FirstOrDefault(p => p.type == parameterType);
            // A kind that was never added throws here even if parameterIsOptional reports it as
            // optional.
            if (param == null)
            {
                throw new ArgumentException(
                    $"A parameter of type {parameterType} is not registered in this section.",
                    nameof(parameterType));
            }

            return param.value;
        }

        /// <summary>
        /// Merges the source's expected kinds into this instance's before copying values, so that
        /// addSectionParameter keeps every source value instead of dropping kinds this subtype did
        /// not expect. Values are appended: anything already stored here stays, and a kind held by
        /// both ends up twice.
        /// </summary>
        protected void copyParameters(LANRITORParametricSection from)
        {
            this.addExpectedSectionParameterTypes(from.m_expectedParameterTypes.ToArray());

            foreach (var param in from.sectionParameters)
            {
                this.addSectionParameter(param.type, param.value);
            }
        }

        /// <summary>
        /// Ignores kinds not expected for this instance without any error; for example, adding tw
        /// to a circular hollow section stores nothing. An already stored kind is added again
        /// rather than replaced.
        /// </summary>
        public void addSectionParameter(LANRITORParametricSectionParameterType parameterType, double value)
        {
            if (m_expectedParameterTypes.Contains(parameterType))
            {
                LANRITORParametricSectionParameter param = new LANRITORParametricSectionParameter(parameterType, value);
                m_sectionParameters.Add(param);
            }
        }

        /// <summary>
        /// Skips kinds already present, so repeated calls keep the list free of duplicates and keep
        /// first-seen order.
        /// </summary>
        protected void addExpectedSectionParameterTypes(params LANRITORParametricSectionParameterType[] parameterTypes)
        {
            foreach (LANRITORParametricSectionParameterType parameterType in parameterTypes)
            {
                if (!m_expectedParameterTypes.Contains(parameterType))
                {
                    m_expectedParameterTypes.Add(parameterType);
                }
            }
        }

        /// <summary>
        /// Requires a value for every expected kind, including those parameterIsOptional calls
        /// optional, since it consults only m_expectedParameterTypes. It throws ArgumentException
        /// naming the first missing kind in registration order, so it returns true or throws and
        /// never returns false.
        /// </summary>
        public bool validateInput()
        {
            foreach (var expectedType in m_expectedParameterTypes)
            {
                if (m_sectionParameters.FirstOrDefault(a => a.type == expectedType) == null)
                {
                    throw new ArgumentException($"Invalid inputs for parametric section.\nType {typeString}\nMissing input {expectedType}");
                }
            }
            return true;
        }

        #region Equality operators

        /// <summary>
        /// Ignores order. The counts must match, and each of this section's parameters must equal
        /// some parameter of other under the tolerant parameter equality. other must be non-null;
        /// Equals(object) filters out null first.
        /// </summary>
        public bool Equals(LANRITORParametricSection other)
        {
            if (sectionParameters.Count != other.sectionParameters.Count)
            {
                return false;
            }

            foreach (var thisParameter in sectionParameters)
            {
                // Contains uses LANRITORParametricSectionParameter.Equals, so B:100 here matches a
                // B value in other that lies within the default tolerances.
                if (!other.sectionParameters.Contains(thisParameter))
                {
                    return false;
                }
            }

            // Defers to the base section's own equality, and only after the parameter lists have
            // matched.
            if (!base.Equals(other))
            {
                return false;
            }

            // Static string.Equals compares ordinally and treats two null type strings as equal.
            return string.Equals(this.typeString, other.typeString);
        }

        /// <summary>
        /// Any object that is not a parametric section, including null, compares unequal.
        /// </summary>
        public override bool Equals(object obj)
        {
            LANRITORParametricSection other = obj as LANRITORParametricSection;
            if (other == null)
            {
                return false;
            }
            return this.Equals(other);
        }

        /// <summary>
        /// Adds the parameter hashes together, so the result does not depend on parameter order,
        /// just as Equals ignores it. The int products may overflow and wrap in an unchecked
        /// context.
        /// </summary>
        public override int GetHashCode()
        {
            int prime1 = 17 * base.GetHashCode() * 31;
            // Throws NullReferenceException if the type string is still null.
            int prime2 = typeString.GetHashCode() * 31;

            int hashCode = prime1 + prime2;
            foreach (var param in sectionParameters)
            {
                hashCode += param.GetHashCode() * 31;
            }

            return hashCode;
        }
        #endregion

        /// <summary>
        /// Produces the type string followed by one " type:value" pair per stored value, in
        /// insertion order. For example, B=100 then D=200 gives the type string plus " B:100
        /// D:200"; string.Format renders values with the current culture.
        /// </summary>
        public override string ToString()
        {
            string str = typeString;
            foreach (var param in m_sectionParameters)
            {
                str = str + (string.Format(" {0}:{1}", param.type, param.value));
            }
            return str;
        }

        #endregion
    }
}
