using Xamarin.Forms;

namespace JalleVia.CustomRenderers
{
    /// <summary>
    /// Editor that grows with its text (AutoSize is TextChanges unless the XAML sets it). The
    /// platform renderer rounds its corners when HasRoundedCorner is true and draws an underline
    /// when IsLineBottom is true; both are off by default.
    /// </summary>
    public class ExpandableEditorCustom : Editor
    {
        public static readonly BindableProperty HasRoundedCornerProperty =
            BindableProperty.Create(nameof(HasRoundedCorner), typeof(bool), typeof(ExpandableEditorCustom), false);

        public static readonly BindableProperty IsLineBottomProperty =
            BindableProperty.Create(nameof(IsLineBottom), typeof(bool), typeof(ExpandableEditorCustom), false);

        public ExpandableEditorCustom()
        {
            AutoSize = EditorAutoSizeOption.TextChanges;
        }

        public bool HasRoundedCorner
        {
            get => (bool)GetValue(HasRoundedCornerProperty);
            set => SetValue(HasRoundedCornerProperty, value);
        }

        public bool IsLineBottom
        {
            get => (bool)GetValue(IsLineBottomProperty);
            set => SetValue(IsLineBottomProperty, value);
        }
    }
}
