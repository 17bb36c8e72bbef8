/*
 * Chooses whether a drag starts on Touch or on LongPress.
 */
namespace JalleVia.CustomRenderers
{
    public enum DragMode
    {
        Touch,
        LongPress
    }
}
