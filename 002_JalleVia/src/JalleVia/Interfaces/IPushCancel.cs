/*
 * Cancels a platform push notification by its int id.
 */
namespace JalleVia.Interfaces
{
    public interface IPushCancel
    {
        void CancelPush(int id);
    }
}
