/*
 * Lists member end conditions, with implicit values 0 to 3 in declared order.
 */
using BIMExport.LANRITORGeometry;

namespace BIMExport.LANRITORModelObjects
{
    public enum EndConditionType
    {
        Fixed,
        Free,
        Spring,
        PartiallyFixed,
    }
}
