using System;

using BIMExport.Geometry;
using BIMExport.LANRITORGeometry;
using System.Collections.Generic;
using System.Linq;
using BIMExport.LANRITORModelObjects;

namespace BIMExport {

  /// <summary>
  /// Global helper methods.
  /// </summary>
  public static class GlobalHelpers {

    public static bool isQArun() {
      return System.Environment.GetCommandLineArgs().Contains("/lusasqa");
    }

    /// <summary>
    /// Compares the elements of this object's enumeration to the given item. Items are
    /// considered equal if <see cref="Object.Equals(Object)"/> returns true. This returns the index
    /// at which an item is equal to the given item.
    /// </summary>
    /// <returns>
    /// The index of an item within the enumerable object that is equal to the
    /// given item, -1 if not found.
    /// </returns>
    internal static int getIndexOfExistingItem<T>(this T obj, T item) where T : IEnumerable<T> {
      int index = 0;
      foreach(T arrayItem in obj) {
        if(item.Equals(arrayItem)) return index;
        ++index;
      }
      return -1;
    }

    /// <summary>
    /// Gets a deep copy of an object that conforms to the <see cref="Copyable"/>
    /// interface.
    /// </summary>
    internal static T getDeepCopy<T>(this T obj) where T : Copyable {
      return (T)obj.deepCopy();
    }

    /// <summary>
    /// Calculates the Y axis in respect to a given X axis. The calculation assumes a standard right handed
    /// coordinate system and the axes passed must be perpendicular.
    /// </summary>
    public static Vector3d getYaxisFromXaxis(Vector3d xAxis) {
      int axis = -1;
      // A component of 1e-8 or less in magnitude counts as zero, and that axis is crossed with
      // xAxis; Z is tested first, then Y, then X.
      if(Math.Abs(xAxis.Z) <= 1e-8)
        axis = 2;
      else if(Math.Abs(xAxis.Y) <= 1e-8)
        axis = 1;
      else if(Math.Abs(xAxis.X) <= 1e-8)
        axis = 0;
      else {
        // Reached only when no component of xAxis is near zero.
        Vector3d[] referenceVectors = {
               new Vector3d(0, 0, 1),
               new Vector3d(0, 1, 0),
               new Vector3d(1, 0, 0) };
        int size = referenceVectors.Length;
        Double[] lengths = new Double[3];
        int[] order = new int[3];
        Vector3d xDir = new Vector3d(xAxis);
        xDir.normalise();
        for(int i = 0; i < size; i++) {
          Vector3d vec = referenceVectors[i].crossProduct(xDir);
          // The length of the cross product is used as the sort key, so these lengths only set the
          // order of the axes.
          lengths[i] = vec.magnitude;
          order[i] = i;
        }
        for(int k = 0; k < size; k++) {
          for(int m = k + 1; m < size; m++) {
            if(lengths[k] < lengths[m]) {
              Double dtemp = lengths[k];
              lengths[k] = lengths[m];
              lengths[m] = dtemp;
              int itemp = order[k];
              order[k] = order[m];
              order[m] = itemp;
            }
          }
        }
        axis = order[0];
        // Ties within 1e-8 of the longest cross product go to the lowest array position, so Z wins
        // over Y and Y wins over X.
        for(int i = 0; i < size; ++i) {
          if(lengths[0] - lengths[i] > 1e-8) break;
          else axis = Math.Min(axis, order[i]);
        }
        // The reference array runs Z, Y, X, so this maps the array position back to a component
        // index: position 0 (Z) becomes axis 2.
        axis = 2 - axis;
      }
      // Only indices 0 to 2 can address a vector component; any other value means no branch chose
      // an axis.
      if(axis < 0 || axis >= 3) throw new InvalidOperationException("Could not calculate Y axis vector.");
      // The unit vector along the chosen axis, crossed with xAxis, gives a Y axis at right angles
      // to it.
      Vector3d computed = new Vector3d(0, 0, 0) { [axis] = 1 };
      Vector3d yVector = computed.crossProduct(xAxis);
      yVector.normalise();
      return yVector;
    }

