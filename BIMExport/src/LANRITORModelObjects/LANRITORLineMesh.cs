/*
 * Describes a line mesh made of a mesh type, an element order, a spacing and optional end
 * conditions at each end. All per-type rules come from the LANRITORLineMeshDataAttribute attached
 * to each LineMeshType member, read through getData. These rules cover the allowed element orders,
 * whether the type takes end conditions or a beta angle, its long and short names, and whether it
 * is the default for an analysis category. The constructor checks these rules before storing
 * anything and then fills in defaults. The resulting mesh offers read-only properties, value
 * equality, a text form and a deep copy.
 */
namespace BIMExport.LANRITORModelObjects
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using BIMExport.Common;

    public static class LineMeshExtensions
    {
        /// <summary>
        /// Reads the data attribute on the given enum member through getAttribute; the static rule
        /// queries and the name properties of LANRITORLineMesh all go through this call.
        /// </summary>
        public static LANRITORLineMeshDataAttribute getData(this LineMeshType value)
        {
            return value.getAttribute<LANRITORLineMeshDataAttribute>();
        }
    }
    
    public sealed class LANRITORLineMesh : LANRITORMesh, IEquatable<LANRITORLineMesh>, Copyable
    {
        /// <summary>
        /// Returns the first type, in the order Enum.GetValues yields them, whose attribute covers
        /// the category and is marked as its default, or None if no type qualifies.
        /// </summary>
        public static LineMeshType getDefaultTypeForAnalysisCategory( LANRITORAnalysisCategory category )
        {
            foreach ( var type in Enum.GetValues( typeof( LineMeshType ) ) )
            {
                var attribs = ((LineMeshType)type).getData();
                // HasFlag is true when every bit set in category is also set in AnalysisCategory,
                // so a category with no bits set matches every type and only IsCategoryDefault
                // decides.
                if ( attribs.AnalysisCategory.HasFlag( category ) &&
                    attribs.IsCategoryDefault )
                {
                    return (LineMeshType)type;
                }
            }
            
            return LineMeshType.None;
        }
        
        public static LineMeshElementOrder[] getAllowedElementOrdersFor( LineMeshType type )
        {
            var attribs = type.getData();
            return attribs.AllowedElementOrders;
        }

        public static bool allowsEndConditions( LineMeshType type ) 
        {
            var attribs = type.getData();
            return attribs.AllowsEndConditions;
        }

        public static bool allowsBetaAngle( LineMeshType type ) 
        {
            var attribs = type.getData();
            return attribs.AllowsBetaAngle;
        }
        
        /// <summary>
        /// The restriction check runs first, so an invalid combination throws
        /// RestrictedByLANRITORException before any field is set.
        /// </summary>
        public LANRITORLineMesh( string name, LineMeshType type, LineMeshElementOrder elementOrder, 
            LANRITORLineMeshSpacing spacing = null, LANRITORLineMeshEndConditions startEndConditions = null,
            LANRITORLineMeshEndConditions endEndConditions = null ) : base( name )
        {
            checkLANRITORRestrictions( type, elementOrder, startEndConditions, endEndConditions );

            m_type = type;
            m_elementOrder = elementOrder;
            // A null spacing is replaced by the shared static default, so meshes built without a
            // spacing all reference the same instance until deep-copied.
            m_spacing = (spacing == null) ? m_defaultSpacing : spacing;

            // When the type disallows end conditions, both ends stay null, and the check above has
            // already thrown if either was supplied. When they are allowed, a missing end becomes
            // fully fixed, so both ends are then non-null.
            if( allowsEndConditions( m_type ) )
            {
                if ( startEndConditions == null )
                {
                    m_startEndConditions = LANRITORLineMeshEndConditions.getFullyFixed();
                }
                else
                {
                    m_startEndConditions = startEndConditions;
                }

                if ( endEndConditions == null )
                {
                    m_endEndConditions = LANRITORLineMeshEndConditions.getFullyFixed();
                }
                else
                {
                    m_endEndConditions = endEndConditions;
                }
            }
        }

        /// <summary>
        /// True when any entry at either end is not Fixed.
        /// </summary>
        public bool hasActiveReleases
        {
            get { return _hasActiveReleases(); }
        }

        public LineMeshType type
        {
            get { return m_type; }
        }

        public LineMeshElementOrder elementOrder
        {
            get { return m_elementOrder; }
        }

        public LANRITORLineMeshSpacing spacing
        {
            get { return m_spacing; }
        }

        public LANRITORLineMeshEndConditions startEndConditions
        {
            get { return m_startEndConditions; }
        }

        public LANRITORLineMeshEndConditions endEndConditions
        {
            get { return m_endEndConditions; }
        }

        public string elementShortName
        {
            get { return getElementShortName(); }
        }

        public string meshLongName
        {
            get { return type.getData().LongName; }
        }

        private string getElementShortName()
        {
            var attribs = type.getData();

            // AllowedElementOrders and ShortElementNames are parallel arrays, so the position of
            // the order in the first picks the name in the second. For example, with allowed
            // orders {X, Y} and a mesh using Y, the index is 1 and the second short name is
            // returned.
            var elementIndex =
                Array.IndexOf( attribs.AllowedElementOrders, elementOrder );

            // The constructor already rejects orders outside the allowed list, so this fires only
            // if the attribute data and the stored order disagree.
            if( elementIndex < 0 )
            {
                throw new InvalidOperationException( "The element order defined in this line mesh is not specified " +
                                                     "in the allowed element orders for this type.");
            }

            // Guards a names array shorter than the allowed-orders array; with two allowed orders
            // and a single name, index 1 lands here.
            if ( elementIndex > attribs.ShortElementNames.Length - 1 )
            {
                throw new InvalidOperationException(
                    "The short element names do not contain an entry for this element order for this type." );
            }

            return attribs.ShortElementNames[elementIndex];
        }

        /// <summary>
        /// Both end conditions go through the default comparer so null ends compare equal to null
        /// ends, while spacing is called directly because the constructor substitutes the default
        /// for a null spacing.
        /// </summary>
        public bool Equals(LANRITORLineMesh other)
        {
            return 
                base.Equals(other) &&
                EqualityComparer<LANRITORLineMeshEndConditions>.Default.Equals(m_startEndConditions, other.startEndConditions) &&
                EqualityComparer<LANRITORLineMeshEndConditions>.Default.Equals(m_endEndConditions, other.endEndConditions) && 
                this.elementOrder == other.elementOrder &&
                this.type == other.type &&
                this.spacing.Equals(other.spacing);
        }

        public override bool Equals(object obj)
        {
            var other = obj as LANRITORLineMesh;

            if (other == null)
            {
                return false;
            }
            
            return this.Equals(other);
        }

        /// <summary>
        /// Each member term is weighted by 31 and summed, and null end conditions contribute 0.
        /// Because both ends share the same weight, a mesh and one with its start and end
        /// conditions swapped hash alike, while Equals still tells them apart.
        /// </summary>
        public override int GetHashCode()
        {
            return base.GetHashCode() +
                (elementOrder.GetHashCode() * 31) +
                (type.GetHashCode() * 31) +
                (spacing.GetHashCode() * 31) +
                ((m_startEndConditions?.GetHashCode() ?? 0) * 31) +
                ((m_endEndConditions?.GetHashCode() ?? 0) * 31);
        }

        /// <summary>
        /// A null end or an empty condition array counts as having no releases; the first non-Fixed
        /// entry found at either end returns true.
        /// </summary>
        private bool _hasActiveReleases()
        {
            if ( m_startEndConditions != null )
            {
                for ( int i = 0; i < m_startEndConditions.endConditionTypes.Length; i++ )
                {
                    if ( m_startEndConditions.endConditionTypes[i] != EndConditionType.Fixed )
                    {
                        return true;
                    }
                }
            }

            if ( m_endEndConditions != null )
            {
                for ( int i = 0; i < m_endEndConditions.endConditionTypes.Length; i++ )
                {
                    if ( m_endEndConditions.endConditionTypes[i] != EndConditionType.Fixed )
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Enforces three rules in order: the element order must be one the type allows, end
        /// conditions may be supplied only if the type allows them, and spring and partially fixed
        /// types may not be mixed.
        /// </summary>
        private void checkLANRITORRestrictions( LineMeshType type, LineMeshElementOrder elementOrder,
            LANRITORLineMeshEndConditions start, LANRITORLineMeshEndConditions end )
        {
            var allowedOrders = getAllowedElementOrdersFor( type );
            if ( !allowedOrders.Contains( elementOrder ) )
            {
                throw new RestrictedByLANRITORException( string.Format(
                    "Line mesh of type {0} is not allowed an element order of {1}.", type, elementOrder ) );
            }

            if( start != null || end != null )
            {
                if( !allowsEndConditions( type ) ) 
                {
                    throw new RestrictedByLANRITORException( string.Format(  
                        "Line mesh of type {0} is not allowed to have end conditions.", type ) );
                }
            }

            // The counts run across both ends together, so mixing is rejected even between ends. A
            // start with one Spring and an end with one PartiallyFixed gives counts 1 and 1 and
            // throws, while Spring at both ends passes.
            int springCount = 0;
            int partiallyFixedCount = 0;
            if ( start != null )
            {
                for ( int idot = 0; idot < start.endConditionTypes.Length; idot++ )
                {
                    if ( start.endConditionTypes[idot] == EndConditionType.Spring )
                    { ++springCount; }
                    else if ( start.endConditionTypes[idot] == EndConditionType.PartiallyFixed )
                    { ++partiallyFixedCount; }
                }
            }
            if ( end != null )
            {
                for ( int idot = 0; idot < end.endConditionTypes.Length; idot++ )
                {
                    if ( end.endConditionTypes[idot] == EndConditionType.Spring )
                    { ++springCount; }
                    else if ( end.endConditionTypes[idot] == EndConditionType.PartiallyFixed )
                    { ++partiallyFixedCount; }
                }
            }

            if (springCount > 0 && partiallyFixedCount > 0)
            {
                throw new RestrictedByLANRITORException( "Definition of a line mesh cannot include both spring and partial fixity types." );
            }
        }

        public override string ToString()
        {
            // Builds text of the form long name/order (short name) Spacing:..., then appends RelA
            // and RelB for each end that is present; elementShortName can throw
            // InvalidOperationException, so this method can too.
            string mesh = string.Format("{0}/{1} ({2}) Spacing:{3}", meshLongName,
                elementOrder.ToString(), elementShortName, spacing.ToString());

            if( startEndConditions != null )
            {
                mesh += string.Format(" RelA:{0}", startEndConditions.ToString());
            }

            if ( endEndConditions != null )
            {
                mesh += string.Format(" RelB:{0}", endEndConditions.ToString());
            }

            return mesh;
        }
        /// <summary>
        /// The spacing is always deep-copied, and the end conditions only when present, so a copy
        /// shares no mutable sub-objects with its source. The copy skips checkLANRITORRestrictions
        /// because the source already passed it.
        /// </summary>
        private LANRITORLineMesh( LANRITORLineMesh other ) : base(other.name)
        {
            m_type = other.type;
            m_elementOrder = other.elementOrder;
            m_spacing = GlobalHelpers.getDeepCopy( other.spacing );
            
            if(other.startEndConditions != null)
            { m_startEndConditions = GlobalHelpers.getDeepCopy( other.startEndConditions ); }
            
            if(other.endEndConditions != null)
            { m_endEndConditions = GlobalHelpers.getDeepCopy( other.endEndConditions ); }    
        }
        
        /// <summary>
        /// Fulfils Copyable through the private copy constructor and returns the copy as object, so
        /// callers must cast it.
        /// </summary>
        public object deepCopy()
        {
            return new LANRITORLineMesh( this );
        }

        private LineMeshType m_type;
        private LineMeshElementOrder m_elementOrder;
        private LANRITORLineMeshSpacing m_spacing;
        /// <summary>
        /// Both end fields are null only when the type disallows end conditions; otherwise each
        /// holds either the supplied conditions or a fully fixed default.
        /// </summary>
        private LANRITORLineMeshEndConditions m_startEndConditions;
        private LANRITORLineMeshEndConditions m_endEndConditions;

        private static readonly LANRITORLineMeshSpacing m_defaultSpacing = LANRITORLineMeshSpacing.DefaultDivisions;
    }
}
