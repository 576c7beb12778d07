/*
 * Checks that the live model's units and analysis category match the Grasshopper model data before
 * a live update. Both pairs are compared ignoring case and surrounding whitespace. Any mismatch is
 * shown to the user as a small table, and the user decides whether to proceed.
 */
using System;
using System.Windows.Forms;
using System.Text;

namespace pelrora.LiveUpdate
{
    public partial class ModelUpdater
    {
        /// <summary>
        /// Returns false only when something differs and the user picks Cancel. It returns true
        /// when both values match or the user picks OK, and it changes nothing in the model itself.
        /// </summary>
        private bool checkUnitsAndAnalysisCategoryWithLiveModel()
        {
            // Get units and analysis category in the live model
            string modelUnits = m_db.getModelUnits().getName();
            string analysisCategory = m_db.getAnalysisCategory();

            // Compare
            bool sameUnits = String.Equals(modelUnits.Trim().ToLower(), m_lanritorModelData.unitSet.LUSASUnitSetName.Trim().ToLower());
            // The analysis category is held as a value whose description text is compared, not the
            // value itself.
            bool sameAnalysisCat = String.Equals(analysisCategory.Trim().ToLower(), BIMExport.GlobalHelpers.getDescription(m_lanritorModelData.analysisCategory).Trim().ToLower());

            // If either does not match, prompt the user to alert them of action
            if (!sameUnits || !sameAnalysisCat)
            {
                // New message with table showing properties to modify
                var sb = new StringBuilder();
                sb.AppendLine("The live link operation will modify the following model properties in LUSAS to match the data in Grasshopper:");
                sb.AppendLine();

                // The header row starts with an empty cell so the two column titles sit over the
                // value columns of the rows below.
                string line = string.Empty;
                appendTo(ref line, string.Empty);
                appendTo(ref line, "LUSAS");
                appendTo(ref line, "Grasshopper");
                sb.AppendLine(line);

                // Only the properties that differ get a row.
                if (!sameUnits)
                {
                    line = string.Empty;
                    appendTo(ref line, "Model units");
                    appendTo(ref line, modelUnits);
                    appendTo(ref line, m_lanritorModelData.unitSet.LUSASUnitSetName);
                    sb.AppendLine(line);
                }

                if (!sameAnalysisCat)
                {
                    line = string.Empty;
                    appendTo(ref line, "Analysis category");
                    appendTo(ref line, analysisCategory);
                    appendTo(ref line, BIMExport.GlobalHelpers.getDescription(m_lanritorModelData.analysisCategory));
                    sb.AppendLine(line);
                }

                sb.AppendLine();
                sb.AppendLine("Do you wish to proceed?");

                DialogResult dr = MessageBox.Show(sb.ToString(), "Live link - Choose an action", MessageBoxButtons.OKCancel, MessageBoxIcon.Question);
                // Cancel stops the live update.
                if (dr == DialogResult.Cancel)
                {
                    return false; // exit live update
                }
            }

            return true;
        }
    }
}
