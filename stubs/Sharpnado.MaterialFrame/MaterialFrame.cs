// Stand-in for Sharpnado's MaterialFrame: a Frame that holds its material theme, blur style and
// elevation. No blur or shadow is drawn.
using Xamarin.Forms;

namespace Sharpnado.MaterialFrame
{
    public class MaterialFrame : Frame
    {
        /// <summary>
        /// Fewer members than Sharpnado's enums, which also have Dark and AcrylicBlur themes and a
        /// Dark blur style.
        /// </summary>
        public enum Theme { Light, Acrylic }

        public enum BlurStyle { Light, ExtraLight }

        public static readonly BindableProperty MaterialThemeProperty = BindableProperty.Create(nameof(MaterialTheme), typeof(Theme), typeof(MaterialFrame), Theme.Light);
        public static readonly BindableProperty MaterialBlurStyleProperty = BindableProperty.Create(nameof(MaterialBlurStyle), typeof(BlurStyle), typeof(MaterialFrame), BlurStyle.Light);
        public static readonly BindableProperty ElevationProperty = BindableProperty.Create(nameof(Elevation), typeof(float), typeof(MaterialFrame), 0f);

        public Theme MaterialTheme { get => (Theme)GetValue(MaterialThemeProperty); set => SetValue(MaterialThemeProperty, value); }
        public BlurStyle MaterialBlurStyle { get => (BlurStyle)GetValue(MaterialBlurStyleProperty); set => SetValue(MaterialBlurStyleProperty, value); }
        public float Elevation { get => (float)GetValue(ElevationProperty); set => SetValue(ElevationProperty, value); }
    }
}
