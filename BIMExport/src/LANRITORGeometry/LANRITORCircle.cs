/*
 * Models a full circle as a closed arc whose start and end are the same point, found by moving
 * from the centre along the normalised in-plane vector by the radius. The circle keeps that
 * in-plane vector so that reversing or copying it rebuilds the same start point. Parameters run
 * from 0 to 1 around the circle, with 0 and 1 both at the start point, and positions are measured
 * as angles about the plane normal.
 */
using System;
using BIMExport.Geometry;
using BIMExport.Logging;

namespace BIMExport.LANRITORGeometry
{
		public class LANRITORCircle : LANRITORArc
		{
				/// <summary>
				/// Centre at the origin, radius 1, in-plane X and normal Z, so the start point is
				/// (1, 0, 0).
				/// </summary>
				public static LANRITORCircle getUnitCircle()
				{
						return create(new LANRITORPoint(0.0, 0.0, 0.0), 1.0, new Vector3d(1.0, 0.0, 0.0),
								new Vector3d(0.0, 0.0, 1.0));
				}

				/// <summary>
				/// The public argument order is (inPlane, normal), but the private constructor
				/// takes (normal, inPlane), so the two are swapped here.
				/// </summary>
				public static LANRITORCircle create(LANRITORPoint center, double radius, Vector3d inPlane, Vector3d normal)
				{
						return new LANRITORCircle(center, radius, normal, inPlane);
				}

				/// <summary>
				/// The start and end points are built before the checks below run; the checks then
				/// reject an in-plane vector within 1E-3 of zero, or one that is not orthogonal to
				/// the normal.
				/// </summary>
				private LANRITORCircle(LANRITORPoint center, double radius, Vector3d normal, Vector3d inPlane) : base(
						center + inPlane.normalise() * radius,
						center + inPlane.normalise() * radius,
						center, radius, normal, LANRITORArc.ArcType.Undefined)
				{
						if (inPlane.isZero(1E-3))
						{
								throw new ArgumentException("In plane vector cannot be zero.", nameof(inPlane));
						}

						if (!inPlane.isOrthogonalWith(normal))
						{
								throw new ArgumentException("In plane vector and normal vectors must be orthogonal.");
						}

						m_inPlane = inPlane;
				}

				public override double length => 2.0 * Math.PI * radius;

				public Vector3d inPlane => m_inPlane;

				public double sweptAngle => 2.0 * Math.PI;

				/// <summary>
				/// A point is on the circle when its offset from the centre lies in the circle's
				/// plane and its length equals the radius within tolerance.
				/// </summary>
				public override bool contains(LANRITORPoint point)
				{
						var radius = Vector3d.fromPoints(center, point);
						return radius.liesOnPlane(m_normal, m_inPlane)
												 && MathHelpers.isEqual(radius.magnitude, this.radius);
				}

				/// <summary>
				/// The angle from the start vector to the point is measured about the normal and
				/// then scaled to [0, 1]. For example, a quarter turn of π/2 gives 0.25.
				/// </summary>
				public override double getPointParametricPosition(LANRITORPoint point)
				{
						if (contains(point))
						{
								var v = Vector3d.fromPoints(center, point);
								var startVec = Vector3d.fromPoints(center, startPoint);
								var angle = startVec.angleWith(v, m_normal);
								var pos = angle / (2.0 * Math.PI);
								return pos;
						}

						throw new InvalidOperationException("Point does not lie on the circle.");
				}

				/// <summary>
				/// Only the normal is flipped, so the reversed circle keeps the same start point
				/// and runs the other way. Equals treats the two as different.
				/// </summary>
				public override LANRITORCurve getReversed()
				{
						return new LANRITORCircle(center, radius, m_normal.reverse(), m_inPlane);
				}

				/// <summary>
				/// Moves the points in place. The in-plane vector is a direction, so it does not
				/// change.
				/// </summary>
				public override void translate(Vector3d v)
				{
						startPoint.translate(v);
						endPoint.translate(v);
						center.translate(v);
				}

				/// <summary>
				/// The angle is mapped onto the parameter, so π gives 0.5. Angles outside [0, 2π]
				/// make getPointAt throw.
				/// </summary>
				public LANRITORPoint getPointAtAngle(double angleRad)
				{
						var t = angleRad / (2.0 * Math.PI);
						return getPointAt(t);
				}

				public override LANRITORPoint getPointAt(double t)
				{
						if (t < 0d || t > 1d)
						{
								throw new ArgumentException("Parameter t must lie on the interval [0,1].");
						}

						var angleRad = 2.0 * Math.PI * t;
						// Rotates the centre-to-end vector about the plane normal by 2πt, so both
						// t = 0 and t = 1 return the start point.
						var direction = Vector3d.fromPoints(center, endPoint).rotateAround(planeNormal, angleRad)
								.normalise();
						return center + direction * radius;
				}

				public override bool Equals(object obj)
				{
						if (!(obj is LANRITORCircle to))
						{
								return false;
						}

						return startPoint.coincidesWith(to.startPoint)
									 && endPoint.coincidesWith(to.endPoint)
									 && planeNormal.coincidesWith(to.planeNormal)
									 && center.coincidesWith(to.center)
									 && MathHelpers.isEqual(radius, to.radius);
				}

				/// <summary>
				/// The radius is rounded so that radii equal within tolerance hash alike. The end
				/// point is left out because it equals the start point.
				/// </summary>
				public override int GetHashCode()
				{
						return 17 + startPoint.GetHashCode() * 31
											+ center.GetHashCode() * 31
											+ MathHelpers.round(radius).GetHashCode() * 31
											+ planeNormal.GetHashCode() * 31;
				}

				public override object deepCopy()
				{
						var inPlane = new Vector3d(this.inPlane);
						var normal = new Vector3d(planeNormal);
						return new LANRITORCircle(new LANRITORPoint(center), radius, normal, inPlane);
				}

				/// <summary>
				/// Takes the four quarter points along ±xDirection and ±yDirection, then moves each
				/// one by the radius along its tangent. This gives the corners of a square with
				/// side 2r. For the unit circle, each corner lies √2 from the centre.
				/// </summary>
				public LANRITORPlanarSurface getCircumscribedRectangle()
				{
						var firstVertex = center + xDirection.normalise() * radius;
						var secondVertex = center + yDirection.normalise() * radius;
						var thirdVertex = center - xDirection.normalise() * radius;
						var fourthVertex = center - yDirection.normalise() * radius;

						var tangent1 = getTangentAt(firstVertex);
						var tangent2 = getTangentAt(secondVertex);
						var tangent3 = getTangentAt(thirdVertex);
						var tangent4 = getTangentAt(fourthVertex);

						var regularPolygon = LANRITORPlanarSurface.fromPoints(new[]
						{
								firstVertex + tangent1.normalise() * radius,
								secondVertex + tangent2.normalise() * radius,
								thirdVertex + tangent3.normalise() * radius,
								fourthVertex + tangent4.normalise() * radius
						});

						return regularPolygon;

				}

				private Vector3d m_inPlane;
		}
}
