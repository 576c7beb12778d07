/*
 * Attribute for fields, at most one per field and not inherited. It attaches an analysis category,
 * a long name, a short element name and a category-default marker, all stored in plain settable
 * properties with no validation.
 */
using System;

namespace BIMExport.LANRITORModelObjects
{
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = false, Inherited = false)]
    public class LANRITORJointBetweenPointsDataAttribute : Attribute
    {
        public LANRITORJointBetweenPointsDataAttribute(LANRITORAnalysisCategory analysisCategory, string longName, string shortElementName, bool isCategoryDefault = false)
        {
            AnalysisCategory = analysisCategory;
            LongName = longName;
            ShortElementName = shortElementName;
            IsCategoryDefault = isCategoryDefault;
        }

        public LANRITORAnalysisCategory AnalysisCategory { get; set; }
        public string LongName { get; set; }
        public string ShortElementName { get; set; }
        public bool IsCategoryDefault { get; set; }
    }
}
