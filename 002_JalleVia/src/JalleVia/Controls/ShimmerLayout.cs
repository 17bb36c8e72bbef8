using Xamarin.Forms;

namespace JalleVia.Controls
{
    /// <summary>
    /// Placeholder shown while a list loads (its content is grey bars); the platform renderer
    /// draws a shimmer across it while IsBusy is true. Callers bind its visibility themselves.
    /// </summary>
    public class ShimmerLayout : ContentView
    {
        public static readonly BindableProperty IsBusyProperty =
            BindableProperty.Create(nameof(IsBusy), typeof(bool), typeof(ShimmerLayout), false);

        public bool IsBusy
        {
            get => (bool)GetValue(IsBusyProperty);
            set => SetValue(IsBusyProperty, value);
        }
    }
}
