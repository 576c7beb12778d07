/*
 * Holds a pair of script fragments, a definition that must create an object in `attr` and an
 * optional assignment, and rewrites them so they can be embedded in a larger generated script
 * under a caller-chosen variable name. The constructor sanitises both texts through GlobalHelpers
 * and then rejects any definition without a usable `set attr = ...` line. Equality and hashing
 * look only at the two sanitised texts and never at the id, so attributes with the same scripts
 * but different ids compare equal. deepCopy goes back through the constructor, so the copy is
 * sanitised and validated again and its id starts at -1.
 */
using System;
using System.Linq;

namespace BIMExport.LANRITORModelObjects
{
    public sealed class LANRITORCustomAttribute : LANRITORUniqueIdObject, Copyable
    {
        /// <summary>
        /// Stays -1 until setId is called; it takes no part in Equals or GetHashCode.
        /// </summary>
        int m_id = -1;
        private string m_definitionLANRITOR;
        private string m_assignmentLANRITOR;

        public LANRITORCustomAttribute(string definitionLANRITOR, string assignmentLANRITOR = null)
        {
            if (String.IsNullOrEmpty(definitionLANRITOR))
                throw new ArgumentException("Definition LANRITOR cannot be null or empty.");
            this.m_definitionLANRITOR = GlobalHelpers.getSanitisedLanritorScript(definitionLANRITOR);
            this.m_assignmentLANRITOR = GlobalHelpers.getSanitisedLanritorScript(assignmentLANRITOR);

            // "\r\n" is listed before "\r" and "\n", so a Windows line ending is matched as one
            // separator rather than leaving an empty line between the two characters.
            var lines = this.m_definitionLANRITOR.Split(new[] { "\r\n", "\r", "\n" }, StringSplitOptions.None).ToList();

            var hasAttr = false;
            foreach (var line in lines)
            {
                // The prefix test ignores case and needs the text at the start of the line; a line
                // that is exactly "set attr = nothing" only clears the variable, so it does not
                // count as creating it.
                if (line.ToLower().StartsWith("set attr =") && (!String.Equals(line.ToLower(), "set attr = nothing")))
                {
                    hasAttr = true;
                    break;
                }
            }
            if (!hasAttr)
                throw new ArgumentException("Definition LANRITOR must contain the first line from LUSAS: \"set attr = ...\"");
        }

        public int id
        {
            get { return this.m_id; }
        }

        public string definitionLANRITOR
        {
            get { return this.m_definitionLANRITOR; }
        }

        public string assignmentLANRITOR
        {
            get { return this.m_assignmentLANRITOR; }
        }

        public object deepCopy()
        {
            return new LANRITORCustomAttribute(this.definitionLANRITOR, this.assignmentLANRITOR);
        }

        public override bool Equals(object obj)
        {
            var other = obj as LANRITORCustomAttribute;

            if (other == null)
                return false;

            // The definition is never null here because the constructor rejects null or empty
            // input; the assignment may be null, hence the static String.Equals.
            return this.definitionLANRITOR.Equals(other.definitionLANRITOR) &&
                String.Equals(this.assignmentLANRITOR, other.assignmentLANRITOR);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                return 17
                    + this.definitionLANRITOR.GetHashCode() * 31
                    + (this.assignmentLANRITOR?.GetHashCode() ?? 0) * 31;
            }
        }

        public void setId(int id)
        {
            this.m_id = id;
        }

        public override string ToString()
        {
            return "Custom attribute";
        }

        /// <summary>
        /// For example, "set attr = x\ncall attr.f()\nset attr = nothing" with variableName "a1"
        /// becomes "set attr = x\ncall attr.f()\nset a1 = attr", so the created object stays
        /// reachable under the new name.
        /// </summary>
        public string getDefinitionLANRITORForScript(string variableName)
        {
            var defWithVariable = this.definitionLANRITOR.Split(new[] { "\r\n", "\r", "\n" }, StringSplitOptions.None).ToList();
            // Scans from the last line down to index 1, so only the latest "set attr = nothing" is
            // blanked and the first line is never touched.
            for (var i = defWithVariable.Count - 1; i > 0; i--)
            {
                if (String.Equals(defWithVariable[i], "set attr = nothing", StringComparison.InvariantCultureIgnoreCase))
                {
                    defWithVariable[i] = String.Empty;
                    break;
                }
            }
            defWithVariable.Add("set " + variableName + " = attr");
            // Output always uses "\n" endings, whatever the input used, and every empty line is
            // dropped, including the one blanked above.
            return String.Join("\n", defWithVariable.Where(l => !String.IsNullOrEmpty(l)));
        }

        /// <summary>
        /// Returns null or empty unchanged when there is no assignment. Otherwise the last line
        /// after the first that contains ".assignTo" is replaced, or the call is appended, e.g.
        /// variableName "a1" and featureName "L3" give "call a1.assignTo(L3, assignment)".
        /// </summary>
        public string getAssignmentLANRITORForScript(string variableName, string featureName)
        {
            if (String.IsNullOrEmpty(this.assignmentLANRITOR))
                return this.assignmentLANRITOR;

            var lines = this.assignmentLANRITOR.Split(new[] { "\r\n", "\r", "\n" }, StringSplitOptions.None);

            bool found = false;
            var translatedLine = "call " + variableName + ".assignTo(" + featureName + ", assignment)";
            for (var i = lines.Length - 1; i > 0; i--)
            {
                if (lines[i].Contains(".assignTo"))
                {
                    lines[i] = translatedLine;
                    found = true;
                    break;
                }
            }
            if (found)
                return String.Join("\n", lines);
            else
                return String.Join("\n", lines) + "\n" + translatedLine;
        }
    }
}
