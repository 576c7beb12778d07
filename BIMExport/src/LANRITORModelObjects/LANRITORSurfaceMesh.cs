using System;
using System.Collections.Generic;
using System.Linq;
using BIMExport.Common;
using BIMExport.Common.Enums;

namespace BIMExport.LANRITORModelObjects;

/// <summary>
/// Surface Mesh type extensions
/// </summary>
public static class SurfaceMeshExtensions
{
    /// <summary>
    /// Get properties about this mesh type
    /// </summary>
    /// <returns>Object containing information about mesh</returns>
    public static LANRITORSurfaceMeshDataAttribute getData(this SurfaceMeshType value)
    {
        return GlobalHelpers.getAttribute<LANRITORSurfaceMeshDataAttribute>(value);
    }
}

/// <summary>
/// Defines a mesh of specific element types applied over surfaces of an analysis model.
/// </summary> 
public sealed class LANRITORSurfaceMesh : LANRITORMesh, IEquatable<LANRITORSurfaceMesh>, Copyable
{
    #region Constructors

    /// <summary>
    /// Gets the default mesh for the specified analysis category (based upon named mesh presets).
    /// Returns SurfaceMeshType.None if no default mesh exists for the specified analysis category.
    /// </summary>
    /// <param name="category">Analysis category to get the default mesh for</param>
    /// <returns>The default mesh for the specified category or SurfaceMeshType.None if the category has no default mesh</returns>
    public static SurfaceMeshType getDefaultTypeForAnalysisCategory(LANRITORAnalysisCategory category)
    {
        // Enum values are scanned in declaration order and the first default that matches the
        // category wins, so reordering the enum can change the result.
        foreach (SurfaceMeshType value in Enum.GetValues(typeof(SurfaceMeshType)))
        {
            LANRITORSurfaceMeshDataAttribute data = value.getData();
            // HasFlag means a mesh type tagged with several categories can serve as default for
            // each of them.
            if (data.AnalysisCategory.HasFlag(category) && data.IsCategoryDefault)
            {
                return value;
            }
        }

        return SurfaceMeshType.None;
    }

    /// <summary>
    /// Get allowed element orders for a surface mesh
    /// </summary>
    /// <param name="type">Surface Mesh type to get restrictions for</param>
    /// <returns>Allowed element orders for surface mesh type</returns>
    public static SurfaceMeshElementOrder[] getAllowedElementOrdersFor(SurfaceMeshType type)
    {
        return type.getData().AllowedElementOrders;
    }

    /// <summary>
    /// Get allowed shapes for a surface mesh
    /// </summary>
    /// <param name="type">Surface Mesh type to get restrictions for</param>
    /// <returns>Allowed shapes for surface mesh type</returns>
    public static SurfaceMeshShape[] getAllowedShapesFor(SurfaceMeshType type)
    {
        return type.getData().AllowedShapes;
    }

	 /// <summary>
	 /// This single shared instance is handed to every mesh built with a null spacing, so those
	 /// meshes share one spacing object.
	 /// </summary>
	 private static readonly LANRITORSurfaceMeshSpacing m_defaultSpacing = LANRITORSurfaceMeshSpacing.Default;

	// instance fields
	private SurfaceMeshType m_type;
	private SurfaceMeshElementOrder m_elementOrder;
	private SurfaceMeshShape m_shape;
	private LANRITORSurfaceMeshSpacing m_spacing;
	private bool m_isIrregularMesh;
	/// <summary>
	/// -1 marks that no irregular size was given; only the irregular constructor replaces it.
	/// </summary>
	private double m_irregularMeshElementSize = -1.0;
	/// <summary>
	/// Constructs a BIM Model Surface Mesh.
	/// </summary>
	/// <param name="name">
	/// The model's unique name.
	/// </param>
	/// <param name="type">
	/// The surface mesh type.
	/// </param>
	/// <param name="shape">
	/// The surface mesh shape.
	/// </param>
	/// <param name="elementOrder">
	/// Specifies the order of the mesh (e.g. whether first or second-order nodes are generated).
	/// </param>
	/// <param name="spacing">
	/// Specifies the surface mesh spacing arguments or NULL to use the default spacing settings.
	/// </param>
	public LANRITORSurfaceMesh(string name, SurfaceMeshType type, SurfaceMeshShape shape,
	    SurfaceMeshElementOrder elementOrder, LANRITORSurfaceMeshSpacing spacing = null) : base(name)
	{
		// Validation runs before any field is set, so an invalid combination never yields a
		// half-built mesh.
		checkLANRITORRestrictions(type, shape, elementOrder);
		m_type = type;
		m_shape = shape;
		m_elementOrder = elementOrder;
		// A null spacing falls back to the shared default, so the spacing is only null after the
		// irregular constructor.
		m_spacing = (spacing == null) ? m_defaultSpacing : spacing;
	}

	/// <summary>
	/// Constructs a BIM Model Surface Mesh.
	/// </summary> 
	/// <param name="name">
	/// The model's unique name.
	/// </param> 
	/// <param name="type">
	/// The surface mesh type.
	/// </param> 
	/// <param name="shape">
	/// The surface mesh shape.
	/// </param> 
	/// <param name="elementOrder">
	/// Specifies the order of the mesh (e.g. whether first or second-order nodes are generated).
	/// </param> 
	/// <param name="irregularMeshElementSize">
	/// Specifies the element size of the irregular mesh or 0 to define the fixed element size automatically.
	/// </param> 
	public LANRITORSurfaceMesh(string name, SurfaceMeshType type, SurfaceMeshShape shape,
	    SurfaceMeshElementOrder elementOrder, double irregularMeshElementSize) : base(name)
	{
		checkLANRITORRestrictions(type, shape, elementOrder);

		m_type = type;
		m_shape = shape;
		m_elementOrder = elementOrder;
		// The irregular constructor leaves spacing null; Equals, GetHashCode and ToString all cope
		// with that.
		m_isIrregularMesh = true;
		// The type, shape and order are already stored when this throws, but the object is
		// discarded with the exception.
		if (irregularMeshElementSize < 0)
		{
			throw new RestrictedByLANRITORException("Irregular mesh size must be a positive number or 0.");
		}

		m_irregularMeshElementSize = irregularMeshElementSize;
	}

