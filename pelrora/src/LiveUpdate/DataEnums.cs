/*
 * Enumerations that classify live-update attributes (supports, sections and loadings) and member
 * kinds, whose explicit values run from one to four.
 */
namespace pelrora.LiveUpdate
{
    enum LiveAttributeType
    {
        Undefined,
        SupportNoSprings,
        SupportWithSpringsPoint, SupportWithSpringsLine, SupportWithSpringsArea,
        SectionArbitrary, SectionParametric,
        LoadingConcentratedPoint, LoadingDistributedLine, LoadingDistributedArea, LoadingDistributedNotSupported
    }

    enum MemberType
    {
        Line = 1,
        Surface = 2,
        RigidLink = 3,
        Point = 4
    }
}
