/*
 * Base for named attributes: the stored name has its first inner double quote doubled, Equals and
 * GetHashCode depend on that name alone, and id stays -1 until setId.
 */
using System;

namespace BIMExport.LANRITORModelObjects
{
    public abstract class LANRITORAttribute : LANRITORUniqueIdObject
    {
        private string m_name;
        public string name => m_name;

        private int m_id = -1;
        public int id => m_id;

        protected LANRITORAttribute(string name)
        {
            setName(name);
        }

        internal void setName(string name)
        {
            m_name = getValidAttributeName(name);
        }

        /// <summary>
        /// Only the first quote is doubled, and only when it is not the first character: a"b
        /// becomes a""b, while "ab comes back unchanged; null or empty input yields null.
        /// </summary>
        private string getValidAttributeName(string attributeName)
        {
            if (string.IsNullOrEmpty(attributeName))
            {
                return null;
            }

            string str = attributeName;
            int count = attributeName.IndexOf("\"");
            if (count > 0)
            {
                str = attributeName.Insert(count, "\"");
            }

            return str;
        }

        /// <summary>
        /// Names compare ordinally and case-sensitively, and two attributes whose names are both
        /// null are equal.
        /// </summary>
        public override bool Equals(Object obj)
        {
            LANRITORAttribute that = obj as LANRITORAttribute;
            if (that == null) return false;
            return string.Equals(this.name, that.name);
        }

        public override int GetHashCode()
        {
            return this.name?.GetHashCode() ?? 0;
        }

        public void setId(int id)
        {
            this.m_id = id;
        }
    }
}
