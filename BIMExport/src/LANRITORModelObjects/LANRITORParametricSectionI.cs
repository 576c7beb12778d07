using System.Collections.Generic;
using BIMExport.Common.Enums;
using BIMExport.Geometry;
using BIMExport.LANRITORGeometry;

namespace BIMExport.LANRITORModelObjects
{
	public class LANRITORParametricSectionI : LANRITORParametricSection
	{
		/// <summary>
		/// r defaults to 0.0, which gives square web-to-flange corners.
		/// </summary>
		public LANRITORParametricSectionI(string name, double B, double D, double tf, double tw, double r = 0.0) : base(name)
		{
			m_typeString = "I";
			addSectionParameter(LANRITORParametricSectionParameterType.B, B);
			addSectionParameter(LANRITORParametricSectionParameterType.D, D);
			addSectionParameter(LANRITORParametricSectionParameterType.tf, tf);
			addSectionParameter(LANRITORParametricSectionParameterType.tw, tw);
			addSectionParameter(LANRITORParametricSectionParameterType.r, r);
		}

		/// <summary>
		/// Used only by deepCopy; it takes the name, parameters and type string from other, so the
		/// copy produces the same outline.
		/// </summary>
		private LANRITORParametricSectionI(LANRITORParametricSectionI other) : base(other.name)
		{
			copyParameters(other);
			m_typeString = other.typeString;
		}

		public override object deepCopy() 
		{
			return new LANRITORParametricSectionI(this);
		}

