/*
 * Describes a lipped channel cross-section by five dimensions and turns them into a closed planar
 * outline. The public constructor records width B, depth D, thickness t, lip length L and corner
 * radius r as section parameters. The private copy constructor, reached through deepCopy, rebuilds
 * an instance from another one's parameters and type string. getSectionGeometry reads the
 * parameters back and builds an ordered, end-to-end chain of lines and arcs, which it wraps in a
 * curve loop and then a planar surface.
 */
using System.Collections.Generic;
using BIMExport.Common.Enums;
using BIMExport.Geometry;
using BIMExport.LANRITORGeometry;

namespace BIMExport.LANRITORModelObjects
{
	public class LANRITORParametricSectionCLipped : LANRITORParametricSection
	{
		/// <summary>
		/// r defaults to 0.0, which makes getSectionGeometry draw every corner square.
		/// </summary>
		public LANRITORParametricSectionCLipped(string name, double B, double D, double t, double L, double r = 0.0) : base(name)
		{
			m_typeString = "C (Lipped)";
			addSectionParameter(LANRITORParametricSectionParameterType.B, B);
			addSectionParameter(LANRITORParametricSectionParameterType.D, D);
			addSectionParameter(LANRITORParametricSectionParameterType.t, t);
			addSectionParameter(LANRITORParametricSectionParameterType.L, L);
			addSectionParameter(LANRITORParametricSectionParameterType.r, r);
		}

		/// <summary>
		/// Used only by deepCopy: the name goes to the base constructor, and the parameters and
		/// type string are taken from other, so the copy yields the same geometry as the source.
		/// </summary>
		private LANRITORParametricSectionCLipped(LANRITORParametricSectionCLipped other) : base(other.name)
		{
			copyParameters(other);
			m_typeString = other.typeString;
		}

		public override object deepCopy() 
		{
			return new LANRITORParametricSectionCLipped(this);
		}

