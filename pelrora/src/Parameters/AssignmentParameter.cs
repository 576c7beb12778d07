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
    /// A hidden parameter that takes goos of several kinds; items of any other kind are replaced
    /// by null, with a warning.
    /// </summary>
    public abstract class MixedGooParameter : GH_Param<IGH_Goo>
    {
        /// <summary>
        /// Types an item may already be. An item passes if it is an instance of any listed type, so
        /// subclasses pass too.
        /// </summary>
        private readonly Type[] m_acceptedTypes;

        protected MixedGooParameter(string name, string nickname, string description, string subcategory, params Type[] acceptedTypes)
            : base(name, nickname, description, "LORVILOR", subcategory, GH_ParamAccess.item)
        {
            // The array is stored as passed. An empty list rejects every non-null item.
            m_acceptedTypes = acceptedTypes;
        }

        public override GH_Exposure Exposure => GH_Exposure.hidden;

        protected override IGH_Goo InstantiateT()
        {
            return new GH_ObjectWrapper();
        }

        protected override void OnVolatileDataCollected()
        {
            foreach (var branch in m_data.Branches)
            {
                for (int i = 0; i < branch.Count; i++)
                {
                    var data = branch[i];
                    // Null items are left as they are and raise no warning. No cast is tried, so
                    // an item convertible to an accepted goo is still rejected.
                    if (data == null || m_acceptedTypes.Any(t => t.IsInstanceOfType(data)))
                        continue;

                    AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, $"Data conversion failed from type {data.TypeName} to {Name}.");
                    // Set to null rather than removed, so the loop index still matches the branch
                    // contents.
                    branch[i] = null;
                }
            }

            // Merges every branch into one list, so upstream tree structure is lost.
            m_data.Flatten();
        }
    }

    /// <summary>
    /// Takes the load and support assignments of points, lines and areas.
    /// </summary>
    public class AssignmentParameter : MixedGooParameter
    {
        public AssignmentParameter()
            : base("Assignment", "Asg", "Attribute assignment.", "Assignments",
                  typeof(AssignLoadPointGoo), typeof(AssignLoadLineGoo), typeof(AssignLoadAreaGoo),
                  typeof(AssignSupportPointGoo), typeof(AssignSupportLineGoo), typeof(AssignSupportAreaGoo))
        {
        }

        /// <summary>
        /// Fixed identity for saved definitions. It must differ from every other parameter's
        /// identifier.
        /// </summary>
        public override Guid ComponentGuid => new Guid("3c1d0f5e-8b3f-4f0e-9a57-5d2e4c7b9a10");

        protected override Bitmap Icon => Resources.assign_material;
    }

    /// <summary>
    /// Takes custom attributes and attributes referred by name.
    /// </summary>
    public class CustomAttributeParameter : MixedGooParameter
    {
        public CustomAttributeParameter()
            : base("Custom attribute", "CA", "Custom attribute.", "Attributes", typeof(CustomAttributeGoo), typeof(ReferredAttributeGoo))
        {
        }

        public override Guid ComponentGuid => new Guid("8e3f6a2b-1c4d-4b7e-a95f-0d2c6e8b4a71");

        protected override Bitmap Icon => Resources.custom_attribute;
    }
}
