/*
 * Describes a channel section with tapered flanges by seven parameters: width B, depth D, flange
 * and web thicknesses tf and tw, radii r1 and r2, and m, which defaults to 90. deepCopy clones it
 * through a private copy constructor that takes the name, parameters and type string from the
 * source.
 */
using BIMExport.Common.Enums;
using BIMExport.Geometry;
using BIMExport.LANRITORGeometry;

namespace BIMExport.LANRITORModelObjects
{
	public class LANRITORParametricSectionCTapered : LANRITORParametricSection
	{
		public LANRITORParametricSectionCTapered(string name, double B, double D, double tf, double tw, double r1, double r2, double m = 90)
			: base(name)
		{
			m_typeString = "C (Tapered flanges)";
			
			addSectionParameter(LANRITORParametricSectionParameterType.B, B);
			addSectionParameter(LANRITORParametricSectionParameterType.D, D);
			addSectionParameter(LANRITORParametricSectionParameterType.tf, tf);
			addSectionParameter(LANRITORParametricSectionParameterType.tw, tw);
			addSectionParameter(LANRITORParametricSectionParameterType.r1, r1);
			addSectionParameter(LANRITORParametricSectionParameterType.r2, r2);
			addSectionParameter(LANRITORParametricSectionParameterType.m, m);	
		}

		private LANRITORParametricSectionCTapered(LANRITORParametricSectionCTapered other)
			: base(other.name)
		{
			copyParameters(other);
			m_typeString = other.typeString;
		}

		public override object deepCopy() 
		{
			return new LANRITORParametricSectionCTapered(this);
		}

		public override BIMExport.LANRITORGeometry.LANRITORPlanarSurface getSectionGeometry()
		{
			return null;
		}
	}
}
