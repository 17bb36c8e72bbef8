// Stand-in for Syncfusion's SfLinearProgressBar: a View that holds its progress, track and
// range colours. Nothing is drawn or animated.
using System.Collections.ObjectModel;
using Xamarin.Forms;

namespace Syncfusion.XForms.ProgressBar
{
    /// <summary>
    /// Only SinInOut here; Syncfusion's EasingEffects has more members, such as Linear.
    /// </summary>
    public enum EasingEffects { SinInOut }

    public class RangeColor : BindableObject
    {
        public static readonly BindableProperty ColorProperty = BindableProperty.Create(nameof(Color), typeof(Color), typeof(RangeColor), Color.Default);
        public static readonly BindableProperty StartProperty = BindableProperty.Create(nameof(Start), typeof(double), typeof(RangeColor), 0d);
        public static readonly BindableProperty EndProperty = BindableProperty.Create(nameof(End), typeof(double), typeof(RangeColor), 0d);
        public static readonly BindableProperty IsGradientProperty = BindableProperty.Create(nameof(IsGradient), typeof(bool), typeof(RangeColor), false);

        public Color Color { get => (Color)GetValue(ColorProperty); set => SetValue(ColorProperty, value); }
        public double Start { get => (double)GetValue(StartProperty); set => SetValue(StartProperty, value); }
        public double End { get => (double)GetValue(EndProperty); set => SetValue(EndProperty, value); }
        public bool IsGradient { get => (bool)GetValue(IsGradientProperty); set => SetValue(IsGradientProperty, value); }
    }

    public class RangeColorCollection : ObservableCollection<RangeColor> { }

    public class SfLinearProgressBar : View
    {
        /// <summary>
        /// Progress is stored as given, with no Minimum or Maximum to measure it against;
        /// Syncfusion's bar has both, 0 and 100 by default.
        /// </summary>
        public static readonly BindableProperty ProgressProperty = BindableProperty.Create(nameof(Progress), typeof(double), typeof(SfLinearProgressBar), 0d, BindingMode.TwoWay);
        public static readonly BindableProperty CornerRadiusProperty = BindableProperty.Create(nameof(CornerRadius), typeof(double), typeof(SfLinearProgressBar), 0d);
        public static readonly BindableProperty TrackHeightProperty = BindableProperty.Create(nameof(TrackHeight), typeof(double), typeof(SfLinearProgressBar), 5d);
        public static readonly BindableProperty EasingEffectProperty = BindableProperty.Create(nameof(EasingEffect), typeof(EasingEffects), typeof(SfLinearProgressBar), EasingEffects.SinInOut);
        public static readonly BindableProperty RangeColorsProperty = BindableProperty.Create(nameof(RangeColors), typeof(RangeColorCollection), typeof(SfLinearProgressBar),
            defaultValueCreator: bindable => new RangeColorCollection());

        public double Progress { get => (double)GetValue(ProgressProperty); set => SetValue(ProgressProperty, value); }
        public double CornerRadius { get => (double)GetValue(CornerRadiusProperty); set => SetValue(CornerRadiusProperty, value); }
        public double TrackHeight { get => (double)GetValue(TrackHeightProperty); set => SetValue(TrackHeightProperty, value); }
        public EasingEffects EasingEffect { get => (EasingEffects)GetValue(EasingEffectProperty); set => SetValue(EasingEffectProperty, value); }
        public RangeColorCollection RangeColors { get => (RangeColorCollection)GetValue(RangeColorsProperty); set => SetValue(RangeColorsProperty, value); }
    }
}
