/*
 * Platform call that hides the on-screen keyboard.
 */
namespace JalleVia.Interfaces
{
    public interface IKeyboardHelper
    {
        void HideKeyboard();
    }
}
