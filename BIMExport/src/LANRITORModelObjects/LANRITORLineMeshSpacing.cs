using System;
using BIMExport.Common;
using BIMExport.Common.Enums;

namespace BIMExport.LANRITORModelObjects;

/// <summary>
/// Defines the spacing of the element mesh on edges.
/// </summary>
public sealed class LANRITORLineMeshSpacing : IEquatable<LANRITORLineMeshSpacing>, Copyable
{
    #region Constructors

    // instance fields
	private LineMeshSpacing m_type;
	/// <summary>
	/// Only meaningful when type is Divisions; otherwise it stays 0.
	/// </summary>
	private int m_divisions;
	/// <summary>
	/// Only meaningful when type is ElementLength; 0 is accepted.
	/// </summary>
	private double m_elementLength;

    /// <summary>
    /// Default mesh settings.
    /// </summary>
    public static LANRITORLineMeshSpacing Default => new LANRITORLineMeshSpacing();
    /// <summary>
    /// Standard 4 divisions mesh settings.
    /// </summary>
    public static LANRITORLineMeshSpacing DefaultDivisions => new LANRITORLineMeshSpacing(4);

    /// <summary>
	/// Initialises a new instance of the BIMExport.LANRITORModelObjects.LANRITORLineMeshSpacing.
	/// </summary>
	public LANRITORLineMeshSpacing()
	{
		// Default spacing carries no count or length, so every Default instance equals every
		// other.
		m_type = LineMeshSpacing.Default;
	}

	/// <summary>
	/// Initialises a new instance of the BIMExport.LANRITORModelObjects.LANRITORLineMeshSpacing.
	/// </summary>
	/// <param name="divisions">
	/// Specifies how many divisions the line should span.
	/// </param>
	public LANRITORLineMeshSpacing(int divisions)
	{
		m_type = LineMeshSpacing.Divisions;
		// Zero or negative divisions are rejected, so a Divisions spacing always holds at least 1.
		if (divisions <= 0)
		{
			throw new ArgumentException("Divisions must be a positive number.", "divisions");
		}

		m_divisions = divisions;
	}

	/// <summary>
	/// Initialises a new instance of the BIMExport.LANRITORModelObjects.LANRITORLineMeshSpacing.
	/// </summary>
	/// <param name="elementLength">
	/// The size in metres of the Line Mesh Element.
	/// </param>
	public LANRITORLineMeshSpacing(double elementLength)
	{
		m_type = LineMeshSpacing.ElementLength;
		// Only negative lengths throw; a length of 0 is allowed.
		if (elementLength < 0)
		{
			throw new ArgumentException("Element length must be a positive number or 0.", "elementLength");
		}

		m_elementLength = elementLength;
	}
	#endregion

	#region PublicMethods

	public int divisions => m_divisions;
	public double elementLength => m_elementLength;

	internal LineMeshSpacing type => m_type;

	public bool Equals(LANRITORLineMeshSpacing other)
	{
		if (type != other.type)
		{
			return false;
		}

		if (type == LineMeshSpacing.Default)
		{
			return true;
		}

		if (type == LineMeshSpacing.Divisions)
		{
			return divisions == other.divisions;
		}

		if (type == LineMeshSpacing.ElementLength)
		{
			// Lengths are compared with a tolerance, and GetHashCode rounds them to match.
			return MathHelpers.isEqual(elementLength, other.elementLength, MathHelpers.DefaultAbsoluteTolerance, MathHelpers.DefaultRelativeTolerance);
		}

		throw new Exception("Unexpected spacing type.");
	}

	public override bool Equals(object obj)
	{
		if (!(obj is LANRITORLineMeshSpacing obj2))
		{
			return false;
		}

		return Equals(obj2);
	}

	public override int GetHashCode()
	{
		int num = 17;
		num += (int)type * 31;
		if (type == LineMeshSpacing.Divisions)
		{
			num += divisions * 31;
		}
		else if (type == LineMeshSpacing.ElementLength)
		{
			// Rounding to 1e-08 keeps the hash in step with the tolerant comparison in Equals.
			num += MathHelpers.round(elementLength, MathHelpers.DefaultRelativeTolerance).GetHashCode() * 31;
		}
		else
		{
			if (type != LineMeshSpacing.Default)
			{
				throw new Exception("Unexpected spacing type.");
			}
		}

		return num;
	}

	public override string ToString()
	{
		string text = type.ToString();
		if (type == LineMeshSpacing.Divisions)
		{
			text += $" {divisions}";
		}
		else if (type == LineMeshSpacing.ElementLength)
		{
			text += $" {elementLength}";
		}

		return text;
	}

	public object deepCopy()
	{
		if (type == LineMeshSpacing.Default)
		{
			return new LANRITORLineMeshSpacing();
		}

		if (type == LineMeshSpacing.Divisions)
		{
			return new LANRITORLineMeshSpacing(divisions);
		}

		if (type == LineMeshSpacing.ElementLength)
		{
			return new LANRITORLineMeshSpacing(elementLength);
		}

		throw new Exception("Unexpected spacing type.");
	}
	#endregion
}
