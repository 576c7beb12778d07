/*
 * Builds rigid links between the members found at two points. It also flips existing links so
 * that, where it can, no point is the primary end of more than one link. The flipping first lists,
 * for every point, the ids of the links that touch it. It then repeatedly picks a point, turns one
 * of its links to start there, and strikes that link from every point's list until no ids remain.
 * Links are turned by calling reverse on the links held in the shared model data.
 */
using BIMExport.Common;
using BIMExport.LANRITORModelObjects;
using System;
using System.Collections.Generic;
using System.Linq;

namespace BIMExport.Converter
{
    public class LANRITORRigidLinkConverter
    {
        private LANRITORModelData m_lanritorModelData = null;

        public LANRITORRigidLinkConverter(LANRITORModelData lanritorModelData)
        {
            m_lanritorModelData = lanritorModelData;
        }

        public LANRITORRigidLink getConvertedRigidLink(LANRITORGeometry.LANRITORPoint linkStartPoint,
            LANRITORGeometry.LANRITORPoint linkEndPoint)
        {
            LANRITORPointFeature startPointFeature = m_lanritorModelData.featureDb.getPointFeatureAt(linkStartPoint);
            LANRITORPointFeature endPointFeature = m_lanritorModelData.featureDb.getPointFeatureAt(linkEndPoint);

            // If either end has no point feature the result is null, not an exception. Each
            // associated member is cast to a point member, so a feature tied to any other member
            // type throws InvalidCastException.
            if (startPointFeature == null || endPointFeature == null)
            {
                return null;
            }

            return LANRITORRigidLink.create(m_lanritorModelData.analysisCategory,
                (LANRITORPointMember)startPointFeature.associatedMember,
                (LANRITORPointMember)endPointFeature.associatedMember);
        }

        /// <summary>
        /// Returns at once when no point touches more than one link, including when there are no
        /// links at all.
        /// </summary>
        public void setUniquePrimaryJointPointsForRigidLinks()
        {
            if (primaryPointsAreUnique(out var pointsConnectedToLinks))
            {
                return;
            }

            var pointsSetAsPrimary = new List<LANRITORGeometry.LANRITORPoint>();
            // Caps the passes at 1000 per link. If the cap is reached, the method returns without
            // an error and leaves any remaining links as they are.
            var safetyCounter = (m_lanritorModelData.rigidLinks.Count) * 1000;

            for (var counter = 0; pointsConnectedToLinks.Count > 0 && counter < safetyCounter; counter++)
            {
                try
                {
                    // set a link where all points have connections - prefer point with least links
                    setAssumedLinkWhenAllPointsHaveMoreThanOneConnectedLink(pointsConnectedToLinks,
                        pointsSetAsPrimary);
                }
                catch (CouldNotCreateLinksWithUniquePrimaryPoints)
                {
                    throw;
                }

                // set links to end points with only one link until no links remain
                removePointsWithOneConnectedLink(pointsConnectedToLinks, pointsSetAsPrimary);
                removePointsWithZeroConnectedLinks(pointsConnectedToLinks);
            }
        }
        /// <summary>
        /// Picks the point with the fewest remaining links that is not yet marked primary; a tie
        /// goes to the first such point met during enumeration. Only when that point has two or
        /// more links is it marked primary and its first listed link turned to start from it. With
        /// one link, the work is left to removePointsWithOneConnectedLink. Example: links 1 A-B, 2
        /// B-C and 3 C-A give every point two links; if A is met first, link 1 starts at A and is
        /// struck, leaving A:[3], B:[2], C:[2,3].
        /// </summary>
        private void setAssumedLinkWhenAllPointsHaveMoreThanOneConnectedLink(
            Dictionary<LANRITORGeometry.LANRITORPoint, List<int>> pointsConnectedToLinks,
            List<LANRITORGeometry.LANRITORPoint> pointsSetAsPrimary)
        {
            // find point with least number of links
            int minConnectedLinks = Int32.MaxValue;
            LANRITORGeometry.LANRITORPoint pointWithLeastLinks = null;
            int linkId = -1;
            foreach (var pointLinkNumberPair in pointsConnectedToLinks)
            {
                if (pointLinkNumberPair.Value.Count < minConnectedLinks &&
                    !pointsSetAsPrimary.Contains(pointLinkNumberPair.Key))
                {
                    minConnectedLinks = pointLinkNumberPair.Value.Count;
                    pointWithLeastLinks = pointLinkNumberPair.Key;
                    linkId = pointLinkNumberPair.Value[0];
                }
            }

            // Every remaining point is already primary, so no further point can take a link.
            if (pointWithLeastLinks == null)
            {
                throw new CouldNotCreateLinksWithUniquePrimaryPoints();
            }

            if (minConnectedLinks > 1)
            {
                pointsSetAsPrimary.Add(pointWithLeastLinks);
                setLinkToStartFromPoint(pointsConnectedToLinks, pointWithLeastLinks, linkId);
            }
        }

