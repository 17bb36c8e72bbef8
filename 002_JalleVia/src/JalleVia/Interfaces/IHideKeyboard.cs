/*
 * Platform keyboard hook; OnHide takes a bool flag that the implementation interprets.
 */
namespace JalleVia.Interfaces
{
    public interface IHideKeyboard
    {
        void OnHide(bool hide);
    }
}
