using Grasshopper.Kernel.Types;

using pelrora.DataModels;

namespace pelrora.Goos
{
    /// <summary>
    /// Wraps the converted model together with the Grasshopper data it was converted from.
    /// </summary>
    public class ModelGoo : GH_Goo<LANRITORModelDataEx>
    {
        private GHModelData m_ghModelData;

        public ModelGoo()
        {
            this.Value = null;
        }

        public ModelGoo(LANRITORModelDataEx modelData, GHModelData ghModelData)
        {
            this.Value = modelData;
            m_ghModelData = ghModelData;
        }

        public GHModelData ghModelData => m_ghModelData;

        /// <summary>
        /// A goo built with the empty constructor, or with a null model, reports itself as invalid.
        /// </summary>
        public override bool IsValid => this.Value != null;

        public override string TypeName => "Model";

        public override string TypeDescription => "Defines a LORVILOR model.";

        /// <summary>
        /// The copy shares the same model and Grasshopper data references. Neither object is
        /// cloned.
        /// </summary>
        public override IGH_Goo Duplicate()
        {
            return new ModelGoo(this.Value, m_ghModelData);
        }

        public override string ToString()
        {
            return this.TypeName;
        }
    }
}
