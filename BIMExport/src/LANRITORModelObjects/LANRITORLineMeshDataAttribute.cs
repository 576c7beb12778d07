/*
 * Attribute for fields that describes a line mesh type: its analysis category, long name, allowed
 * element orders paired index by index with short element names, and whether end conditions and a
 * beta angle are allowed, plus a category-default marker. The constructor rejects order and name
 * arrays of different lengths.
 */
using System;

namespace BIMExport.LANRITORModelObjects
{
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = false, Inherited = false)]
    public class LANRITORLineMeshDataAttribute : Attribute
    {
        public LANRITORLineMeshDataAttribute(LANRITORAnalysisCategory analysisCategory, string longName,
            LineMeshElementOrder[] allowedElementOrders, string[] shortElementNames, bool allowsEndConditions, bool allowsBetaAngle, bool isCategoryDefault = false)
        {
            AnalysisCategory = analysisCategory;
            LongName = longName;
            AllowedElementOrders = allowedElementOrders;
            ShortElementNames = shortElementNames;
            AllowsEndConditions = allowsEndConditions;
            AllowsBetaAngle = allowsBetaAngle;
            IsCategoryDefault = isCategoryDefault;

            // The check runs after the properties are stored; orders [A,B] need names [n1,n2], and
            // a mismatch throws when the attribute instance is built, which happens when the
            // attribute is read through reflection.
            if (allowedElementOrders.Length != shortElementNames.Length)
            {
                throw new ArgumentException("The number of allowed element orders must be the same as the short element names.");
            }
        }
        public LANRITORAnalysisCategory AnalysisCategory { get; set; }
        public string LongName { get; set; }
        public LineMeshElementOrder[] AllowedElementOrders { get; set; }
        public string[] ShortElementNames { get; set; }
        public bool AllowsEndConditions { get; set; }
        public bool AllowsBetaAngle { get; set; }
        public bool IsCategoryDefault { get; set; }
    }
}
