/*
 * Allowed drag directions: All, Vertical or Horizontal.
 */
namespace JalleVia.CustomRenderers
{
    public enum DragDirectionType
    {
        All,
        Vertical,
        Horizontal
    }
}
