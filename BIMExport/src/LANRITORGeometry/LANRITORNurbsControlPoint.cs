/*
 * Holds a NURBS control point as a position plus a weight, with equality and hashing that allow
 * for floating-point tolerance. The position is a deep copy of the caller's point, so it is
 * separate from the caller's object.
 */
using System;
using BIMExport.Geometry;
using BIMExport.Logging;
using BIMExport.LANRITORModelObjects;

namespace BIMExport.LANRITORGeometry
{
		public sealed class LANRITORNurbsControlPoint : IEquatable<LANRITORNurbsControlPoint>, Copyable
		{
				/// <summary>
				/// The weight defaults to 1.0, which is an unweighted control point.
				/// </summary>
				public LANRITORNurbsControlPoint(LANRITORPoint point, double weight = 1.0)
				{
						this.point = GlobalHelpers.getDeepCopy(point);
						this.weight = weight;
				}

				public LANRITORPoint point { get; }

				public double weight { get; }

				public object deepCopy()
				{
						return new LANRITORNurbsControlPoint(new LANRITORPoint(point), weight);
				}

				public bool Equals(LANRITORNurbsControlPoint other)
				{
						return point.Equals(other.point)
									 && MathHelpers.isEqual(weight, other.weight);
				}

				public override bool Equals(object obj)
				{
						if (!(obj is LANRITORNurbsControlPoint to))
						{
								return false;
						}

						return Equals(to);
				}

				public override int GetHashCode()
				{
						// The weight is rounded so that weights equal within tolerance give the
						// same hash.
						return 17 + point.GetHashCode() * 31 + MathHelpers.round(weight).GetHashCode() * 31;
				}

				/// <summary>
				/// Mutates the owned point in place, even though the property itself is read-only.
				/// </summary>
				internal void translate(Vector3d v)
				{
						point.translate(v);
				}
		}
}
