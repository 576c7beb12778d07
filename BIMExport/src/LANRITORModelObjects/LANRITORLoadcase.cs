using System.Linq;
using System.Collections.Generic;
using BIMExport.Common;

namespace BIMExport.LANRITORModelObjects
{
    /// <summary>
    /// Defines a loadcase for an analysis.
    /// </summary>
    public class LANRITORLoadcase : Copyable
    {
        public const string DEFAULT_LOADCASE_NAME = "Loadcase 1";

        private string m_name;
        private bool m_gravity;
        private double m_gravityFactor;
        private string m_controlLANRITOR;

        /// <summary>
        /// Escapes a value for use inside a quoted script string literal.
        /// </summary>
        /// <param name="value">Value to escape.</param>
        /// <returns>Escaped value.</returns>
        private static string escapeLanritorString(string value)
        {
            // Double quotes are doubled, the escape used inside quoted script strings, e.g. a"b
            // becomes a""b; null stays null.
            return value == null ? null : value.Replace("\"", "\"\"");
        }

        /// <summary>
        /// Creates a default set of LPIs exposed by the Loadcase RE in the contol LANRITOR headER. See: RE.113.LUSAS API Reference.html
        ///
        /// Only intended for use in the non-linear analysis loadcase.
        /// </summary>
        /// <param name="isFirstLoadcase">Flag add default loadcases</param>
        public static string createDefaultNonlinearControlLANRITOR(bool isFirstLoadcase)
        {
            // Transient control is always set up; the solver constants below are added only for
            // the first loadcase.
            List<string> lanritor = new List<string>();

            lanritor.Add("call loadcase.setTransientControl(0)");
            lanritor.Add("call loadcase.getTransientControl().setValue(\"CouplingReadInterval\", 1.0).setValue(\"CouplingWriteInterval\", 1.0)");
            lanritor.Add("call loadcase.getTransientControl().setNonlinearManual()");

            // Defaults for primary solution loadcase differ from initial stress solution.
            if (isFirstLoadcase)
            {
                lanritor.Add("call loadcase.getTransientControl().setConstants().setValue(\"nit\", 12).setValue(\"nalps\", 2).setValue(\"toline\", 0.75).setValue(\"rmaxal\", 100.0E6)");
                lanritor.Add("call loadcase.getTransientControl().setValue(\"rnoral\", 100.0E6).setValue(\"dlnorm\", 0.1).setValue(\"rlnorm\", 0.1).setValue(\"wlnorm\", 100.0E6)");
                lanritor.Add("call loadcase.getTransientControl().setValue(\"dtnrml\", 0.0).setValue(\"ampmx\", 5.0).setValue(\"etmxa\", 25.0).setValue(\"etmna\", 0.0)");
                lanritor.Add("call loadcase.getTransientControl().setValue(\"alpha\", 0.0).setValue(\"beta\", 1.0).setValue(\"gamma\", 0.5).setValue(\"isilcp\", false)");
                // Note: Decreasing the Solution tolerances will reduce the speed of the analysis as more iterations will be required.
                lanritor.Add("call loadcase.getTransientControl().setValue(\"pnrm\", 0.1).setValue(\"ptnrm\", 0.0).setValue(\"tnorm\", 0.0).setValue(\"pnorm\", 0.0)");
                lanritor.Add("call loadcase.getTransientControl().setValue(\"GroundwaterSolutionType\", \"Auto\").setValue(\"PermeabilityType\", \"Auto\")");
                lanritor.Add("call loadcase.getTransientControl().setValue(\"iterStrategyType\", \"Auto\").setValue(\"iterDataType\", \"auto\")");
                lanritor.Add("call loadcase.getTransientControl().setOutput().setValue(\"IncrementIntervalForLusas\", 1).setValue(\"IncrementIntervalForPlotFile\", 1).setValue(\"IncrementIntervalForRestart\", 0)");
                lanritor.Add("call loadcase.getTransientControl().setValue(\"MaxRestartDumpsSaved\", 0).setValue(\"IncrementIntervalForTimeStepLog\", 1).setValue(\"IncrementIntervalForHistory\", 1)");
            }

            // Lines are joined with CRLF; getControlLANRITORForScript later splits on any line ending.
            return string.Join("\r\n", lanritor);
        }

