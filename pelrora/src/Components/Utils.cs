/*
 * Change detection for assignment inputs. Geometry is reduced to a set of DataCRC values, and new
 * inputs count as modified when the geometry count, assignment, loadcase or CRC set differs from
 * the stored values.
 */
using Grasshopper.Kernel.Types;
using Rhino.Geometry;
using System;
using System.Collections.Generic;
using System.Linq;


namespace pelrora.Components
{
    internal static class Utils
    {
        internal static HashSet<uint> getGeometryCRCs<T>(IEnumerable<T> geometry)
            where T : GeometryBase
        {
            // DataCRC seeded with 0 gives one checksum per item, and identical geometry collapses
            // into one set entry.
            return geometry.Select(c => c.DataCRC(0)).ToHashSet();
        }

        internal static bool assignmentInputsWereModified<T>(HashSet<uint> lastGeometryCRCs, IEnumerable<T> newGeometry, IGH_Goo lastAssignment, IGH_Goo newAssignment, string lastLoadcase, string newLoadcase)
            where T : GeometryBase
        {
            List<T> geometry = newGeometry.ToList();
            // Cheap checks run before any CRC is computed. The stored set is compared with the new
            // list's length, so a list with duplicate geometry, whose set is smaller, always
            // counts as modified.
            if (lastGeometryCRCs.Count != geometry.Count) { return true; }
            // Equals is called on lastAssignment, so it must not be null.
            if (!lastAssignment.Equals(newAssignment) || !string.Equals(lastLoadcase, newLoadcase)) { return true; }

            // Check the geometry hasn't changed.
            var newGeometryCRCs = getGeometryCRCs<T>(newGeometry);
            if (!newGeometryCRCs.SetEquals(lastGeometryCRCs)) { return true; }

            return false;
        }
    }
}
