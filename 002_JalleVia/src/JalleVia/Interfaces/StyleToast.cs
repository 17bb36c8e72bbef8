/*
 * Toast style choices; DEFAULT is the zero value.
 */
namespace JalleVia.Interfaces
{
    public enum StyleToast
    {
        DEFAULT,
        SUCCESS,
        FAIL,
        WARNING,
        INFO,
        CUSTOM
    }
}
