/*
 * Builds a multi-line tooltip string: the given description, then a line that joins the accepted
 * component names with commas, then a units line only when the parameter is numeric.
 */
using System.Text;

namespace pelrora.Components
{
    internal static class ComponentTooltips
    {
        internal static string buildInputParameterTooltipDescription(string description, bool isNumeric, params string[] acceptsInputFromComponentNames)
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendLine(description);
            sb.AppendLine("Accepts input from: " + string.Join(", ", acceptsInputFromComponentNames));
            if (isNumeric)
            {
                sb.AppendLine("Units: Same as Rhino model.");
            }

            return sb.ToString();
        }
    }
}
