// Stand-in for MediaManager.Forms' VideoView: a View that holds its source and playback
// settings and hands its source to CrossMediaManager (the MediaManager stand-in), which plays it;
// nothing is shown here.
using Xamarin.Forms;

namespace MediaManager.Forms
{
    public class VideoView : View
    {
        public static readonly BindableProperty SourceProperty = BindableProperty.Create(nameof(Source), typeof(object), typeof(VideoView),
            propertyChanged: (bindable, oldValue, newValue) => CrossMediaManager.Current.Source = newValue?.ToString());
        public static readonly BindableProperty AutoPlayProperty = BindableProperty.Create(nameof(AutoPlay), typeof(bool), typeof(VideoView), true);
        public static readonly BindableProperty ShowControlsProperty = BindableProperty.Create(nameof(ShowControls), typeof(bool), typeof(VideoView), true);

        public object Source { get => GetValue(SourceProperty); set => SetValue(SourceProperty, value); }
        public bool AutoPlay { get => (bool)GetValue(AutoPlayProperty); set => SetValue(AutoPlayProperty, value); }
        public bool ShowControls { get => (bool)GetValue(ShowControlsProperty); set => SetValue(ShowControlsProperty, value); }
    }
}
