/*
 * Attribute for fields that describes a volume mesh type: its long name, allowed shapes, allowed
 * element orders, one short element name per shape and order pair, one OnlyIrregular flag per
 * shape, and a category-default marker. Unlike the line and surface mesh attributes, it carries no
 * analysis category.
 */
using System;

namespace BIMExport.LANRITORModelObjects
{
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = false, Inherited = false)]
    public class LANRITORVolumeMeshDataAttribute : Attribute
    {
        public LANRITORVolumeMeshDataAttribute(string longName, VolumeMeshShape[] allowedShapes, VolumeMeshElementOrder[] allowedElementOrders, string[] shortElementNames, bool[] onlyIrregularPerShape, bool isCategoryDefault = false)
        {
            LongName = longName;
            AllowedShapes = allowedShapes;
            AllowedElementOrders = allowedElementOrders;
            ShortElementNames = shortElementNames;
            OnlyIrregular = onlyIrregularPerShape;
            IsCategoryDefault = isCategoryDefault;

            // Both length rules are checked when the attribute is built; 2 shapes and 2 orders
            // need 4 short names and 2 flags.
            if (allowedShapes.Length * allowedElementOrders.Length != shortElementNames.Length)
            {
                throw new ArgumentException("The number of (allowed shapes * element orders) must be the same the number of short element names.");
            }
            if (allowedShapes.Length != onlyIrregularPerShape.Length)
            {
                throw new ArgumentException("The number of allowed shapes must be the same the number of OnlyIrregular booleans.");
            }
        }
        public string LongName { get; set; }
        public VolumeMeshShape[] AllowedShapes { get; set; }
        public VolumeMeshElementOrder[] AllowedElementOrders { get; set; }
        public string[] ShortElementNames { get; set; }
        public bool[] OnlyIrregular { get; set; }
        public bool IsCategoryDefault { get; set; }
    }
}
