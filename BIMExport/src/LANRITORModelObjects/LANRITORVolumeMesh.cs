/*
 * Describes a volume mesh and validates it against per-type metadata, a
 * LANRITORVolumeMeshDataAttribute on each VolumeMeshType field, fetched by the getData extension.
 * Each public constructor first checks that the shape and element order appear in the type's
 * allowed lists, then reads the shape's OnlyIrregular flag: the spacing constructor builds a
 * regular mesh, the size constructor an irregular one, and each refuses the other case. Equality
 * and hashing cover the base name part, type, shape, element order, spacing, irregular flag and
 * element size. The short element name is looked up in the attribute's flattened shape-by-order
 * table.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using BIMExport.Common;

namespace BIMExport.LANRITORModelObjects
{
    public static class VolumeMeshExtensions
    {
        public static LANRITORVolumeMeshDataAttribute getData(this VolumeMeshType value)
        {
            return GlobalHelpers.getAttribute<LANRITORVolumeMeshDataAttribute>(value);
        }
    }

    public sealed class LANRITORVolumeMesh : LANRITORMesh, IEquatable<LANRITORVolumeMesh>, Copyable
    {
        /// <summary>
        /// Built once from LANRITORVolumeMeshSpacing.Default and shared by every regular mesh
        /// constructed without a spacing.
        /// </summary>
        private static readonly LANRITORVolumeMeshSpacing m_defaultSpacing = LANRITORVolumeMeshSpacing.Default;

        private VolumeMeshType m_type;
        private VolumeMeshElementOrder m_elementOrder;
        private VolumeMeshShape m_shape;
        private LANRITORVolumeMeshSpacing m_spacing;
        private bool m_isIrregularMesh;
        /// <summary>
        /// -1 is kept by regular meshes; irregular meshes store a value of 0 or more.
        /// </summary>
        private double m_irregularMeshElementSize = -1;

        public static VolumeMeshType getDefaultType()
        {
            // Returns the first value, in Enum.GetValues' ascending value order, whose attribute
            // has IsCategoryDefault set, and falls back to Stress when none is marked.
            foreach (var enumValue in Enum.GetValues(typeof(VolumeMeshType)))
            {
                var attribute = ((VolumeMeshType)enumValue).getData();
                if (attribute.IsCategoryDefault)
                {
                    return (VolumeMeshType)enumValue;
                }
            }
            return VolumeMeshType.Stress;
        }

        public static VolumeMeshElementOrder[] getAllowedElementOrdersFor(VolumeMeshType type)
        {
            return type.getData().AllowedElementOrders;
        }
        public static VolumeMeshShape[] getAllowedShapesFor(VolumeMeshType type)
        {
            return type.getData().AllowedShapes;
        }
        public static bool shapeAllowsRegular(VolumeMeshType type, VolumeMeshShape shape)
        {
            // OnlyIrregular is parallel to AllowedShapes, so the shape's position picks its flag:
            // shapes [S0,S1] with flags [false,true] allow a regular mesh only for S0. A shape
            // missing from the list gives index -1 and the array read throws, so the constructors
            // call checkLANRITORRestrictions before this.
            var index = Array.IndexOf(type.getData().AllowedShapes, shape);
            if (type.getData().OnlyIrregular[index])
            {
                return false;
            }
            return true;
        }

        public LANRITORVolumeMesh(string name, VolumeMeshType type, VolumeMeshShape shape, VolumeMeshElementOrder elementOrder, LANRITORVolumeMeshSpacing spacing = null) : base(name)
        {
            checkLANRITORRestrictions(type, shape, elementOrder);
            if (!shapeAllowsRegular(type, shape))
            {
                throw new RestrictedByLANRITORException($"Volume mesh type {type} shape {shape} only allows irregular mesh.");
            }

            m_type = type;
            m_shape = shape;
            m_elementOrder = elementOrder;
            // A null spacing takes the shared default instance; a given spacing is stored by
            // reference.
            m_spacing = spacing == null ? m_defaultSpacing : spacing;
        }

        public LANRITORVolumeMesh(string name, VolumeMeshType type, VolumeMeshShape shape, VolumeMeshElementOrder elementOrder, double irregularMeshElementSize) : base(name)
        {
            checkLANRITORRestrictions(type, shape, elementOrder);
            // The inverse of the regular constructor: this path is for shapes whose OnlyIrregular
            // flag is set, and it throws for any shape that permits a regular mesh.
            if (shapeAllowsRegular(type, shape))
            {
                throw new RestrictedByLANRITORException($"Volume mesh type {type} shape {shape} only allows irregular mesh.");
            }

            m_type = type;
            m_shape = shape;
            m_elementOrder = elementOrder;
            m_isIrregularMesh = true;

            // The size is checked only after the type checks; 0 is accepted and negatives throw.
            // Spacing is left null for irregular meshes.
            if (irregularMeshElementSize < 0)
            {
                throw new RestrictedByLANRITORException("Irregular mesh size must be a positive number or 0.");
            }
            m_irregularMeshElementSize = irregularMeshElementSize;
        }


        private LANRITORVolumeMesh(LANRITORVolumeMesh other) : base(other.name)
        {
            m_type = other.type;
            m_shape = other.shape;
            m_elementOrder = other.elementOrder;
            // Spacing goes through GlobalHelpers.getDeepCopy; a null spacing, as on irregular
            // meshes, stays null.
            m_spacing = other.spacing == null ? null : GlobalHelpers.getDeepCopy<LANRITORVolumeMeshSpacing>(other.spacing);
            m_isIrregularMesh = other.isIrregularMesh;
            m_irregularMeshElementSize = other.irregularMeshElementSize;
        }

        #region Properties
        public VolumeMeshType type
        {
            get { return m_type; }
        }
        public VolumeMeshElementOrder elementOrder
        {
            get { return m_elementOrder; }
        }
        public VolumeMeshShape shape
        {
            get { return m_shape; }
        }
        public LANRITORVolumeMeshSpacing spacing
        {
            get { return m_spacing; }
        }
        public bool isIrregularMesh
        {
            get { return m_isIrregularMesh; }
        }
        public double irregularMeshElementSize
        {
            get { return m_irregularMeshElementSize; }
        }
        #endregion

        public string meshLongName
        {
            get { return type.getData().LongName; }
        }
        public string elementShortName
        {
            get { return getElementShortName(); }
        }

        #region Methods
        public bool Equals(LANRITORVolumeMesh other)
        {
            // EqualityComparer.Default handles null on either side, so two irregular meshes with
            // null spacing match on that part; the element size uses MathHelpers.isEqual.
            return 
                base.Equals(other) 
                && (elementOrder == other.elementOrder) 
                && (shape == other.shape)
                && (type == other.type)
                && (EqualityComparer<LANRITORVolumeMeshSpacing>.Default.Equals(spacing, other.spacing))
                && isIrregularMesh == other.isIrregularMesh
                && MathHelpers.isEqual(irregularMeshElementSize, other.irregularMeshElementSize);
        }
        public override bool Equals(object obj)
        {
            var other = obj as LANRITORVolumeMesh;
            if (other == null) { return false; }
            return Equals(other);
        }
        public override int GetHashCode()
        {
            // Each part's hash is multiplied by 31 and added; a null spacing adds 0 and the
            // element size is passed through MathHelpers.round before hashing.
            return base.GetHashCode()
                + this.elementOrder.GetHashCode() * 31
                + this.shape.GetHashCode() * 31
                + this.type.GetHashCode() * 31 
                + (this.spacing?.GetHashCode() ?? 0) * 31
                + this.isIrregularMesh.GetHashCode() * 31
                + MathHelpers.round(this.irregularMeshElementSize).GetHashCode() * 31;
        }

        private void checkLANRITORRestrictions(VolumeMeshType type, VolumeMeshShape shape, VolumeMeshElementOrder elementOrder)
        {            
            // Element Order
            {
                // The element order is checked before the shape, so when both are wrong the order
                // error is the one reported.
                var allowed = getAllowedElementOrdersFor(type);
                if (!allowed.Contains(elementOrder))
                {
                    throw new RestrictedByLANRITORException(string.Format("Surface mesh of type {0} is not allowed an element order of {1}.", type, elementOrder));
                }
            }

            // Shape
            {
                var allowed = getAllowedShapesFor(type);
                if (!allowed.Contains(shape))
                {
                    throw new RestrictedByLANRITORException(string.Format("Surface mesh of type {0} is not allowed a shape of {1}.", type, shape));
                }
            }
        }

        public override string ToString()
        {
            var str = String.Format("{0}/{1}/{2} ({3}) Spacing:{4}", meshLongName, shape, elementOrder, elementShortName, spacing);
            // A regular mesh ends like "Spacing:Automatic allowTransPattern: False Regular"; an
            // irregular mesh has an empty spacing slot, since its spacing is null, and ends with "
            // Irregular Sz:" and the size.
            if (isIrregularMesh)
            {
                str += " Irregular Sz:" + irregularMeshElementSize;
            }
            else
            {
                str += " Regular";
            }
            return str;
        }

        public object deepCopy()
        {
            return new LANRITORVolumeMesh(this);
        }
        #endregion

        private string getElementShortName()
        {
            var attribute = this.type.getData();
            // ShortElementNames is read shape-major: index = shapeIndex * order count +
            // orderIndex. With 2 shapes and 3 orders, shape 1 with order 2 gives 1*3+2 = 5, the
            // last of 6 names.
            var shapeIndex = Array.IndexOf(attribute.AllowedShapes, this.shape);
            if (shapeIndex < 0)
            {
                throw new InvalidOperationException("The shape defined in this surface mesh is not specified in the allowed shapes for this type.");
            }
            var elementOrderIndex = Array.IndexOf(attribute.AllowedElementOrders, this.elementOrder);
            if (elementOrderIndex < 0)
            {
                throw new InvalidOperationException("The element order defined in this surface mesh is not specified in the allowed element orders for this type.");
            }
            var compoundIndex = shapeIndex * attribute.AllowedElementOrders.Length + elementOrderIndex;
            // Upper bound check on the flattened index before it is used.
            if (compoundIndex > attribute.ShortElementNames.Length - 1)
            {
                throw new InvalidOperationException("The short element names do not contain an entry for this element order for this type.");
            }
            return attribute.ShortElementNames[compoundIndex];
        }
    }
}
