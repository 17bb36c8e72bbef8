/*
 * Lists nine badge placements: four corners, the center, and the middle of each edge.
 */
namespace JalleVia.Tabbar
{
    public enum BadgePosition
    {
        PositionTopRight,
        PositionTopLeft,
        PositionBottomRight,
        PositionBottomLeft,
        PositionCenter,
        PositionTopCenter,
        PositionBottomCenter,
        PositionLeftCenter,
        PositionRightCenter,
    }
}
