using Xamarin.Forms;

namespace JalleVia.CustomRenderers
{
    /// <summary>
    /// Message box of the chat: an Editor, so a long message wraps and, with AutoSize, grows; the
    /// platform renderer draws its underline only when IsLineBottom is true (the default).
    /// </summary>
    public class EntryChatCustom : Editor
    {
        public static readonly BindableProperty IsLineBottomProperty =
            BindableProperty.Create(nameof(IsLineBottom), typeof(bool), typeof(EntryChatCustom), true);

        public bool IsLineBottom
        {
            get => (bool)GetValue(IsLineBottomProperty);
            set => SetValue(IsLineBottomProperty, value);
        }
    }
}
