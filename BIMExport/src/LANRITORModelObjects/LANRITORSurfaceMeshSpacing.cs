using System;
using BIMExport.Common;
using BIMExport.Common.Enums;

namespace BIMExport.LANRITORModelObjects;

/// <summary>
/// Defines the spacing of surface mesh elements.
/// </summary>
public sealed class LANRITORSurfaceMeshSpacing : IEquatable<LANRITORSurfaceMeshSpacing>, Copyable
{

    // instance fields
    private SurfaceMeshSpacing m_type;
    /// <summary>
    /// Only meaningful when type is Divisions; otherwise it stays 0 and is ignored by equality,
    /// hashing and copying.
    /// </summary>
    private int m_divisions;
    /// <summary>
    /// Only meaningful when type is ElementSize; 0 is accepted by the constructor.
    /// </summary>
    private double m_elementSize;
    private bool m_allowIrregular;
    #region Constructors

    /// <summary>
    /// Returns the default surface mesh element spacing.
    /// </summary>
    public static LANRITORSurfaceMeshSpacing Default => new LANRITORSurfaceMeshSpacing(true);

    /// <summary>
    /// Creates a surface mesh spacing object with automatic spacing.
    /// </summary>
    public LANRITORSurfaceMeshSpacing(bool allowIrregular)
    {
        // Automatic spacing carries no divisions or size, so equality and hashing look only at
        // type and allowIrregular.
        m_type = SurfaceMeshSpacing.Automatic;
        m_allowIrregular = allowIrregular;
    }


    /// <summary>
    /// Creates a BIM Model Surface Mesh Spacing object.
    /// </summary>
    /// <param name="allowIrregular">
    /// Indicates whether irregular elements are to be used where required.
    /// </param>
    /// <param name="divisions">
    /// Specifies how many divisions over the perpendicular direction the surface mesh element should span.
    /// </param>
    public LANRITORSurfaceMeshSpacing(bool allowIrregular, int divisions)
    {
        m_allowIrregular = allowIrregular;
        m_type = SurfaceMeshSpacing.Divisions;
        // Zero or negative divisions are rejected, so a Divisions spacing always holds at least 1.
        if (divisions <= 0)
        {
            throw new ArgumentException("Divisions must be a positive number.", "divisions");
        }

        m_divisions = divisions;
    }

    /// <summary>
    /// Creates a BIM Model Surface Mesh Spacing object.
    /// </summary>
    /// <param name="allowIrregular">
    /// Indicates whether irregular elements are to be used where required.
    /// </param>
    /// <param name="elementSize">
    /// Specifies the size in metres of the surface mesh element.
    /// </param>
    public LANRITORSurfaceMeshSpacing(bool allowIrregular, double elementSize)
    {
        m_allowIrregular = allowIrregular;
        m_type = SurfaceMeshSpacing.ElementSize;

        // Unlike divisions, 0 is allowed here; only negative sizes throw.
        if (elementSize < 0)
        {
            throw new ArgumentException("Element length must be a positive number or 0.", "elementSize");
        }

        m_elementSize = elementSize;
    }
        #endregion

    #region PublicMethods

        public int divisions => m_divisions;
        public double elementSize => m_elementSize;

        /// <summary>
        /// Gets whether irregular elements are to be used where required.
        /// </summary>
        public bool allowIrregular => m_allowIrregular;

        internal SurfaceMeshSpacing type => m_type;

        public bool Equals(LANRITORSurfaceMeshSpacing other)
        {
            // Type is compared first because divisions and elementSize are only valid for their
            // own spacing type.
            if (type != other.type)
            {
                return false;
            }
            if (allowIrregular != other.allowIrregular)
            {
                return false;
            }
            if (type == SurfaceMeshSpacing.Automatic)
            {
                return true;
            }
            if (type == SurfaceMeshSpacing.Divisions)
            {
                return divisions == other.divisions;
            }
            if (type == SurfaceMeshSpacing.ElementSize)
            {
                // Sizes are compared with a tolerance rather than exactly, so tiny floating
                // differences still count as equal.
                return MathHelpers.isEqual(elementSize, other.elementSize, MathHelpers.DefaultAbsoluteTolerance, MathHelpers.DefaultRelativeTolerance);
            }
            throw new Exception("Unexpected spacing type.");
        }

        public override bool Equals(object obj)
        {
            if (!(obj is LANRITORSurfaceMeshSpacing obj2))
            {
                return false;
            }
            return Equals(obj2);
        }

        public override int GetHashCode()
        {
            // The hash mixes only the fields that Equals compares for the current type, so equal
            // objects hash alike.
            int num = 17 + allowIrregular.GetHashCode() * 31;
            num += (int)type * 31;
            if (type == SurfaceMeshSpacing.Divisions)
            {
                num += divisions * 31;
            }
            else if (type == SurfaceMeshSpacing.ElementSize)
            {
                // Rounding to 1e-08 before hashing keeps nearly equal sizes in step with the
                // tolerant Equals, though values that straddle a rounding boundary can still hash
                // apart.
                num += MathHelpers.round(elementSize, MathHelpers.DefaultRelativeTolerance).GetHashCode() * 31;
            }
            else
            {
                if (type != SurfaceMeshSpacing.Automatic)
                {
                    throw new Exception("Unexpected spacing type.");
                }
            }
            return num;
        }

        public override string ToString()
        {
            string text = type.ToString();
            if (type == SurfaceMeshSpacing.Divisions)
            {
                text += $" {divisions}";
            }
            else if (type == SurfaceMeshSpacing.ElementSize)
            {
                text += $" {elementSize}";
            }
            return $"{text} allowIrregular:{allowIrregular}";
        }

        public object deepCopy()
        {
            // Copies go back through the public constructors, so the same argument checks run
            // again on the copy.
            if (type == SurfaceMeshSpacing.Automatic)
            {
                return new LANRITORSurfaceMeshSpacing(allowIrregular);
            }
            if (type == SurfaceMeshSpacing.Divisions)
            {
                return new LANRITORSurfaceMeshSpacing(allowIrregular, divisions);
            }
            if (type == SurfaceMeshSpacing.ElementSize)
            {
                return new LANRITORSurfaceMeshSpacing(allowIrregular, elementSize);
            }
            throw new Exception("Unexpected spacing type.");
        }
        #endregion
    }