        /// <summary>
        /// Continuing the example: A has one link but is already primary, so it is skipped. B's
        /// only link, 2, is turned to start at B, which leaves C with just link 3; if C comes later
        /// in the same pass, link 3 starts at C. Points handled here are not added to
        /// pointsSetAsPrimary.
        /// </summary>
        private void removePointsWithOneConnectedLink(
            Dictionary<LANRITORGeometry.LANRITORPoint, List<int>> pointsConnectedToLinks,
            List<LANRITORGeometry.LANRITORPoint> pointsSetAsPrimary)
        {
            foreach (var pointWithLink in pointsConnectedToLinks)
            {
                if (pointWithLink.Value.Count == 1 &&
                    !pointsSetAsPrimary.Contains(pointWithLink.Key))
                {
                    setLinkToStartFromPoint(pointsConnectedToLinks, pointWithLink.Key, pointWithLink.Value[0]);
                }
            }
        }

        private void removePointsWithZeroConnectedLinks(
            Dictionary<LANRITORGeometry.LANRITORPoint, List<int>> pointsConnectedToLinks)
        {
            // Drops each point whose list is now empty, so the outer loop ends once every link has
            // been struck.
            for (var i = pointsConnectedToLinks.Count - 1; i >= 0; i--)
            {
                var pointWithLinks = pointsConnectedToLinks.ElementAt(i);
                if (pointWithLinks.Value.Count == 0)
                {
                    pointsConnectedToLinks.Remove(pointWithLinks.Key);
                }
            }
        }

        private void setLinkToStartFromPoint(Dictionary<LANRITORGeometry.LANRITORPoint, List<int>> pointsConnectedToLinks,
            LANRITORGeometry.LANRITORPoint point, int linkId)
        {
            LANRITORRigidLink link = m_lanritorModelData.getRigidLinkById(linkId);
            // A link is reversed only when its primary end is not already at the point.
            if (!link.primary.point.coincidesWith(point))
            {
                link.reverse();
            }

            // The id is struck from every list, including the link's other end, so each link is
            // turned at most once.
            foreach (var pointToLinks in pointsConnectedToLinks)
            {
                if (pointToLinks.Value.Contains(linkId))
                {
                    pointToLinks.Value.Remove(linkId);
                }
            }
        }

        /// <summary>
        /// Both ends of a link count, so a point that is primary of one link and secondary of
        /// another already makes the result false.
        /// </summary>
        private bool primaryPointsAreUnique(out Dictionary<LANRITORGeometry.LANRITORPoint, List<int>> primaryPoints)
        {
            primaryPoints = new Dictionary<LANRITORGeometry.LANRITORPoint, List<int>>();

            foreach (var rigidLink in m_lanritorModelData.rigidLinks)
            {
                if (!primaryPoints.ContainsKey(rigidLink.primary.point))
                {
                    primaryPoints.Add(rigidLink.primary.point, new List<int>());
                }

                if (!primaryPoints.ContainsKey(rigidLink.secondary.point))
                {
                    primaryPoints.Add(rigidLink.secondary.point, new List<int>());
                }

                primaryPoints[rigidLink.primary.point].Add(rigidLink.id);
                primaryPoints[rigidLink.secondary.point].Add(rigidLink.id);
            }

            return primaryPoints.Where(a => a.Value.Count > 1).Count() > 0 ? false : true;
        }

        public class CouldNotCreateLinksWithUniquePrimaryPoints : Exception { }
        public class RigidLinkCouldNotBeMappedToMember : Exception { }
    }
}
