/*
 * Lists the ways slice spacing along a path can be given, and each Description shows a sample
 * entry. Values start at 1, so a default(T) of 0 matches no member.
 */
using System.ComponentModel;

namespace BIMExport.LANRITORModelObjects
{
    /// <summary>
    /// Ways of specifying the slice spacing along a path
    /// </summary>
    public enum LANRITORBeamShellSliceSpacing
    {
        [Description("Incremental distances from start of path e.g. 1@10;2@5")]
        IncrementalDistances = 1,

        [Description("Absolute distances from start of path e.g. 10;15;20")]
        AbsoluteDistances = 2,

        [Description("Parametric distances from start of path e.g. 0.1;0.2")]
        ParametricDistances = 3,

        [Description("Constant spacing e.g. 1.25")]
        ConstantSpacing = 4,
    }
}
