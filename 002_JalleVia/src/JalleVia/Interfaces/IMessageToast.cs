/*
 * The two ShowToast overloads differ only in the style argument: the StyleToast enum or a string.
 */
namespace JalleVia.Interfaces
{
    public interface IMessageToast
    {
        void ShowToast(string message, int time, int viTri, StyleToast style, string background);
        
        void ShowToast(string message, int time, int viTri, string style, string background);
    }
}
