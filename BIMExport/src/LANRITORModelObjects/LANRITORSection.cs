/*
 * Defines cross-section types for structural members: parametric Z and lipped Z profiles that turn
 * stored dimensions into a closed planar outline, an abstract section base whose equality defers
 * to its attribute base, and a section described only by numeric constants plus optional extra
 * properties. Each parametric profile stores its dimensions with addSectionParameter in the
 * constructor and reads them back in getSectionGeometry. getSectionGeometry lists lines and arcs
 * head to tail around the outline and wraps them in a LANRITORPlanarCurveLoop and a
 * LANRITORPlanarSurface. A positive r switches a profile from sharp corners to filleted bends, and
 * deepCopy goes through a private copy constructor. The constant-only section and its extra
 * properties compare doubles with MathHelpers.isEqual and hash rounded values to match that
 * tolerance.
 */
using BIMExport.Common.Enums;
using BIMExport.Geometry;
using BIMExport.LANRITORGeometry;
using System;
using System.Collections.Generic;
using System.Linq;

namespace BIMExport.LANRITORModelObjects
{
    /// <summary>
    /// Z section whose web is centred on x = 0, with the top flange reaching left and the bottom
    /// flange reaching right; D is the overall depth, F and E are the full top and bottom flange
    /// widths including the web thickness, t is the uniform thickness and r the inner bend radius,
    /// where 0 means sharp corners.
    /// </summary>
    public class LANRITORParametricSectionZ : LANRITORParametricSection
    {
        public LANRITORParametricSectionZ(string name, double D, double E, double F, double t, double r = 0) : base(name)
        {
            // part of this definition is inferred from software documentation.
            m_typeString = "Z";
            addSectionParameter(LANRITORParametricSectionParameterType.D, D);
            addSectionParameter(LANRITORParametricSectionParameterType.E, E);
            addSectionParameter(LANRITORParametricSectionParameterType.F, F);
            addSectionParameter(LANRITORParametricSectionParameterType.t, t);
            addSectionParameter(LANRITORParametricSectionParameterType.r, r);
        }

        /// <summary>
        /// Used only by deepCopy; takes the parameter set and type string from other rather than
        /// rebuilding them from dimensions.
        /// </summary>
        private LANRITORParametricSectionZ(LANRITORParametricSectionZ other) : base(other.name)
        {
            copyParameters(other);
            m_typeString = other.typeString;
        }

        /// <summary>
        /// Returns an independent copy through the private copy constructor; the result is typed
        /// object, so callers cast it back.
        /// </summary>
        public override object deepCopy()
        {
            return new LANRITORParametricSectionZ(this);
        }

