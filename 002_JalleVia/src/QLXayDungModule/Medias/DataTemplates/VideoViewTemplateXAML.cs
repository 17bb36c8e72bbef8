/*
 * Stacks a thumbnail Image above a MediaManager VideoView. UrlVideo is passed straight into the
 * video's Source, and ImageSource into the thumbnail, each through its own property-changed
 * callback.
 */
using MediaManager.Forms;
using Xamarin.Forms;

namespace QLXayDungModule.Medias.DataTemplates
{
    /// <summary>
    /// Slide that plays a video (UrlVideo) with the player's controls, its thumbnail (ImageSource)
    /// shown until it plays.
    /// </summary>
    public class VideoViewTemplateXAML : StackLayout
    {
        public static readonly BindableProperty UrlVideoProperty =
            BindableProperty.Create(nameof(UrlVideo), typeof(string), typeof(VideoViewTemplateXAML), null,
                propertyChanged: (bindable, oldValue, newValue) => ((VideoViewTemplateXAML)bindable).video.Source = newValue);

        public static readonly BindableProperty ImageSourceProperty =
            BindableProperty.Create(nameof(ImageSource), typeof(ImageSource), typeof(VideoViewTemplateXAML), null,
                propertyChanged: (bindable, oldValue, newValue) => ((VideoViewTemplateXAML)bindable).thumb.Source = (ImageSource)newValue);

        private readonly VideoView video;
        private readonly Image thumb;

        public VideoViewTemplateXAML()
        {
            thumb = new Image { Aspect = Aspect.AspectFit };
            // Nothing plays until the user starts it with the player's controls. FillAndExpand
            // gives the player the height the thumbnail leaves over.
            video = new VideoView { AutoPlay = false, ShowControls = true, VerticalOptions = LayoutOptions.FillAndExpand };
            // Added first, so the thumbnail sits above the player.
            Children.Add(thumb);
            Children.Add(video);
        }

        public string UrlVideo
        {
            get => (string)GetValue(UrlVideoProperty);
            set => SetValue(UrlVideoProperty, value);
        }

        public ImageSource ImageSource
        {
            get => (ImageSource)GetValue(ImageSourceProperty);
            set => SetValue(ImageSourceProperty, value);
        }
    }
}