		public override BIMExport.LANRITORGeometry.LANRITORPlanarSurface getSectionGeometry()
		{
			double B = getSectionParameterValue(LANRITORParametricSectionParameterType.B);
			double D = getSectionParameterValue(LANRITORParametricSectionParameterType.D);
			double t = getSectionParameterValue(LANRITORParametricSectionParameterType.t);
			double r = getSectionParameterValue(LANRITORParametricSectionParameterType.r);
			double L = getSectionParameterValue(LANRITORParametricSectionParameterType.L);

			// The outline lies in the plane z = 0 with its top-left outer corner at the origin.
			// The web runs along x from 0 to t, the flanges reach x = B at y = 0 and y = -D, and
			// the lips hang from the flange tips between x = B - t and B, so every y is zero or
			// negative.
			List<LANRITORCurve> curves;

			// Any positive r rounds the four flange-to-web and flange-to-lip bends; zero or a
			// negative r falls to the square-cornered branch.
			if (r > 0.0)
			{
				// Twenty curves are traced clockwise from (t + r, 0). Each outer bend is an arc of
				// radius t + r with normal -Z, and each inner bend is an arc of radius r with
				// normal +Z about the same centre, so the wall stays t thick. The four lip-end
				// corners stay square. For B = 100, D = 200, t = 5, L = 20, r = 5, the first arc
				// runs from (90, 0) to (100, -10) about (90, -10). The straight lip faces have
				// positive length only when L > t + r.
				curves = new List<LANRITORCurve>{
					new LANRITORLine(new LANRITORPoint(t + r, 0.0, 0.0), new LANRITORPoint(B - t - r, 0.0, 0.0)),
					new LANRITORArc(new LANRITORPoint(B - t - r, 0.0, 0.0), new LANRITORPoint(B, -t - r, 0.0), new LANRITORPoint(B - t - r, -t - r, 0.0), t + r, -Vector3d.getZ(), LANRITORArc.ArcType.Undefined),
					new LANRITORLine(new LANRITORPoint(B, -t - r, 0.0), new LANRITORPoint(B, -L, 0.0)),
					new LANRITORLine(new LANRITORPoint(B, -L, 0.0), new LANRITORPoint(B - t, -L, 0.0)),
					new LANRITORLine(new LANRITORPoint(B - t, -L, 0.0), new LANRITORPoint(B - t, -t - r, 0.0)),
					new LANRITORArc(new LANRITORPoint(B - t, -t - r, 0.0), new LANRITORPoint(B - t - r, -t, 0.0), new LANRITORPoint(B - t - r, -t - r, 0.0), r, Vector3d.getZ(), LANRITORArc.ArcType.Undefined),
					new LANRITORLine(new LANRITORPoint(B - t - r, -t, 0.0), new LANRITORPoint(t + r, -t, 0.0)),
					new LANRITORArc(new LANRITORPoint(t + r, -t, 0.0), new LANRITORPoint(t, -t - r, 0.0), new LANRITORPoint(t + r, -t - r, 0.0), r, Vector3d.getZ(), LANRITORArc.ArcType.Undefined),
					new LANRITORLine(new LANRITORPoint(t, -t - r, 0.0), new LANRITORPoint(t, -D + t + r, 0.0)),
					new LANRITORArc(new LANRITORPoint(t, -D + t + r, 0.0), new LANRITORPoint(t + r, -D + t, 0.0), new LANRITORPoint(t + r, -D + t + r, 0.0), r, Vector3d.getZ(), LANRITORArc.ArcType.Undefined),
					new LANRITORLine(new LANRITORPoint(t + r, -D + t, 0.0), new LANRITORPoint(B - t - r, -D + t, 0.0)),
					new LANRITORArc(new LANRITORPoint(B - t - r, -D + t, 0.0), new LANRITORPoint(B - t, -D + t + r, 0.0), new LANRITORPoint(B - t - r, -D + t + r, 0.0), r, Vector3d.getZ(), LANRITORArc.ArcType.Undefined),
					new LANRITORLine(new LANRITORPoint(B - t, -D + t + r, 0.0), new LANRITORPoint(B - t, -D + L, 0.0)),
					new LANRITORLine(new LANRITORPoint(B - t, -D + L, 0.0), new LANRITORPoint(B, -D + L, 0.0)),
					new LANRITORLine(new LANRITORPoint(B, -D + L, 0.0), new LANRITORPoint(B, -D + t + r, 0.0)),
					new LANRITORArc(new LANRITORPoint(B, -D + t + r, 0.0), new LANRITORPoint(B - t - r, -D, 0.0), new LANRITORPoint(B - t - r, -D + t + r, 0.0), t + r, -Vector3d.getZ(), LANRITORArc.ArcType.Undefined),
					new LANRITORLine(new LANRITORPoint(B - t - r, -D, 0.0), new LANRITORPoint(t + r, -D, 0.0)),
					new LANRITORArc(new LANRITORPoint(t + r, -D, 0.0), new LANRITORPoint(0.0, -D + t + r, 0.0), new LANRITORPoint(t + r, -D + t + r, 0.0), t + r, -Vector3d.getZ(), LANRITORArc.ArcType.Undefined),
					new LANRITORLine(new LANRITORPoint(0.0, -D + t + r, 0.0), new LANRITORPoint(0.0, -t - r, 0.0)),
					new LANRITORArc(new LANRITORPoint(0.0, -t - r, 0.0), new LANRITORPoint(t + r, 0.0, 0.0), new LANRITORPoint(t + r, -t - r, 0.0), t + r, -Vector3d.getZ(), LANRITORArc.ArcType.Undefined)
				};
			}
			else
			{
				// Twelve lines trace the same clockwise path from the origin with every corner
				// square; the lip faces point the intended way only when L > t.
				curves = new List<LANRITORCurve>{
					new LANRITORLine(new LANRITORPoint(0.0, 0.0, 0.0), new LANRITORPoint(B, 0.0, 0.0)),
					new LANRITORLine(new LANRITORPoint(B, 0.0, 0.0), new LANRITORPoint(B, -L, 0.0)),
					new LANRITORLine(new LANRITORPoint(B, -L, 0.0), new LANRITORPoint(B - t, -L, 0.0)),
					new LANRITORLine(new LANRITORPoint(B - t, -L, 0.0), new LANRITORPoint(B - t, -t, 0.0)),
					new LANRITORLine(new LANRITORPoint(B - t, -t, 0.0), new LANRITORPoint(t, -t, 0.0)),
					new LANRITORLine(new LANRITORPoint(t, -t, 0.0), new LANRITORPoint(t, -D + t, 0.0)),
					new LANRITORLine(new LANRITORPoint(t, -D + t, 0.0), new LANRITORPoint(B - t, -D + t, 0.0)),
					new LANRITORLine(new LANRITORPoint(B - t, -D + t, 0.0), new LANRITORPoint(B - t, -D + L, 0.0)),
					new LANRITORLine(new LANRITORPoint(B - t, -D + L, 0.0), new LANRITORPoint(B, -D + L, 0.0)),
					new LANRITORLine(new LANRITORPoint(B, -D + L, 0.0), new LANRITORPoint(B, -D, 0.0)),
					new LANRITORLine(new LANRITORPoint(B, -D, 0.0), new LANRITORPoint(0.0, -D, 0.0)),
					new LANRITORLine(new LANRITORPoint(0.0, -D, 0.0), new LANRITORPoint(0.0, 0.0, 0.0))
				};
			}
			// Curve order matters: each curve starts where the previous one ends, and the last
			// ends where the first starts, so the chain closes.
			return new LANRITORPlanarSurface(LANRITORPlanarCurveLoop.create(curves));
		}
	}
}