        /// <summary>
        /// The web spans x = -t/2 to t/2 and y = -D/2 to D/2, and each curve starts where the
        /// previous one ends, with the last closing on the first. For D = 200, E = F = 80, t = 10,
        /// r = 0 the path is (-75,100) → (5,100) → (5,-90) → (75,-90) → (75,-100) → (-5,-100) →
        /// (-5,90) → (-75,90) → back to (-75,100).
        /// </summary>
        public override LANRITORGeometry.LANRITORPlanarSurface getSectionGeometry()
        {
            var D = getSectionParameterValue(LANRITORParametricSectionParameterType.D);
            var E = getSectionParameterValue(LANRITORParametricSectionParameterType.E);
            var F = getSectionParameterValue(LANRITORParametricSectionParameterType.F);
            var t = getSectionParameterValue(LANRITORParametricSectionParameterType.t);
            var r = getSectionParameterValue(LANRITORParametricSectionParameterType.r);

            List<LANRITORCurve> lanritorCurves;

            // e.g. start at top left corner and move clockwise around
            if (r > 0)
            {
                // Filleted outline of 12 curves: at each web-to-flange bend the outer face is an
                // arc of radius r+t with normal -Z, where the path turns right, and the inner face
                // an arc of radius r with normal +Z, where it turns left. Both arcs share one
                // centre, so the bend keeps thickness t, while the flange tips stay square.
                // Straight runs have positive length only when D > 2(t+r) and E and F each exceed
                // t+r.
                lanritorCurves = new List<LANRITORCurve>()
                {
                    new LANRITORLine(
                        new LANRITORPoint(-F+t/2, D/2, 0),
                        new LANRITORPoint(-t/2-r, D/2, 0)
                    ),
                    new LANRITORArc(
                        new LANRITORPoint(-t/2-r, D/2, 0),
                        new LANRITORPoint(t/2, D/2-t-r, 0),
                        new LANRITORPoint(-t/2-r, D/2-t-r, 0),
                        r+t,
                        -Vector3d.getZ()
                    ),
                    new LANRITORLine(
                        new LANRITORPoint(t/2, D/2-t-r, 0),
                        new LANRITORPoint(t/2, (-1)*D/2+t+r, 0)
                    ),
                    new LANRITORArc(
                        new LANRITORPoint(t/2, (-1)*D/2+t+r, 0),
                        new LANRITORPoint(t/2+r, (-1)*D/2+t, 0),
                        new LANRITORPoint(t/2+r, (-1)*D/2+t+r, 0),
                        r,
                        Vector3d.getZ()
                    ),
                    new LANRITORLine(
                        new LANRITORPoint(t/2+r, (-1)*D/2+t, 0),
                        new LANRITORPoint(E-t/2, (-1)*D/2+t, 0)
                    ),
                    new LANRITORLine(
                        new LANRITORPoint(E-t/2, (-1)*D/2+t, 0),
                        new LANRITORPoint(E-t/2, (-1)*D/2, 0)
                    ),
                    new LANRITORLine(
                        new LANRITORPoint(E-t/2, (-1)*D/2, 0),
                        new LANRITORPoint(t/2+r, (-1)*D/2, 0)
                    ),
                    new LANRITORArc(
                        new LANRITORPoint(t/2+r, (-1)*D/2, 0),
                        new LANRITORPoint((-1)*t/2, (-1)*D/2+t+r, 0),
                        new LANRITORPoint(t/2+r, (-1)*D/2+t+r, 0),
                        r+t,
                        -Vector3d.getZ()
                    ),
                    new LANRITORLine(
                        new LANRITORPoint((-1)*t/2, (-1)*D/2+t+r, 0),
                        new LANRITORPoint((-1)*t/2, D/2-t-r, 0)
                    ),
                    new LANRITORArc(
                        new LANRITORPoint((-1)*t/2, D/2-t-r, 0),
                        new LANRITORPoint((-1)*t/2-r, D/2-t, 0),
                        new LANRITORPoint((-1)*t/2-r, D/2-t-r, 0),
                        r,
                        Vector3d.getZ()
                    ),
                    new LANRITORLine(
                        new LANRITORPoint((-1)*t/2-r, D/2-t, 0),
                        new LANRITORPoint((-1)*F+t/2, D/2-t, 0)
                    ),
                    new LANRITORLine(
                        new LANRITORPoint((-1)*F+t/2, D/2-t, 0),
                        new LANRITORPoint((-1)*F+t/2, D/2, 0)
                    )
                };
            }
            else
            {
                // Sharp outline of 8 lines, taken whenever r is 0 or negative; every corner lies
                // where a web face meets a flange face.
                lanritorCurves = new List<LANRITORCurve>()
                {
                    new LANRITORLine(
                        new LANRITORPoint((-1)*F+t/2, D/2, 0),
                        new LANRITORPoint(t/2, D/2, 0)
                    ),
                    new LANRITORLine(
                        new LANRITORPoint(t/2, D/2, 0),
                        new LANRITORPoint(t/2, (-1)*D/2+t, 0)
                    ),
                    new LANRITORLine(
                        new LANRITORPoint(t/2, (-1)*D/2+t, 0),
                        new LANRITORPoint(E-t/2, (-1)*D/2+t, 0)
                    ),
                    new LANRITORLine(
                        new LANRITORPoint(E-t/2, (-1)*D/2+t, 0),
                        new LANRITORPoint(E-t/2, (-1)*D/2, 0)
                    ),
                    new LANRITORLine(
                        new LANRITORPoint(E-t/2, (-1)*D/2, 0),
                        new LANRITORPoint((-1)*t/2, (-1)*D/2, 0)
                    ),
                    new LANRITORLine(
                        new LANRITORPoint((-1)*t/2, (-1)*D/2, 0),
                        new LANRITORPoint((-1)*t/2, D/2-t, 0)
                    ),
                    new LANRITORLine(
                        new LANRITORPoint((-1)*t/2, D/2-t, 0),
                        new LANRITORPoint((-1)*F+t/2, D/2-t, 0)
                    ),
                    new LANRITORLine(
                        new LANRITORPoint((-1)*F+t/2, D/2-t, 0),
                        new LANRITORPoint((-1)*F+t/2, D/2, 0)
                    )
                };
            }

            // The list order is what forms the loop, so inserting, dropping or reordering a curve
            // breaks the head-to-tail chain.
            return new LANRITORPlanarSurface(LANRITORPlanarCurveLoop.create(lanritorCurves));

        }
    }

