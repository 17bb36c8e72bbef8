namespace JalleVia.Interfaces
{
    /// <summary>
    /// Two overloads: style as the StyleToast enum or as a string. gravity sets where the toast
    /// appears.
    /// </summary>
    public interface IMessageToast
    {
        void ShowToast(string message, int duration, int gravity, StyleToast style, string backgroundcolor);
        
        void ShowToast(string message, int time, int viTri, string style, string background);
    }
}
