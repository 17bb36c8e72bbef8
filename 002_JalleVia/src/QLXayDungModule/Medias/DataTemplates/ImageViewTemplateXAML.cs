/*
 * Shows one Image; a change to ImageSource is copied into its Source.
 */
using Xamarin.Forms;

namespace QLXayDungModule.Medias.DataTemplates
{
    /// <summary>
    /// Slide that shows an image (ImageSource, e.g. a file's address) filling the slide.
    /// </summary>
    public class ImageViewTemplateXAML : StackLayout
    {
        public static readonly BindableProperty ImageSourceProperty =
            BindableProperty.Create(nameof(ImageSource), typeof(ImageSource), typeof(ImageViewTemplateXAML), null,
                propertyChanged: (bindable, oldValue, newValue) => ((ImageViewTemplateXAML)bindable).image.Source = (ImageSource)newValue);

        private readonly Image image;

        public ImageViewTemplateXAML()
        {
            // AspectFit keeps the whole image visible inside the slide, and FillAndExpand gives it
            // the slide's remaining height.
            image = new Image { Aspect = Aspect.AspectFit, VerticalOptions = LayoutOptions.FillAndExpand };
            Children.Add(image);
        }

        public ImageSource ImageSource
        {
            get => (ImageSource)GetValue(ImageSourceProperty);
            set => SetValue(ImageSourceProperty, value);
        }
    }
}