    /// <summary>
    /// Z section with a lip on each flange tip folded back towards the centre: the top lip hangs
    /// down from y = D/2 at the left end and the bottom lip rises from y = -D/2 at the right end.
    /// D, E, F, t and r mean the same as in LANRITORParametricSectionZ.
    /// </summary>
    public class LANRITORParametricSectionZLipped : LANRITORParametricSection
    {

        /// <summary>
        /// L is the full lip height measured from the flange's outer face, so the lip reaches L - t
        /// past the flange's inner face.
        /// </summary>
        public LANRITORParametricSectionZLipped(string name, double D, double E, double F, double t,double L, double r = 0) : base(name)
        {
            /* Deviating from the documentation --> F spec'd at the top, not the bottom
             * The lip always follows clock-wise when looking at the top face
            */
            m_typeString = "Z (Lipped)";
            addSectionParameter(LANRITORParametricSectionParameterType.D, D);
            addSectionParameter(LANRITORParametricSectionParameterType.E, E);
            addSectionParameter(LANRITORParametricSectionParameterType.F, F);
            addSectionParameter(LANRITORParametricSectionParameterType.t, t);
            addSectionParameter(LANRITORParametricSectionParameterType.L, L);
            addSectionParameter(LANRITORParametricSectionParameterType.r, r);
        }

        /// <summary>
        /// Used only by deepCopy; copies parameters and type string from other, as the plain Z copy
        /// constructor does.
        /// </summary>
        private LANRITORParametricSectionZLipped(LANRITORParametricSectionZLipped other) : base(other.name)
        {
            copyParameters(other);
            m_typeString = other.typeString;
        }

        public override object deepCopy()
        {
            return new LANRITORParametricSectionZLipped(this);
        }

