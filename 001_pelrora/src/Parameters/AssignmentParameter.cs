using System;
using System.Drawing;
using System.Linq;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using pelrora.Goos;
using pelrora.Properties;

namespace pelrora.Parameters
{
    /// <summary>
    /// Takes the load and support assignments of points, lines and areas.
    /// </summary>
    public class AssignmentParameter : GH_Param<IGH_Goo>
    {
        public static readonly string PARAMETER_LONG_NAME = "Assignment";

        private static readonly Type[] ASSIGNMENT_TYPES =
        {
            typeof(AssignLoadPointGoo), typeof(AssignLoadLineGoo), typeof(AssignLoadAreaGoo),
            typeof(AssignSupportPointGoo), typeof(AssignSupportLineGoo), typeof(AssignSupportAreaGoo)
        };

        public AssignmentParameter()
            : base(PARAMETER_LONG_NAME, "Asg",
                  "Attribute assignment.", "LORVILOR",
                  "Assignments", GH_ParamAccess.item)
        {
        }

        public override Guid ComponentGuid => new Guid("3c1d0f5e-8b3f-4f0e-9a57-5d2e4c7b9a10");

        protected override Bitmap Icon => Resources.assign_material;

        public override GH_Exposure Exposure => GH_Exposure.hidden;

        protected override IGH_Goo InstantiateT()
        {
            return new GH_ObjectWrapper();
        }

        /// <summary>
        /// Items of any other type are replaced by null, with a warning.
        /// </summary>
        protected override void OnVolatileDataCollected()
        {
            foreach (var branch in m_data.Branches)
            {
                for (int i = 0; i < branch.Count; i++)
                {
                    var data = branch[i];
                    if (data == null || ASSIGNMENT_TYPES.Any(t => t.IsInstanceOfType(data)))
                        continue;

                    AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, $"Data conversion failed from type {data.TypeName} to {PARAMETER_LONG_NAME}.");
                    branch[i] = null;
                }
            }

            m_data.Flatten();
        }
    }
}
