using System;
using BIMExport.Common.Enums;
using BIMExport.LANRITORGeometry;

namespace BIMExport.LANRITORModelObjects
{
	public class LANRITORParametricSectionITapered : LANRITORParametricSection
	{
		public LANRITORParametricSectionITapered(string name, double B, double D, double tf, double tw, double r1, double r2, double m = 90)
			: base(name)
		{
			m_typeString = "I (Tapered flanges)";

			// Both limits are inclusive, so 90 and 120 pass, while a value such as 89.9 throws an
			// ArgumentException naming parameter m.
			if (m < 90 || m > 120)
			{
				throw new ArgumentException("Angle m must be between 90 and 120 degrees.", "m");
			}
			
			addSectionParameter(LANRITORParametricSectionParameterType.B, B);
			addSectionParameter(LANRITORParametricSectionParameterType.D, D);
			addSectionParameter(LANRITORParametricSectionParameterType.tf, tf);
			addSectionParameter(LANRITORParametricSectionParameterType.tw, tw);
			addSectionParameter(LANRITORParametricSectionParameterType.r1, r1);
			addSectionParameter(LANRITORParametricSectionParameterType.r2, r2);
			addSectionParameter(LANRITORParametricSectionParameterType.m, m);	
		}

		private LANRITORParametricSectionITapered(LANRITORParametricSectionITapered other)
			: base(other.name)
		{
			copyParameters(other);
			m_typeString = other.typeString;
		}

		public override object deepCopy() 
		{
			return new LANRITORParametricSectionITapered(this);
		}

		public override BIMExport.LANRITORGeometry.LANRITORPlanarSurface getSectionGeometry()
		{
			return null;
		}
	}
}