    /// <summary>
    /// Calculates the y axis based on the local x axis, this is used for when calculating beam geometry.
    /// </summary>
    /// <param name="curve">The curve aG to compute the y axis for.</param>
    public static Vector3d getYaxisFromXaxis(LANRITORCurve curve) {
      Vector3d xAxis = Vector3d.fromPoints(curve.startPoint, curve.endPoint);
      return getYaxisFromXaxis(xAxis);
    }

    public static Vector3d getYaxisFromXaxisAsMidas(Vector3d xAxis) {
      double disFromX = distanceBetweenVectors(xAxis, Vector3d.getX());
      double disFromY = distanceBetweenVectors(xAxis, Vector3d.getY());
      double disFromZ = distanceBetweenVectors(xAxis, Vector3d.getZ());

      double disFromNegativeX = distanceBetweenVectors(xAxis, -Vector3d.getX());
      double disFromNegativeY = distanceBetweenVectors(xAxis, -Vector3d.getY());
      double disFromNegativeZ = distanceBetweenVectors(xAxis, -Vector3d.getZ());

      // An X axis along Z or -Z is crossed with global X; every other direction uses global Z.
      if(disFromZ <= 1e-8 || disFromNegativeZ <= 1e-8) {
        Vector3d yVecX = Vector3d.getX().crossProduct(xAxis);
        yVecX.normalise();
        return yVecX;
      }
      if(disFromY <= 1e-8 || disFromNegativeY <= 1e-8) {
        Vector3d yVecZ = Vector3d.getZ().crossProduct(xAxis);
        yVecZ.normalise();
        return yVecZ;
      }
      Vector3d yVecZm = Vector3d.getZ().crossProduct(xAxis);
      yVecZm.normalise();
      return yVecZm;

    }
    private static double distanceBetweenVectors (Vector3d vec1, Vector3d vec2) {
      double diff = 0;
      for(int i = 0; i < 3; ++i) {
        double lDiff = vec1[i] - vec2[i];
        diff += lDiff * lDiff;
      }

      return Math.Sqrt(diff);
    }

    /// <summary>
    /// Helper method to get Description attributes from an enum value.
    /// </summary>
    public static T getAttribute<T>(this Enum value) where T : System.Attribute {
      var type = value.GetType();
      var fields = type.GetFields();
      // First throws when no literal field matches, so a value outside the enum never gets the
      // null check below.
      var field = System.Linq.Enumerable.First(System.Linq.Enumerable.Where(fields, tField => tField.IsLiteral && tField.GetValue(null).Equals(value)));

      if(field == null)
        return default(T);

      return (T)System.Attribute.GetCustomAttribute(field, typeof(T));
    }
    public static string getDescription(this Enum value) {
      // Throws NullReferenceException when the enum field has no DescriptionAttribute.
      return value.getAttribute<System.ComponentModel.DescriptionAttribute>().Description;
    }

    /// <summary>
    /// Gets the LANRITOR script without any comment or redundant lines.
    /// </summary>
    /// <param name="lanritorScript">The LANRITOR script with possibly whitespaces and comments.</param>
    /// <returns>The LANRITOR script with no comments or whitespaces. Null if the input is also null.</returns>
    internal static string getSanitisedLanritorScript(string lanritorScript) {
      if(lanritorScript == null) return null;

      // All three line-ending styles are split, so mixed endings give the same lines.
      List<string> lines = lanritorScript.Split(new[] { "\r\n", "\r", "\n" }, StringSplitOptions.None).ToList();
      foreach(int index in Enumerable.Range(0, lines.Count)) {
        lines[index] = lines[index].Trim();
        // Lines are trimmed first, so an indented comment that starts with an apostrophe is still
        // dropped; blank lines are filtered out afterwards.
        if(lines[index].StartsWith("'"))
          lines[index] = string.Empty;
      }

      var modelLines = lines.Where(l => !string.IsNullOrEmpty(l));
      // Output always uses "\n" as the separator, whatever the input used.
      return string.Join("\n", modelLines);
    }
  }
}