        /// <summary>
        /// Creates a default set of LPIs exposed by the Loadcase RE in the contol LANRITOR header. See: RE.113.LUSAS API Reference.html
        ///
        /// Only intended for use in the eigenvalue frequency analysis loadcases.
        /// </summary>
        /// <param name="analysis">Name of the analysis.</param>
        /// <param name="numEigenvalues">Number of eigenvalues to compute.</param>
        public static string createDefaultEigenvalueFrequencyControlLANRITOR(string analysis, int numEigenvalues = 12)
        {
            List<string> lanritor = new List<string>();
            // The analysis name is escaped because it is placed inside a quoted string literal in
            // the script.
            lanritor.Add("call database.options.setBoolean(\"Option 311\", false, false, \"" + escapeLanritorString(analysis) + "\")");
            lanritor.Add("call database.options.setBoolean(\"Option 432\", false, false, \"" + escapeLanritorString(analysis) + "\")");
            // numEigenvalues is written into the script unchecked, so zero or negative values pass
            // through as they are.
            lanritor.Add("call loadcase.setEigenvalueMaxMinControl(\"Frequency\", \"Minimum\", " + numEigenvalues + ")");
            lanritor.Add("call loadcase.getEigenvalueControl().setValue(\"nivc\", 0).setValue(\"nitem\", 30).setValue(\"namast\", 0).setValue(\"shift\", 0.0)");
            lanritor.Add("call loadcase.getEigenvalueControl().setValue(\"rtol\", 0.1E-3).setValue(\"sturm\", true).setValue(\"Guyan\", false).setValue(\"buckl\", false)");
            lanritor.Add("call loadcase.getEigenvalueControl().setValue(\"NormalisationProcedure\", \"GlobalMass\").setValue(\"Eigensolver\", \"Default\")");

            return string.Join("\r\n", lanritor);
        }

        /// <summary>
        /// Creates a default set of LPIs exposed by the Loadcase RE in the contol LANRITOR header. See: RE.113.LUSAS API Reference.html
        ///
        /// Only intended for use in the buckling and prestressed buckling analysis loadcases.
        /// </summary>
        /// <param name="analysis">Name of the analysis.</param>
        /// <param name="numEigenvalues">Number of eigenvalues to compute.</param>
        public static string createDefaultEigenvalueBucklingControlLANRITOR(string analysis, int numEigenvalues = 1)
        {
            List<string> lanritor = new List<string>();
            lanritor.Add("call database.options.setBoolean(\"Option 311\", false, false, \"" + escapeLanritorString(analysis) + "\")");
            lanritor.Add("call database.options.setBoolean(\"Option 432\", false, false, \"" + escapeLanritorString(analysis) + "\")");
            lanritor.Add("call loadcase.setEigenvalueMaxMinControl(\"Buckling\", \"Minimum\", " + numEigenvalues + ")");
            lanritor.Add("call loadcase.getEigenvalueControl().setValue(\"nivc\", 0).setValue(\"nitem\", 30).setValue(\"namast\", 0).setValue(\"shift\", 0.0)");
            lanritor.Add("call loadcase.getEigenvalueControl().setValue(\"rtol\", 0.1E-3).setValue(\"sturm\", true).setValue(\"Guyan\", false).setValue(\"buckl\", false)");
            // Normalisation procedure in buckling analysis must be "Unity" else the initial stress solution will not have been completed before the next loadcase is run!
            lanritor.Add("call loadcase.getEigenvalueControl().setValue(\"NormalisationProcedure\", \"Unity\").setValue(\"Eigensolver\", \"Default\")");

            return string.Join("\r\n", lanritor);
        }

        /// <summary>
        /// Creates a loadcase with the specified name.
        /// </summary>
        /// <param name="loadcaseName">Name assigned to the loadcase.</param>
        public LANRITORLoadcase(string loadcaseName)
        {
            // Names must be non-empty and must not start with a digit; this is the only check, so
            // names with quotes are allowed and escaped later.
            if (string.IsNullOrEmpty(loadcaseName) || char.IsDigit(loadcaseName.First()))
                throw new RestrictedByLANRITORException("Loadcase names cannot be empty or start with a number");

            m_name = loadcaseName;
        }

        /// <summary>
        /// Creates a new instance of <see cref="LANRITORLoadcase"/> (deep copy).
        /// </summary>
        /// <param name="other">Loadcase to deep copy.</param>
        private LANRITORLoadcase(LANRITORLoadcase other)
        {
            // Every field is an immutable string, a bool or a double, so copying them field by
            // field gives a full deep copy.
            this.m_name = other.name;
            this.m_gravity = other.hasGravity;
            this.m_gravityFactor = other.gravityFactor;
            this.m_controlLANRITOR = other.controlLANRITOR;
        }

        /// <summary>
        /// Name of the loadcase.
        /// </summary>
        public string name
        {
            get { return m_name; }
        }

