/*
 * Attribute for fields that describes a surface mesh type: its analysis category, long name,
 * allowed shapes, allowed element orders, short element names and a category-default marker.
 */
using System;

namespace BIMExport.LANRITORModelObjects
{
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = false, Inherited = false)]
    public class LANRITORSurfaceMeshDataAttribute : Attribute
    {
        public LANRITORSurfaceMeshDataAttribute(LANRITORAnalysisCategory analysisCategory, string longName, SurfaceMeshShape[] allowedShapes, SurfaceMeshElementOrder[] allowedElementOrders, string[] shortElementNames, bool isCategoryDefault = false)
        {
            AnalysisCategory = analysisCategory;
            LongName = longName;
            AllowedShapes = allowedShapes;
            AllowedElementOrders = allowedElementOrders;
            ShortElementNames = shortElementNames;
            IsCategoryDefault = isCategoryDefault;

            // There must be one short name per shape and order pair, so 2 shapes and 3 element
            // orders require exactly 6 names; any other count throws when the attribute is built.
            if (allowedShapes.Length * allowedElementOrders.Length != shortElementNames.Length)
            {
                throw new ArgumentException("The number of (allowed shapes * element orders) must be the same the number of short element names.");
            }
        }
        public LANRITORAnalysisCategory AnalysisCategory { get; set; }
        public string LongName { get; set; }
        public SurfaceMeshShape[] AllowedShapes { get; set; }
        public SurfaceMeshElementOrder[] AllowedElementOrders { get; set; }
        public string[] ShortElementNames { get; set; }
        public bool IsCategoryDefault { get; set; }
    }
}
