/*
 * Holds the settings for a beam-shell slice resultant: line members, spacing kind and its text
 * value, moment reference, extent group, optional slice width and several flags. The constructor
 * runs validateSpacingValue, so an instance only exists with a spacing value that fits its spacing
 * kind. setLines keeps one member per id, and Equals relies on that by matching ids regardless of
 * order, while GetHashCode multiplies the ids so their order does not change it either. deepCopy
 * rebuilds through the constructor and the public setters to reproduce the same state.
 */
using BIMExport.Common.Enums;
using BIMExport.Geometry;
using System;
using System.Collections.Generic;
using System.Linq;

namespace BIMExport.LANRITORModelObjects
{
    public class LANRITORBeamShellSliceResultants : LANRITORAttribute, Copyable
    {
        /// <summary>
        /// Accepts three shapes of text: a single number, a ';'-separated list of numbers, or a
        /// ';'-separated list of count@distance tokens such as 2@5;3@10; every token must match the
        /// same shape across the whole list, so 1;2@5 is rejected.
        /// </summary>
        public static void validateSpacingValue(string locationValue, LANRITORBeamShellSliceSpacing spacingType)
        {
            if (string.IsNullOrEmpty(locationValue))
            {
                throw new ArgumentException("Location value cannot be empty.");
            }

            // A token counts as incremental only if splitting on '@' gives exactly two parts and
            // both parse as numbers: 1@10 passes, while 1@2@3 and @10 fail.
            bool isIncrementalSpacingFormat(string _token)
            {
                var incrementRange = _token.Split(new char[] { '@' });
                if (incrementRange.Length != 2) return false;
                double _d;
                return double.TryParse(incrementRange[0], out _d)
                    && double.TryParse(incrementRange[1], out _d);
            }

            // A lone number is allowed for every spacing kind except incremental distances, which
            // need the count@distance form.
            if (double.TryParse(locationValue, out double value))
            {
                if (spacingType == LANRITORBeamShellSliceSpacing.IncrementalDistances)
                {
                    throw new ArgumentException("Incremental distance format must be in the form 1@10.");
                }
            }
            else
            {
                var locs = locationValue.Split(new char[] { ';' });
                bool is_incremental_spacing_format = true;
                bool is_constant_spacing_format = true;
                double _d;
                // Every token is tested against both shapes, and each flag stays true only while
                // all tokens so far match it.
                for (var index = 0; index < locs.Length; index++)
                {
                    var loc = locs[index];
                    is_incremental_spacing_format &= isIncrementalSpacingFormat(loc);
                    is_constant_spacing_format &= double.TryParse(loc, out _d);
                }

                if (!is_incremental_spacing_format
                    && !is_constant_spacing_format)
                {
                    throw new ArgumentException("Invalid location value.");
                }

                if (is_incremental_spacing_format && spacingType != LANRITORBeamShellSliceSpacing.IncrementalDistances)
                {
                    throw new ArgumentException("Incremental distance format (e.g. 1@10) can only be used with incremental distance spacing.");
                }

                if (is_constant_spacing_format && spacingType == LANRITORBeamShellSliceSpacing.IncrementalDistances)
                {
                    throw new ArgumentException("Incremental distance format must be in the form 1@10.");
                }


                // A list such as 1;2;3 reaches here, so constant spacing, which takes its single
                // number through the branch above, rejects it.
                if (is_constant_spacing_format && spacingType == LANRITORBeamShellSliceSpacing.ConstantSpacing)
                {
                    throw new ArgumentException("Constant spacing can only have a single value.");
                }
            }
        }

        private bool m_useSliceWidth;
        private double m_sliceWidth;
        private bool m_includeWholeElementsOnly;
        private LANRITORBeamShellSliceSpacing m_spacing;
        private string m_spacingValue;
        private bool m_momentsAboutNeutral;
        private string m_extentGroup;
        private List<LANRITORLineMember> m_selectedLines = new List<LANRITORLineMember>();

        public bool includeAdditionalSlicesAtPoints { get; set; } = true;
        public bool smoothCorners { get; set; } = true;
        /// <summary>
        /// Slice width starts disabled; validation runs after the fields are set and throws
        /// ArgumentException for an unfit spacing value, so no half-built object is returned.
        /// </summary>
        public LANRITORBeamShellSliceResultants(string name, LANRITORBeamShellSliceSpacing spacing, string spacingValue, bool momentsAboutNeutral, string extentGroup) : base(name)
        {
            m_spacing = spacing;
            m_spacingValue = spacingValue;
            m_momentsAboutNeutral = momentsAboutNeutral;
            m_extentGroup = extentGroup;
            LANRITORBeamShellSliceResultants.validateSpacingValue(m_spacingValue, m_spacing);
        }

        public IEnumerable<LANRITORLineMember> selectedLines => m_selectedLines;
        public LANRITORBeamShellSliceSpacing spacing => m_spacing;
        public string spacingValue => m_spacingValue;
        public bool momentsAboutNeutral => m_momentsAboutNeutral;
        public string extentGroup => m_extentGroup;

        public bool useSliceWidth => m_useSliceWidth;
        public double sliceWidth => m_sliceWidth;
        public bool includeWholeElementsOnly => m_includeWholeElementsOnly;
        public double distanceForChainage { get; set; }
        public double rotation { get; set; }

        /// <summary>
        /// Duplicates by member id are dropped, keeping one entry per id; the new list holds the
        /// same member objects that were passed in.
        /// </summary>
        public void setLines(IEnumerable<LANRITORLineMember> lines)
        {
            m_selectedLines = lines.ToHashSet(new MemberIdComparer()).ToList();
        }