        /// <summary>
        /// Sharp-corner example with D = 200, E = F = 80, t = 10, L = 20: (-75,100) → (5,100) →
        /// (5,-90) → (65,-90) → (65,-80) → (75,-80) → (75,-100) → (-5,-100) → (-5,90) → (-65,90) →
        /// (-65,80) → (-75,80) → back to (-75,100).
        /// </summary>
        public override LANRITORGeometry.LANRITORPlanarSurface getSectionGeometry()
        {
            var D = getSectionParameterValue(LANRITORParametricSectionParameterType.D);
            var E = getSectionParameterValue(LANRITORParametricSectionParameterType.E);
            var F = getSectionParameterValue(LANRITORParametricSectionParameterType.F);
            var L = getSectionParameterValue(LANRITORParametricSectionParameterType.L);
            var t = getSectionParameterValue(LANRITORParametricSectionParameterType.t);
            var r = getSectionParameterValue(LANRITORParametricSectionParameterType.r);

            List<LANRITORCurve> lanritorCurves;

            // e.g. start at top left corner and move clockwise around
            if (r > 0)
            {
                // Filleted outline of 20 curves that starts at the outer foot of the top lip,
                // (-F+t/2, D/2-L), instead of the flange corner. Each of the four folds gets an
                // outer arc of radius r+t with normal -Z and an inner arc of radius r with normal
                // +Z around a shared centre, and the lip ends stay square. With r = 5 and the
                // sizes above, it runs from (-75,80) up to (-75,85), then arcs about (-60,85) with
                // radius 15 to (-60,100).
                lanritorCurves = new List<LANRITORCurve>()
                {
                    new LANRITORLine(
                        new LANRITORPoint(-F+t/2, D/2-L, 0),
                        new LANRITORPoint(-F+t/2, D/2-t-r, 0)
                    ),
                    new LANRITORArc(
                        new LANRITORPoint(-F+t/2, D/2-t-r, 0),
                        new LANRITORPoint(t/2+t+r-F, D/2, 0),
                        new LANRITORPoint(t/2+t+r-F, D/2-t-r, 0),
                        r+t,
                        -Vector3d.getZ()
                    ),
                    new LANRITORLine(
                        new LANRITORPoint(t/2+t+r-F, D/2, 0),
                        new LANRITORPoint((-1)*t/2-r, D/2, 0)
                    ),
                    new LANRITORArc(
                        new LANRITORPoint((-1)*t/2-r, D/2, 0),
                        new LANRITORPoint(t/2, D/2-t-r, 0),
                        new LANRITORPoint((-1)*t/2-r, D/2-t-r, 0),
                        r+t,
                        -Vector3d.getZ()
                    ),
                    new LANRITORLine(
                        new LANRITORPoint(t/2, D/2-t-r, 0),
                        new LANRITORPoint(t/2, (-1)*D/2+t+r, 0)
                    ),
                    new LANRITORArc(
                        new LANRITORPoint(t/2, (-1)*D/2+t+r, 0),
                        new LANRITORPoint(t/2+r, (-1)*D/2+t, 0),
                        new LANRITORPoint(t/2+r, (-1)*D/2+t+r, 0),
                        r,
                        Vector3d.getZ()
                    ),
                    new LANRITORLine(
                        new LANRITORPoint(t/2+r, (-1)*D/2+t, 0),
                        new LANRITORPoint(E-t/2-t-r, (-1)*D/2+t, 0)
                    ),
                    new LANRITORArc(
                        new LANRITORPoint(E-t/2-t-r, (-1)*D/2+t, 0),
                        new LANRITORPoint(E-t/2-t, (-1)*D/2+t+r, 0),
                        new LANRITORPoint(E-t/2-t-r, (-1)*D/2+t+r, 0),
                        r,
                        Vector3d.getZ()
                    ),
                    new LANRITORLine(
                        new LANRITORPoint(E-t/2-t, (-1)*D/2+t+r, 0),
                        new LANRITORPoint(E-t/2-t, (-1)*D/2+L, 0)
                    ),
                    new LANRITORLine(
                        new LANRITORPoint(E-t/2-t, (-1)*D/2+L, 0),
                        new LANRITORPoint(E-t/2, (-1)*D/2+L, 0)
                    ),
                    new LANRITORLine(
                        new LANRITORPoint(E-t/2, (-1)*D/2+L, 0),
                        new LANRITORPoint(E-t/2, (-1)*D/2+r+t, 0)
                    ),
                    new LANRITORArc(
                        new LANRITORPoint(E-t/2, (-1)*D/2+r+t, 0),
                        new LANRITORPoint(E-t/2-t-r, (-1)*D/2, 0),
                        new LANRITORPoint(E-t/2-t-r, (-1)*D/2+t+r, 0),
                        r+t,
                        -Vector3d.getZ()
                    ),
                    new LANRITORLine(
                        new LANRITORPoint(E-t/2-t-r, (-1)*D/2, 0),
                        new LANRITORPoint(t/2+r, (-1)*D/2, 0)
                    ),
                    new LANRITORArc(
                        new LANRITORPoint(t/2+r, (-1)*D/2, 0),
                        new LANRITORPoint((-1)*t/2, (-1)*D/2+t+r, 0),
                        new LANRITORPoint(t/2+r, (-1)*D/2+t+r, 0),
                        r+t,
                        -Vector3d.getZ()
                    ),
                    new LANRITORLine(
                        new LANRITORPoint((-1)*t/2, (-1)*D/2+t+r, 0),
                        new LANRITORPoint((-1)*t/2, D/2-t-r, 0)
                    ),
                    new LANRITORArc(
                        new LANRITORPoint((-1)*t/2, D/2-t-r, 0),
                        new LANRITORPoint((-1)*t/2-r, D/2-t, 0),
                        new LANRITORPoint((-1)*t/2-r, D/2-t-r, 0),
                        r,
                        Vector3d.getZ()
                    ),
                    new LANRITORLine(
                        new LANRITORPoint((-1)*t/2-r, D/2-t, 0),
                        new LANRITORPoint((-1)*F+t/2+t+r, D/2-t, 0)
                    ),
                    new LANRITORArc(
                        new LANRITORPoint((-1)*F+t/2+t+r, D/2-t, 0),
                        new LANRITORPoint((-1)*F+t/2+t, D/2-t-r, 0),
                        new LANRITORPoint((-1)*F+t/2+t+r, D/2-t-r, 0),
                        r,
                        Vector3d.getZ()
                    ),
                    new LANRITORLine(
                        new LANRITORPoint((-1)*F+t/2+t, D/2-t-r, 0),
                        new LANRITORPoint((-1)*F+t/2+t, D/2-L, 0)
                    ),
                    new LANRITORLine(
                        new LANRITORPoint((-1)*F+t/2+t, D/2-L, 0),
                        new LANRITORPoint((-1)*F+t/2, D/2-L, 0)
                    )
                };
            }
            else
            {
                // Sharp outline of 12 lines, taken when r is not positive; the lip faces lie at x
                // = -F+t/2 and -F+3t/2 at the top and at x = E-3t/2 and E-t/2 at the bottom.
                lanritorCurves = new List<LANRITORCurve>()
                {
                    new LANRITORLine(
                        new LANRITORPoint((-1)*F+t/2, D/2, 0),
                        new LANRITORPoint(t/2, D/2, 0)
                    ),
                    new LANRITORLine(
                        new LANRITORPoint(t/2, D/2, 0),
                        new LANRITORPoint(t/2, (-1)*D/2+t, 0)
                    ),
                    new LANRITORLine(
                        new LANRITORPoint(t/2, (-1)*D/2+t, 0),
                        new LANRITORPoint(E-t/2-t, (-1)*D/2+t, 0)
                    ),
                    new LANRITORLine(
                        new LANRITORPoint(E-t/2-t, (-1)*D/2+t, 0),
                        new LANRITORPoint(E-t/2-t, (-1)*D/2+L, 0)
                    ),
                    new LANRITORLine(
                        new LANRITORPoint(E-t/2-t, (-1)*D/2+L, 0),
                        new LANRITORPoint(E-t/2, (-1)*D/2+L, 0)
                    ),
                    new LANRITORLine(
                        new LANRITORPoint(E-t/2, (-1)*D/2+L, 0),
                        new LANRITORPoint(E-t/2, (-1)*D/2, 0)
                    ),
                    new LANRITORLine(
                        new LANRITORPoint(E-t/2, (-1)*D/2, 0),
                        new LANRITORPoint((-1)*t/2, (-1)*D/2, 0)
                    ),
                    new LANRITORLine(
                        new LANRITORPoint((-1)*t/2, (-1)*D/2, 0),
                        new LANRITORPoint((-1)*t/2, D/2-t, 0)
                    ),
                    new LANRITORLine(
                        new LANRITORPoint((-1)*t/2, D/2-t, 0),
                        new LANRITORPoint((-1)*F+t/2+t, D/2-t, 0)
                    ),
                    new LANRITORLine(
                        new LANRITORPoint((-1)*F+t/2+t, D/2-t, 0),
                        new LANRITORPoint((-1)*F+t/2+t, D/2-L, 0)
                    ),
                    new LANRITORLine(
                        new LANRITORPoint((-1)*F+t/2+t, D/2-L, 0),
                        new LANRITORPoint((-1)*F+t/2, D/2-L, 0)
                    ),
                    new LANRITORLine(
                        new LANRITORPoint((-1)*F+t/2, D/2-L, 0),
                        new LANRITORPoint((-1)*F+t/2, D/2, 0)
                    )
                };
            }

            // The two branches start at different points, but each list closes on its own first
            // point, which is what the loop needs.
            return new LANRITORPlanarSurface(LANRITORPlanarCurveLoop.create(lanritorCurves));

        }

    }

