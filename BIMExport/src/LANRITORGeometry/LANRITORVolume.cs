/*
 * Represents a solid as a list of boundary surfaces. The volume offers comparison, hashing,
 * traversal of nested geometry, deduplicated edges and vertices, and in-place translation, all
 * delegated to those surfaces. Equality ignores surface order, and the hash is an
 * order-independent sum to match.
 */
using System.Collections.Generic;
using System.Linq;
using BIMExport.Geometry;
using BIMExport.LANRITORModelObjects;
using BIMExport.Logging;

namespace BIMExport.LANRITORGeometry
{
		public class LANRITORVolume : ILPIGeometry
		{
				/// <summary>
				/// Builds six axis-aligned faces: an XY square and a copy moved up by length along
				/// Z, then XZ and YZ squares with copies moved along Y and X. For example, origin 0
				/// and length 2 put the top face at z = 2.
				/// </summary>
				public static LANRITORVolume createCube(LANRITORPoint origin, double length)
				{
						// generate faces
						var vertices = new[]
								{
										origin,
										origin + Vector3d.getX() * length,
										origin + Vector3d.getX() * length + Vector3d.getY() * length,
										origin + Vector3d.getY() * length
								};

						LANRITORSurface face1 = LANRITORPlanarSurface.fromPoints(vertices);

						LANRITORSurface face2 = LANRITORPlanarSurface.fromPoints(vertices);
						face2.translate(Vector3d.getZ() * length);

						// y
						var vertices2 = new[]
								{
										origin,
										origin + Vector3d.getX() * length,
										origin + Vector3d.getX() * length + Vector3d.getZ() * length,
										origin + Vector3d.getZ() * length
								};
						LANRITORSurface face3 = LANRITORPlanarSurface.fromPoints(vertices2);

						LANRITORSurface face4 = LANRITORPlanarSurface.fromPoints(vertices2);
						face4.translate(Vector3d.getY() * length);

						// x
						var vertices3 = new[]
								{
										origin,
										origin + Vector3d.getY() * length,
										origin + Vector3d.getY() * length + Vector3d.getZ() * length,
										origin + Vector3d.getZ() * length
								};
						LANRITORSurface face5 = LANRITORPlanarSurface.fromPoints(vertices3);

						LANRITORSurface face6 = LANRITORPlanarSurface.fromPoints(vertices3);
						face6.translate(Vector3d.getX() * length);

						return new LANRITORVolume(new List<LANRITORSurface> { face1, face2, face3, face4, face5, face6 });
				}

				/// <summary>
				/// Stores the caller's list reference, so later changes to that list show through
				/// this volume.
				/// </summary>
				public LANRITORVolume(List<LANRITORSurface> boundarySurfaces)
				{
						m_boundaries = boundarySurfaces;
				}

				public IEnumerable<LANRITORSurface> boundarySurfaces => m_boundaries;

				public bool coincidesWith(ILPIGeometry other)
				{
						return Equals(other);
				}

				/// <summary>
				/// Each of this volume's surfaces must coincide with some surface of the other
				/// volume. The order of surfaces does not matter.
				/// </summary>
				public override bool Equals(object obj)
				{
						if (!(obj is LANRITORVolume to))
						{
								return false;
						}

						foreach (var surface in boundarySurfaces)
						{
								if (!to.boundarySurfaces.Any(s => s.coincidesWith(surface)))
								{
										return false;
								}
						}

						return true;
				}

				/// <summary>
				/// The per-surface hashes are added, so the result does not depend on surface
				/// order.
				/// </summary>
				public override int GetHashCode()
				{
						var hc = 17;
						foreach (var surface in boundarySurfaces)
						{
								hc += surface.GetHashCode() * 31;
						}

						return hc;
				}

				/// <summary>
				/// Yields the geometry of every surface first and the volume itself last.
				/// </summary>
				public IEnumerable<ILPIGeometry> getGeometry()
				{
						foreach (var surface in boundarySurfaces)
						{
								foreach (var geo in surface.getGeometry())
								{
										yield return geo;
								}
						}

						yield return this;
				}

				public IEnumerable<LANRITORCurve> getEdges()
				{
						// A surface with no outer loop adds nothing. The hash set merges edges
						// shared by adjacent faces according to their Equals and GetHashCode.
						return boundarySurfaces.SelectMany(s => s.outerLoop?.getCurves() ?? new List<LANRITORCurve>()).ToHashSet();
				}

				public IEnumerable<LANRITORPoint> getVertices()
				{
						return boundarySurfaces.SelectMany(s => s.outerLoop?.getPoints() ?? new List<LANRITORPoint>()).ToHashSet();
				}

				public void translate(Vector3d v)
				{
						foreach (var surface in boundarySurfaces)
						{
								surface.translate(v);
						}
				}

				private List<LANRITORSurface> m_boundaries;
		}
}