        /// <summary>
        /// Flag if loadcase has gravity associated.
        /// </summary>
        public bool hasGravity
        {
            get { return m_gravity; }
        }

        /// <summary>
        /// Gravity factor.
        /// </summary>
        public double gravityFactor
        {
            get { return m_gravityFactor; }
        }

        public string controlLANRITOR
        {
            get { return m_controlLANRITOR; }
        }
        /// <summary>
        /// Returns a deep copy of this object.
        /// </summary>
        /// <returns>Deep copy.</returns>
        public object deepCopy()
        {
            return new LANRITORLoadcase(this);
        }

        /// <summary>
        /// Determines whether the specified is equal to this instance.
        /// </summary>
        /// <param name="obj">Object to compare with this instance.</param>
        /// <returns>true if <see cref="obj"/> is equal to this instance, false otherwise.</returns>
        public override bool Equals(object obj)
        {
            var other = obj as LANRITORLoadcase;
            if (other == null)
            {
                return false;
            }

            // controlLANRITOR is left out of equality, so two loadcases that differ only in control
            // script count as equal.
            return this.name.Equals(other.name) && this.hasGravity == other.hasGravity && MathHelpers.isEqual(this.gravityFactor, other.gravityFactor);
        }

        /// <summary>
        /// Serves as a hash function for a particular type.
        /// </summary>
        /// <returns>A hash code for the current instance.</returns>
        public override int GetHashCode()
        {
            // The gravity factor is rounded so values equal within tolerance are more likely to
            // hash alike.
            return 17 + (m_name.GetHashCode()) * 31 + (this.hasGravity.GetHashCode()) * 31 +
                   (MathHelpers.round(this.gravityFactor)).GetHashCode() * 31;
        }

        public override string ToString()
        {
            return m_name;
        }

        /// <summary>
        /// Enables gravity for the loadcase. If not called, gravity is disabled for the loadcase.
        /// If already enabled, gravity factor will be overriden with factor.
        /// </summary>
        /// <param name="factor">Gravity factor, positive pushes model in the negative z direction, default is 1.</param>
        public void addGravity(double factor = 1.0)
        {
            m_gravity = true;
            m_gravityFactor = factor;
        }

        /// <summary>
        /// Disables gravity for the loadcase. If not called, gravity is disbaled for the loadcase.
        /// </summary>
        public void removeGravity()
        {
            m_gravity = false;
            // The factor is reset to zero so that equality and hashing do not see a stale factor
            // once gravity is off.
            m_gravityFactor = 0;
        }

        /// <summary>
        /// Adds contol lpis to an analysis. These control LPIs will be applied to the loadcase
        /// when the generated LANRITOR script is run.
        /// </summary>
        /// <param name="lanritorCommands">Multi-line control lanritor string to modify LUSAS behaviour in solving psecific load cases</param>
        public void addControls(string lanritorCommands)
        {
            // The script is stored already sanitised; any earlier controls are replaced, not added
            // to.
            m_controlLANRITOR = GlobalHelpers.getSanitisedLanritorScript(lanritorCommands);
        }

        /// <summary>
        /// Removes any control lpis currently on this analysis.
        /// </summary>
        public void removeControls()
        {
            m_controlLANRITOR = null;
        }

        /// <summary>
        /// Returns the control LANRITOR scoped to a loadcase. Omits scoping directive if control LPIs in the user-supplied control LANRITOR already specify scope.
        /// </summary>
        /// <returns>Loadcase-scoped control LANRITOR</returns>
        public string getControlLANRITORForScript()
        {
            if (string.IsNullOrEmpty(m_controlLANRITOR))
            {   // Nothing to add
                return null;
            }

            // User lines that assign the loadcase variable are dropped, so the scope set below
            // cannot be overridden partway through.
            var split = m_controlLANRITOR.Split(new[] { "\r\n", "\r", "\n" }, System.StringSplitOptions.None)
                        .ToList()
                        .Where(l => !l.StartsWith("set loadcase =")) // Filter out any lines that attempt to set the language global loadcase variable
                        .ToList();
            // Wrapping the lines between this assignment and the reset to nothing scopes every
            // control line to this loadcase.
            split.Insert(0, "set loadcase = database.getLoadset(\"" + escapeLanritorString(m_name) + "\", 0)");
            split.Add("set loadcase = nothing");
            // Empty lines are dropped and lines are joined with LF only, unlike the CRLF of the
            // default builders.
            return string.Join("\n", split.Where(l => !string.IsNullOrEmpty(l)));
        }
    }
}