		public override BIMExport.LANRITORGeometry.LANRITORPlanarSurface getSectionGeometry()
		{
			double B = getSectionParameterValue(LANRITORParametricSectionParameterType.B);
			double D = getSectionParameterValue(LANRITORParametricSectionParameterType.D);
			double tf = getSectionParameterValue(LANRITORParametricSectionParameterType.tf);
			double tw = getSectionParameterValue(LANRITORParametricSectionParameterType.tw);
			double r = getSectionParameterValue(LANRITORParametricSectionParameterType.r);

			// The section is centred on the origin in the plane z = 0: the flanges span x from
			// -B/2 to B/2, the web spans x from -tw/2 to tw/2, and the whole shape lies between y
			// = -D/2 and D/2.
			List<LANRITORCurve> curves;

			// Only a positive r adds fillets; the outer flange corners stay square in both
			// branches.
			if (r > 0)
			{
				// Sixteen curves (twelve lines and four arcs) are traced clockwise from the
				// top-left corner (-B/2, D/2). Each fillet is a quarter arc of radius r with
				// normal +Z, centred r away from both the web face and the flange face. For B =
				// 200, D = 400, tf = 10, tw = 8, r = 12, the first fillet runs from (16, 190) to
				// (4, 178) about (16, 178), so the straight web face spans y from 178 down to
				// -178.
				curves = new List<LANRITORCurve>{
					new LANRITORLine(new LANRITORPoint(-B / 2.0, D / 2.0, 0.0), new LANRITORPoint(B / 2.0, D / 2.0, 0.0)),
					new LANRITORLine(new LANRITORPoint(B / 2.0, D / 2.0, 0.0), new LANRITORPoint(B / 2.0, D / 2.0 - tf, 0.0)),
					new LANRITORLine(new LANRITORPoint(B / 2.0, D / 2.0 - tf, 0.0), new LANRITORPoint(tw / 2.0 + r, D / 2.0 - tf, 0.0)),
					new LANRITORArc(new LANRITORPoint(tw / 2.0 + r, D / 2.0 - tf, 0.0), new LANRITORPoint(tw / 2.0, D / 2.0 - tf - r, 0.0), new LANRITORPoint(tw / 2.0 + r, D / 2.0 - tf - r, 0.0), r, Vector3d.getZ(), LANRITORArc.ArcType.Undefined),
					new LANRITORLine(new LANRITORPoint(tw / 2.0, D / 2.0 - tf - r, 0.0), new LANRITORPoint(tw / 2.0, -D / 2.0 + tf + r, 0.0)),
					new LANRITORArc(new LANRITORPoint(tw / 2.0, -D / 2.0 + tf + r, 0.0), new LANRITORPoint(tw / 2.0 + r, -D / 2.0 + tf, 0.0), new LANRITORPoint(tw / 2.0 + r, -D / 2.0 + tf + r, 0.0), r, Vector3d.getZ(), LANRITORArc.ArcType.Undefined),
					new LANRITORLine(new LANRITORPoint(tw / 2.0 + r, -D / 2.0 + tf, 0.0), new LANRITORPoint(B / 2.0, -D / 2.0 + tf, 0.0)),
					new LANRITORLine(new LANRITORPoint(B / 2.0, -D / 2.0 + tf, 0.0), new LANRITORPoint(B / 2.0, -D / 2.0, 0.0)),
					new LANRITORLine(new LANRITORPoint(B / 2.0, -D / 2.0, 0.0), new LANRITORPoint(-B / 2.0, -D / 2.0, 0.0)),
					new LANRITORLine(new LANRITORPoint(-B / 2.0, -D / 2.0, 0.0), new LANRITORPoint(-B / 2.0, -D / 2.0 + tf, 0.0)),
					new LANRITORLine(new LANRITORPoint(-B / 2.0, -D / 2.0 + tf, 0.0), new LANRITORPoint(-tw / 2.0 - r, -D / 2.0 + tf, 0.0)),
					new LANRITORArc(new LANRITORPoint(-tw / 2.0 - r, -D / 2.0 + tf, 0.0), new LANRITORPoint(-tw / 2.0, -D / 2.0 + tf + r, 0.0), new LANRITORPoint(-tw / 2.0 - r, -D / 2.0 + tf + r, 0.0), r, Vector3d.getZ(), LANRITORArc.ArcType.Undefined),
					new LANRITORLine(new LANRITORPoint(-tw / 2.0, -D / 2.0 + tf + r, 0.0), new LANRITORPoint(-tw / 2.0, D / 2.0 - tf - r, 0.0)),
					new LANRITORArc(new LANRITORPoint(-tw / 2.0, D / 2.0 - tf - r, 0.0), new LANRITORPoint(-tw / 2.0 - r, D / 2.0 - tf, 0.0), new LANRITORPoint(-tw / 2.0 - r, D / 2.0 - tf - r, 0.0), r, Vector3d.getZ(), LANRITORArc.ArcType.Undefined),
					new LANRITORLine(new LANRITORPoint(-tw / 2.0 - r, D / 2.0 - tf, 0.0), new LANRITORPoint(-B / 2.0, D / 2.0 - tf, 0.0)),
					new LANRITORLine(new LANRITORPoint(-B / 2.0, D / 2.0 - tf, 0.0), new LANRITORPoint(-B / 2.0, D / 2.0, 0.0))
				};
			}
			else
			{
				// Twelve lines follow the same clockwise path, with the web meeting the flanges at
				// square corners.
				curves = new List<LANRITORCurve>{
					new LANRITORLine(new LANRITORPoint(-B / 2.0, D / 2.0, 0.0), new LANRITORPoint(B / 2.0, D / 2.0, 0.0)),
					new LANRITORLine(new LANRITORPoint(B / 2.0, D / 2.0, 0.0), new LANRITORPoint(B / 2.0, D / 2.0 - tf, 0.0)),
					new LANRITORLine(new LANRITORPoint(B / 2.0, D / 2.0 - tf, 0.0), new LANRITORPoint(tw / 2.0, D / 2.0 - tf, 0.0)),
					new LANRITORLine(new LANRITORPoint(tw / 2.0, D / 2.0 - tf, 0.0), new LANRITORPoint(tw / 2.0, -D / 2.0 + tf, 0.0)),
					new LANRITORLine(new LANRITORPoint(tw / 2.0, -D / 2.0 + tf, 0.0), new LANRITORPoint(B / 2.0, -D / 2.0 + tf, 0.0)),
					new LANRITORLine(new LANRITORPoint(B / 2.0, -D / 2.0 + tf, 0.0), new LANRITORPoint(B / 2.0, -D / 2.0, 0.0)),
					new LANRITORLine(new LANRITORPoint(B / 2.0, -D / 2.0, 0.0), new LANRITORPoint(-B / 2.0, -D / 2.0, 0.0)),
					new LANRITORLine(new LANRITORPoint(-B / 2.0, -D / 2.0, 0.0), new LANRITORPoint(-B / 2.0, -D / 2.0 + tf, 0.0)),
					new LANRITORLine(new LANRITORPoint(-B / 2.0, -D / 2.0 + tf, 0.0), new LANRITORPoint(-tw / 2.0, -D / 2.0 + tf, 0.0)),
					new LANRITORLine(new LANRITORPoint(-tw / 2.0, -D / 2.0 + tf, 0.0), new LANRITORPoint(-tw / 2.0, D / 2.0 - tf, 0.0)),
					new LANRITORLine(new LANRITORPoint(-tw / 2.0, D / 2.0 - tf, 0.0), new LANRITORPoint(-B / 2.0, D / 2.0 - tf, 0.0)),
					new LANRITORLine(new LANRITORPoint(-B / 2.0, D / 2.0 - tf, 0.0), new LANRITORPoint(-B / 2.0, D / 2.0, 0.0))
				};
			}

			// Curve order matters: each curve starts where the previous one ends, and the last
			// returns to (-B/2, D/2), so the chain closes.
			return new LANRITORPlanarSurface(LANRITORPlanarCurveLoop.create(curves));
		}
	}
}