    /// <summary>
    /// Base for sections that carry an outline through sectionGeometry and a copy through deepCopy;
    /// equality and hashing are both handed to LANRITORAttribute, with the extra rule that an
    /// object that is not a section never compares equal.
    /// </summary>
    public abstract class LANRITORSection : LANRITORAttribute, LANRITORUniqueIdObject, Copyable
    {
        // represents the geometry of the section.
        public abstract LANRITORPlanarSurface sectionGeometry { get; }

        public abstract object deepCopy();

        protected LANRITORSection(string name ) : base(name)
        {
        }

        /// <summary>
        /// The as-cast yields null both for a null argument and for a non-section object, so both
        /// return false before base.Equals runs.
        /// </summary>
        public override bool Equals(object obj)
        {
            var attr = obj as LANRITORSection;
            if(attr == null)
            {
                return false;
            }
            return base.Equals(attr);
        }

        /// <summary>
        /// Delegates to the base just as Equals does, which keeps equal sections on the same hash
        /// code.
        /// </summary>
        public override int GetHashCode()
        {
            return base.GetHashCode();
        }


    }

    /// <summary>
    /// Section defined by constants alone, with no shape: area, two second moments of area, torsion
    /// constant and two shear areas, plus extra constants keyed by LANRITORSectionProperty. The six
    /// constants are fixed at construction; only the extra list can grow afterwards.
    /// </summary>
    public sealed class LANRITORGeometricUnfleshed : LANRITORGeometricLine, System.IEquatable<LANRITORGeometricUnfleshed>
    {

