/*
 * Lists the element deactivation methods. Each member's Description holds its display text, and
 * explicit values fix their integers at 0 to 2.
 */
using System.ComponentModel;

namespace BIMExport.LANRITORModelObjects
{
    /// <summary>
    /// Methods available for deactivating elements
    /// </summary>
    public enum DeactivateMethod
    {
        [Description("Follow active mesh")]
        FollowActiveMesh = 0,

        [Description("Closing part")]
        ClosingPart = 1,

        [Description("Fixed whilst deactivated")]
        FixedWhilstDeactivated = 2,
    }
}