        public void enableSliceWidth(double sliceWidth, bool includeWholeElementsOnly)
        {
            m_useSliceWidth = true;
            m_sliceWidth = sliceWidth;
            m_includeWholeElementsOnly = includeWholeElementsOnly;
        }

        public void disableSliceWidth()
        {
            m_useSliceWidth = false;
            m_sliceWidth = 0;
            m_includeWholeElementsOnly = false;
        }

        public override bool Equals(Object obj)
        {
            LANRITORBeamShellSliceResultants that = obj as LANRITORBeamShellSliceResultants;
            if (that == null) return false;

            // With setLines having removed duplicate ids, equal counts plus every id here being
            // found there means both hold the same set of ids in any order.
            if (m_selectedLines.Count != that.m_selectedLines.Count) return false;

            foreach (var line in m_selectedLines)
            {
                var isIdenticalItemInTheOtherList = that.m_selectedLines.Any(l => l.id == line.id);
                if (!isIdenticalItemInTheOtherList) return false;
            }

            // XOR is true when exactly one side uses slice width, so a mismatch in the flag alone
            // makes the objects unequal.
            var same_slice_width = m_useSliceWidth ^ that.m_useSliceWidth;
            if (same_slice_width) return false;

            if (this.m_useSliceWidth)
            {
                var config_are_equal = MathHelpers.isEqual(this.m_sliceWidth, that.m_sliceWidth, MathHelpers.DefaultAbsoluteTolerance, MathHelpers.DefaultRelativeTolerance)
                    && this.m_includeWholeElementsOnly == that.m_includeWholeElementsOnly;
                if (!config_are_equal) return false;
            }

            // base.Equals compares names; the doubles are compared within the shared absolute and
            // relative tolerances rather than exactly.
            return base.Equals(obj) 
                && (this.m_spacing == that.m_spacing)
                && (this.m_momentsAboutNeutral == that.m_momentsAboutNeutral)
                && (string.Equals(this.m_spacingValue, that.m_spacingValue))
                && (string.Equals(this.m_extentGroup, that.m_extentGroup))
                && (this.includeAdditionalSlicesAtPoints == that.includeAdditionalSlicesAtPoints)
                && (MathHelpers.isEqual(this.distanceForChainage, that.distanceForChainage, MathHelpers.DefaultAbsoluteTolerance, MathHelpers.DefaultRelativeTolerance))
                && (this.smoothCorners == that.smoothCorners)
                && (MathHelpers.isEqual(this.rotation, that.rotation, MathHelpers.DefaultAbsoluteTolerance, MathHelpers.DefaultRelativeTolerance));
        }

        public override int GetHashCode()
        {
            // Line ids are multiplied together, so the result does not depend on list order,
            // matching the order-free id check in Equals.
            int hash = 17; // Choose a prime number
            foreach (var l in m_selectedLines)
                hash *= l.id.GetHashCode();

            hash = hash * this.m_useSliceWidth.GetHashCode() * 31;
            hash = hash * this.m_sliceWidth.GetHashCode() * 31;
            hash = hash * this.m_includeWholeElementsOnly.GetHashCode() * 31;

            hash = hash * this.m_spacing.GetHashCode() * 31;
            hash = hash * this.m_momentsAboutNeutral.GetHashCode() * 31;
            // spacingValue needs no null guard because the constructor rejects null or empty
            // values.
            hash = hash * this.m_spacingValue.GetHashCode() * 31;
            hash = hash * (this.m_extentGroup?.GetHashCode() ?? 0) * 31;
            hash = hash * this.includeAdditionalSlicesAtPoints.GetHashCode() * 31;
            // Rounded with the relative tolerance, since Equals compares these doubles within
            // tolerance instead of exactly.
            hash = hash * MathHelpers.round(this.distanceForChainage, MathHelpers.DefaultRelativeTolerance).GetHashCode() * 31;
            hash = hash * this.smoothCorners.GetHashCode() * 31;
            hash = hash * MathHelpers.round(this.rotation, MathHelpers.DefaultRelativeTolerance).GetHashCode() * 31;
            hash = hash * base.GetHashCode() * 31;

            return hash;
        }

        /// <summary>
        /// Rebuilding through the constructor re-runs spacing validation; slice width is enabled
        /// only when set, and setLines gives the copy its own list while the line member objects
        /// themselves are shared.
        /// </summary>
        public object deepCopy()
        {
            var resultants = new LANRITORBeamShellSliceResultants(this.name, this.spacing, this.spacingValue, this.momentsAboutNeutral, this.extentGroup)
            {
                rotation = this.rotation,
                smoothCorners = this.smoothCorners,
                distanceForChainage = this.distanceForChainage,
                includeAdditionalSlicesAtPoints = this.includeAdditionalSlicesAtPoints
            };
            if (this.useSliceWidth)
            {
                resultants.enableSliceWidth(this.sliceWidth, this.includeWholeElementsOnly);
            }
            resultants.setLines(m_selectedLines);
            return resultants;
        }

        /// <summary>
        /// Identifies line members by id alone, letting setLines collapse different objects that
        /// carry the same id.
        /// </summary>
        private class MemberIdComparer : IEqualityComparer<LANRITORLineMember>
        {
            public bool Equals(LANRITORLineMember x, LANRITORLineMember y)
            {
                return x.id == y.id;
            }

            public int GetHashCode(LANRITORLineMember obj)
            {
                return obj.id.GetHashCode();
            }
        }
    }
}
