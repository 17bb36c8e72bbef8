/*
 * Platform status bar and action bar heights, returned as ints.
 */
namespace JalleVia.Interfaces
{
    public interface IDeviceInfo
    {
        int StatusBarGetHeight();

        int ActionBarGetHeight();
    }
}
