using System;

namespace BIMExport {
  public class MathHelpers {
    public const double DefaultAbsoluteTolerance = 1e-06d;
    public const double DefaultRelativeTolerance = 1e-08d;

    /// <summary>
    /// Absolute tolerance covers values near zero; relative tolerance covers large ones. For
    /// example, 1e9 and 1e9+5 differ by 5, which is within 1e-8 × 1e9 = 10, so they compare equal.
    /// </summary>
    public static bool isEqual(double d1, double d2, double absTol = DefaultAbsoluteTolerance, double relTol = DefaultRelativeTolerance) {
      double diff = Math.Abs(d1 - d2);
      if(diff <= absTol) return true;
      return diff <= relTol * Math.Max(Math.Abs(d1), Math.Abs(d2));
    }
    
    /// <summary>
    /// Checks if the difference between the double is larger than the tolerance
    /// </summary>
    /// <returns>True if the difference is greater than the tolerance</returns>
    /// <param name="d1">The double for comparison</param>
    /// <param name="d2">The double base comparison</param>
    /// <param name="tolerance">Optional tolerance value, defaults to 1e-06</param>
    public static bool isGreaterThan(double d1, double d2, double tolerance = DefaultAbsoluteTolerance) {
      // Strict by the margin: d1 must be at least tolerance above d2. 1.0000005 is not greater
      // than 1.
      return (d1 - d2) >= tolerance;
    }
    
    /// <summary>
    /// Checks if the difference between the double is larger than the tolerance
    /// or is equal.
    /// </summary>
    /// <returns>True if the difference is greater or equal than the tolerance</returns>
    /// <param name="d1">The double for comparison</param>
    /// <param name="d2">The double base comparison</param>
    /// <param name="tolerance">Optional tolerance value, defaults to 1e-06</param>
    public static bool isGreaterEqual(double d1, double d2, double tolerance = DefaultAbsoluteTolerance) {
      // The tolerance is passed only as isEqual's absolute tolerance; its relative tolerance stays
      // at the default.
      return isEqual(d1, d2, tolerance) || isGreaterThan(d1, d2, tolerance);
    }

    /// <summary>
    /// Checks if the difference between the double is smaller than the tolerance.
    /// </summary>
    /// <returns>True if the difference is less than the tolerance</returns>
    /// <param name="d1">The double for comparison</param>
    /// <param name="d2">The double base comparison</param>
    /// <param name="tolerance">Optional tolerance value, defaults to 1e-06</param>
    public static bool isLessThan(double d1, double d2, double tolerance = DefaultAbsoluteTolerance) {
      // Mirror of isGreaterThan: d2 must be at least tolerance above d1.
      return (d2 - d1) >= tolerance;
    }

    /// <summary>
    /// Checks if the difference between the double is smaller than the tolerance
    /// or is equal.
    /// </summary>
    /// <returns>True if the difference is less or equal than the tolerance</returns>
    /// <param name="d1">The double for comparison</param>
    /// <param name="d2">The double base comparison</param>
    /// <param name="tolerance">Optional tolerance value, defaults to 1e-06</param>
    public static bool isLessEqual(double d1, double d2, double tolerance = DefaultAbsoluteTolerance) {
      return isEqual(d1, d2, tolerance) || isLessThan(d1, d2, tolerance);
    }

    public static double pow(double value, int exponent) {
      double result = 1;
      // Repeated multiplication, so the cost grows with |exponent|.
      for(int i = 0; i < Math.Abs(exponent); ++i)
        result = result * value;

      // A zero exponent returns 1 / 1 = 1. A negative exponent with value 0 gives 1 / 0, which is
      // infinity.
      if(exponent > 0) return result;
      else return (1 / result);
    }

    /// <summary>
    /// Indicates if a value is within a range. Tolerance is used at the boundary ends.
    /// It is inclusive
    /// </summary>
    /// <returns><c>true</c>, if within bounds inclusive was ised, <c>false</c> otherwise.</returns>
    /// <param name="value">Value.</param>
    /// <param name="from">From.</param>
    /// <param name="to">To.</param>
    public static bool isWithinBoundsInclusive(double value, double from, double to) {
      // Reversed bounds throw only when to is below from by at least 1e-6; nearly equal bounds are
      // accepted.
      if(isLessThan(to, from))
        throw new ArgumentException("The to value must be larger than the from value.", "from");

      return isGreaterEqual(value, from) && isLessEqual(value, to);
    }

    /// <summary>
    /// Indicates if a value is within a range. Tolerance is used at the boundary ends. It is
    /// exclusive.
    /// </summary>
    /// <returns><c>true</c>, if within bounds exclusive was ised, <c>false</c> otherwise.</returns>
    /// <param name="value">Value.</param>
    /// <param name="from">From.</param>
    /// <param name="to">To.</param>
    public static bool isWithinBoundsExclusive(double value, double from, double to) {
      if(isLessThan(to, from))
        throw new ArgumentException("The to value must be larger than the from value.", "from");

      // The value must clear each bound by at least 1e-6. With range 0..1, 0.0000005 is outside.
      return isGreaterThan(value, from) && isLessThan(value, to);
    }

    /// <summary>
    /// Clamp the specified value with positive and negative max values
    /// </summary>
    /// <returns>The clamp.</returns>
    /// <param name="value">Value.</param>
    /// <param name="min">Minimum.</param>
    /// <param name="max">Maximum.</param>
    public static int clamp(int value, int min, int max) {
      // Goes through the double overload; every int fits exactly in a double, so the cast back is
      // exact.
      return (int)clamp((Double)value, (Double)min, (Double)max);
    }

    /// <summary>
    /// Clamp the specified value with positive and negative max values
    /// </summary>
    /// <returns>The clamp.</returns>
    /// <param name="value">Value.</param>
    /// <param name="min">Minimum.</param>
    /// <param name="max">Maximum.</param>
    public static float clamp(float value, float min, float max) {
      return (float)clamp((Double)value, (Double)min, (Double)max);
    }

    /// <summary>
    /// Clamp the specified value with positive and negative max values
    /// </summary>
    /// <returns>The clamp.</returns>
    /// <param name="value">Value.</param>
    /// <param name="min">Minimum.</param>
    /// <param name="max">Maximum.</param>
    public static double clamp(double value, double min, double max) {
      // min is not checked against max. If min > max, values above max return max.
      if(value > max) return max;
      if(value < min) return min;
      return value;
    }

    /// <summary>
    /// Rounds the value to a given tolerance. This method assumes that the given
    /// tolerance is on an exponent of 10.
    /// </summary>
    public static double round(double value, double tolerance = DefaultRelativeTolerance) {
      // Turns a power-of-ten tolerance into a digit count. For 1e-08: 1/1e-08 - 1 = 99999999,
      // Log10 is about 7.99999, and Floor of (that + 1) gives 8 digits. A tolerance of 1 or more
      // gives power 0 or less, which rounds to 0 digits.
      int power = (int)(1.0d / tolerance) - 1;
      return Math.Round(value, power > 0 ? (int)(Math.Floor(Math.Log10(power) + 1)) : 0);
    }
  }
}
