/*
 * Contract for values that report a component id and a last-modified timestamp stored as a long.
 */
using System;

using BIMExport.ModellerLink;
using BIMExport.LANRITORGeometry;

using Rhino;
using Rhino.Geometry;

namespace pelrora.Goos
{
    public interface IModificationAwareGoo
    {
        Guid componentId { get; }
        long lastModified { get; }
    }
}