        private double m_A;         // area of section
        private double m_Iyy;       // second moment of area, 2nd axis
        private double m_Izz;       // second moment of area, 1st axis
        private double m_J;         // Torsion constant
        private double m_Asy;       // effective shear area in 2nd axis
        private double m_Asz;       // effective shear area in 1st axis

        /// <summary>
        /// Holds at most one entry per LANRITORSectionProperty, because addSectionProperty is the
        /// only code shown that adds to it.
        /// </summary>
        private List<LANRITORGeometricUnfleshedProperty> m_additionalSectionProperties = new List<LANRITORGeometricUnfleshedProperty>();

        /// <summary>
        /// The cast gives the null argument a type, so the base constructor that takes a
        /// LANRITORSection is chosen; any constant not passed stays 0.
        /// </summary>
        public LANRITORGeometricUnfleshed(string name, double A = 0, double Iyy = 0, double Izz = 0, double J = 0, double Asy = 0, double Asz = 0) : base(name, (LANRITORSection)null)
        {
            m_A = A;
            m_Iyy = Iyy;
            m_Izz = Izz;
            m_J = J;
            m_Asy = Asy;
            m_Asz = Asz;
        }

        public double A
        {
            get { return m_A; }
        }

        public double Iyy
        {
            get { return m_Iyy; }
        }

        public double Izz
        {
            get { return m_Izz; }
        }

        public double J
        {
            get { return m_J; }
        }

        public double Asy
        {
            get { return m_Asy; }
        }

        public double Asz
        {
            get { return m_Asz; }
        }

        /// <summary>
        /// Exposed as IReadOnlyList, so additions go through addSectionProperty and its duplicate
        /// check.
        /// </summary>
        public IReadOnlyList<LANRITORGeometricUnfleshedProperty> additionalProperties { get { return m_additionalSectionProperties; } }

        /// <summary>
        /// The first value wins: if an entry for the same property already exists, the call does
        /// nothing and raises no error, even when the value differs. Adding (P, 3) and then (P, 5)
        /// leaves only (P, 3).
        /// </summary>
        public void addSectionProperty(LANRITORSectionProperty property, double value)
        {
            var prop = m_additionalSectionProperties.FirstOrDefault(a => a.property == property);
            if (prop == null)   // no existing property of that type
            {
                m_additionalSectionProperties.Add(new LANRITORGeometricUnfleshedProperty(property, value));
            }
        }

