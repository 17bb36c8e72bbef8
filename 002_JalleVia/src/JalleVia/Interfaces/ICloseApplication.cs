/*
 * Platform hook that closes the app when CloseApp is called.
 */
namespace JalleVia.Interfaces
{
    public interface ICloseApplication
    {

        void CloseApp();
    }
}
