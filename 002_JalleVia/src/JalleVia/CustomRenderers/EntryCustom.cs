using Xamarin.Forms;

namespace JalleVia.CustomRenderers
{
    /// <summary>
    /// Entry whose underline the platform renderer draws only when IsLineBottom is true (the
    /// default).
    /// </summary>
    public class EntryCustom : Entry
    {
        public static readonly BindableProperty IsLineBottomProperty =
            BindableProperty.Create(nameof(IsLineBottom), typeof(bool), typeof(EntryCustom), true);

        public bool IsLineBottom
        {
            get => (bool)GetValue(IsLineBottomProperty);
            set => SetValue(IsLineBottomProperty, value);
        }
    }
}