        /// <summary>
        /// The extra properties are compared without regard to order: counts must match, and each
        /// entry must appear in other's list, matched by LANRITORGeometricUnfleshedProperty.Equals.
        /// Since each list holds one entry per property type, equal counts plus containment mean
        /// both sides carry the same properties.
        /// </summary>
        public bool Equals(LANRITORGeometricUnfleshed other)
        {
            if (additionalProperties.Count != other.additionalProperties.Count)
            {
                return false;
            }

            foreach (var property in additionalProperties)
            {
                if (!other.additionalProperties.Contains(property))
                {
                    return false;
                }
            }

            // After the property lists agree, base equality and each of the six constants,
            // compared within MathHelpers.isEqual tolerance, must all pass.
            if (!base.Equals(other) ||
                !MathHelpers.isEqual(A, other.A) ||
                !MathHelpers.isEqual(Iyy, other.Iyy) ||
                !MathHelpers.isEqual(Izz, other.Izz) ||
                !MathHelpers.isEqual(J, other.J) ||
                !MathHelpers.isEqual(Asy, other.Asy) ||
                !MathHelpers.isEqual(Asz, other.Asz))
            {
                return false;
            }
            return true;
        }


        /// <summary>
        /// Null and objects of other types return false through the as-cast before the typed Equals
        /// is reached.
        /// </summary>
        public override bool Equals(object obj)
        {
            var attr = obj as LANRITORGeometricUnfleshed;
            if (attr == null)
            {
                return false;
            }
            return Equals(attr);
        }

        /// <summary>
        /// Property hashes are added with the same factor, so the sum does not depend on list
        /// order, matching the order-free check in Equals. Constants are hashed after
        /// MathHelpers.round to go with the tolerance comparison rather than exact doubles, and the
        /// sum wraps on overflow in C#'s default unchecked context.
        /// </summary>
        public override int GetHashCode()
        {
            var hashCode = 17;

            foreach (var property in additionalProperties)
            {
                hashCode += property.GetHashCode() * 31;
            }

            hashCode += MathHelpers.round(A).GetHashCode() * 31;
            hashCode += MathHelpers.round(Iyy).GetHashCode() * 31;
            hashCode += MathHelpers.round(Izz).GetHashCode() * 31;
            hashCode += MathHelpers.round(J).GetHashCode() * 31;
            hashCode += MathHelpers.round(Asy).GetHashCode() * 31;
            hashCode += MathHelpers.round(Asz).GetHashCode() * 31;
            return hashCode;
        }

    }

    /* Unfleshed sections allow additional constants to be defined, based on what is supported by the consuming software
     * These additional constants are done according to the LANRITORSectionProperty enum
     */
    public sealed class LANRITORGeometricUnfleshedProperty : IEquatable<LANRITORGeometricUnfleshedProperty>
    {
        /// <summary>
        /// Property and value are set only here and have no setters, so an entry never changes
        /// after construction.
        /// </summary>
        public LANRITORGeometricUnfleshedProperty (LANRITORSectionProperty prop, double value)
        {
            m_prop = prop;
            m_value = value;
        }

        private LANRITORSectionProperty m_prop;

        private double m_value;

        public LANRITORSectionProperty property
        {
            get { return m_prop; }
        }

        public double value
        {
            get { return m_value; }
        }

        /// <summary>
        /// Gives the enum member name and the number separated by a colon, which is convenient in
        /// logs and debugger views.
        /// </summary>
        public override string ToString()
        {
            return $"{m_prop}: {m_value}" ;
        }

        /// <summary>
        /// The property must match exactly, while the value only needs to agree within
        /// MathHelpers.isEqual tolerance.
        /// </summary>
        public bool Equals(LANRITORGeometricUnfleshedProperty other)
        {
            return property.Equals(other.property) && MathHelpers.isEqual(value, other.value);
        }

        public override bool Equals(object obj)
        {
            var attr = obj as LANRITORGeometricUnfleshedProperty;
            if (attr == null)
            {
                return false;
            }
            return Equals(attr);
        }

        /// <summary>
        /// The value is rounded before hashing to go with the tolerant value comparison in Equals.
        /// </summary>
        public override int GetHashCode()
        {
            return 17 + m_prop.GetHashCode() * 31 + MathHelpers.round(m_value).GetHashCode() * 31;
        }

    }


}