	private LANRITORSurfaceMesh(LANRITORSurfaceMesh other) : base(other.name)
	{
		m_type = other.type;
		m_shape = other.shape;
		m_elementOrder = other.elementOrder;
		// The spacing is deep-copied so the copy shares no mutable state with the original.
		m_spacing = other.spacing == null ? null : GlobalHelpers.getDeepCopy(other.spacing);
		m_isIrregularMesh = other.isIrregularMesh;
		m_irregularMeshElementSize = other.irregularMeshElementSize;
    }
	#endregion

	#region PublicMethods

	public SurfaceMeshType type => m_type;

	public SurfaceMeshElementOrder elementOrder => m_elementOrder;

	public SurfaceMeshShape shape => m_shape;

	/// <summary>
	/// Returns the abstract spacing defined for this surface mesh 
	/// </summary>
	public LANRITORSurfaceMeshSpacing spacing => m_spacing;

	/// <summary>
	/// Gets whether the surface mesh will be irregular (vary in surface mesh element dimensions) or have fixed element size.
	/// </summary>
	public bool isIrregularMesh => m_isIrregularMesh;

	/// <summary>
	/// Gets the element size of the irregular mesh or 0 to define the fixed element size automatically.
	/// </summary>
	public double irregularMeshElementSize => m_irregularMeshElementSize;

	/// <summary>
	/// Get the long name of this surface mesh type
	/// </summary>
	public string meshLongName => type.getData().LongName;

	/// <summary>
	/// Get the class name for specified surface mesh element definition.
	/// </summary>
	public string elementShortName => getElementShortName();
	 #endregion

	#region IEquatable override implementation

		public bool Equals(LANRITORSurfaceMesh other)
		{
			// base.Equals compares only names; the remaining terms add every mesh setting, and the
			// spacing comparer handles null on either side.
			return base.Equals(other) && elementOrder == other.elementOrder && shape == other.shape && type == other.type
			       && EqualityComparer<LANRITORSurfaceMeshSpacing>.Default.Equals(spacing, other.spacing)
			       && isIrregularMesh == other.isIrregularMesh
			       && MathHelpers.isEqual(irregularMeshElementSize, other.irregularMeshElementSize, MathHelpers.DefaultAbsoluteTolerance, MathHelpers.DefaultRelativeTolerance);
		}

		public override bool Equals(object obj)
		{
			if (!(obj is LANRITORSurfaceMesh obj2))
			{
				return false;
			}

			return Equals(obj2);
		}

		public override int GetHashCode()
		{
			// A null spacing adds 0, matching the null-tolerant spacing comparison in Equals.
			return base.GetHashCode() + (elementOrder.GetHashCode() * 31 + shape.GetHashCode() * 31 +
			                             type.GetHashCode() * 31 + (spacing?.GetHashCode() ?? 0) * 31) +
			       isIrregularMesh.GetHashCode() * 31 + MathHelpers.round(irregularMeshElementSize, MathHelpers.DefaultRelativeTolerance).GetHashCode() * 31;
		}
	#endregion

	#region PrivateMethods

		private void checkLANRITORRestrictions(SurfaceMeshType type, SurfaceMeshShape shape,
			SurfaceMeshElementOrder elementOrder)
		{
			// Allowed orders and shapes come from the attribute on the mesh type enum value.
			if (!getAllowedElementOrdersFor(type).Contains(elementOrder))
			{
				throw new RestrictedByLANRITORException(
					$"Surface mesh of type {type} is not allowed an element order of {elementOrder}.");
			}

			if (!getAllowedShapesFor(type).Contains(shape))
			{
				throw new RestrictedByLANRITORException(
					$"Surface mesh of type {type} is not allowed a shape of {shape}.");
			}
		}

		public override string ToString()
		{
			string result =
				$"{meshLongName}/{shape}/{elementOrder} ({elementShortName}) Spacing:{spacing}";
			if (isIrregularMesh)
			{
				result += $" Irregular Sz:{irregularMeshElementSize}";
			}
			else
			{
				result += " Regular";
			}

			return result;
		}

		public object deepCopy()
		{
			return new LANRITORSurfaceMesh(this);
		}

		private string getElementShortName()
		{
			LANRITORSurfaceMeshDataAttribute data = type.getData();

			// The name table is laid out row by row, one row per allowed shape and one column per
			// allowed order.
			int idx1 = Array.IndexOf(data.AllowedShapes, shape);
			if (idx1 < 0)
			{
				throw new InvalidOperationException(
					"The shape defined in this surface mesh is not specified in the allowed shapes for this type.");
			}

			int idx2 = Array.IndexOf(data.AllowedElementOrders, elementOrder);
			if (idx2 < 0)
			{
				throw new InvalidOperationException(
					"The element order defined in this surface mesh is not specified in the allowed element orders for this type.");
			}

			// For example, with 2 allowed orders, shape index 1 and order index 0 select entry 1 ×
			// 2 + 0 = 2.
			int index = idx1 * data.AllowedElementOrders.Length + idx2;
			if (index > data.ShortElementNames.Length - 1)
			{
				throw new InvalidOperationException(
					"The short element names do not contain an entry for this element order for this type.");
			}

			return data.ShortElementNames[index];
		}
		#endregion
	}
