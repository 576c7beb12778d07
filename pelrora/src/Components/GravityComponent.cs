/*
 * Builds a gravity item from an optional load factor and an optional loadcase name. Without a
 * loadcase, gravity applies to the whole analysis and the factor is ignored, with a remark if the
 * factor differs from the default. A loadcase that is empty or starts with a digit stops the
 * solution with an error and no output.
 */
using GH_IO.Serialization;
using Grasshopper.GUI.Canvas;
using Grasshopper.Kernel;
using pelrora.CustomControls;
using pelrora.DataModels;
using pelrora.Goos;
using pelrora.Parameters;
using pelrora.Properties;
using System;
using System.Drawing;
using System.Linq;
namespace pelrora.Components {
	public class GravityComponent : GH_Component {
		public static readonly string COMPONENT_LONG_NAME = "Gravity";
		/// <summary>
		/// Also the value compared against to decide whether to remark that a factor will be
		/// ignored.
		/// </summary>
		private const double DEFAULT_LOAD_FACTOR = 1.0;

		public GravityComponent() :
			base(COMPONENT_LONG_NAME, "Gravity", "Add gravity to an entire analysis or to specific loadcases.", "LORVILOR", "4.Model") { }

		#region Overrides

		public override GH_Exposure Exposure {
			get { return GH_Exposure.tertiary; }
		}

		protected override Bitmap Icon {
			get { return Resources.load_gravity; }
		}

		public override Guid ComponentGuid {
			get { return new Guid("1ffd3017-911e-4b56-b4a6-f66ac9e9ec61"); }
		}

		protected override void RegisterInputParams(GH_InputParamManager pManager) {
			pManager.AddNumberParameter("Factor", "F", "Set gravity load factor.", GH_ParamAccess.item, DEFAULT_LOAD_FACTOR);
			pManager.AddTextParameter("Loadcase", "LC", "Loadcase to add gravity to. If left empty, gravity will be added to the entire analysis.", GH_ParamAccess.item);
			pManager[0].Optional = true;
			pManager[1].Optional = true;
		}

		protected override void RegisterOutputParams(GH_OutputParamManager pManager) {
			pManager.AddParameter(new GravityParameter(), "Gravity", "Grav", "Gravity for an entire analysis or specific loadcases.", GH_ParamAccess.item);
		}

		protected override void SolveInstance(IGH_DataAccess DA) {
			//Get ingredients.
			double factor = 0;
			string loadcase = null;
			// A factor of 1.5 with no loadcase gives a remark, but an item is still output and it
			// still carries 1.5.
			bool hasFactor = DA.GetData(0, ref factor);
			bool hasLoadcase = DA.GetData(1, ref loadcase);

			//Warn if factor has been set but no loadcases have been specified.
			if (hasFactor && factor != DEFAULT_LOAD_FACTOR && !hasLoadcase)
				AddRuntimeMessage(GH_RuntimeMessageLevel.Remark, "Factors are ignored when no loadcases are defined.");

			//Validate loadcase if supplied.
			if (hasLoadcase) {
				// IsNullOrEmpty is checked first so First() never sees an empty string. "1DL" is
				// rejected and "DL1" is accepted.
				if (string.IsNullOrEmpty(loadcase) || char.IsDigit(loadcase.First())) {
					AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Loadcase names cannot be an empty string or start with a number.");
					return;
				}
			}

			//Assemble Gravity data model.
			GravityGoo gravityGoo = new GravityGoo(new GHGravity(factor, loadcase));
			// When no loadcase input is given, loadcase stays null and is passed on as null.
			DA.SetData(0, gravityGoo);
		}
		#endregion
	}
}
