/*
 * Image placement choice, either Left or Right, for a layout.
 */
namespace JalleVia.CustomRenderers
{
    public enum ImageAlignment
    {
        Left,
        Right
    }
}
