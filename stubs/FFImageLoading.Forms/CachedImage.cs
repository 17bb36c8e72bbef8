// Stand-in for FFImageLoading.Forms' CachedImage: an Xamarin.Forms Image that holds the caching,
// placeholder and transformation settings the app gives it. Nothing is drawn or cached here.
using System.Collections.Generic;
using FFImageLoading.Cache;
using FFImageLoading.Work;
using Xamarin.Forms;

namespace FFImageLoading.Forms
{
    public class CachedImage : Image
    {
        public static readonly BindableProperty CacheTypeProperty = BindableProperty.Create(nameof(CacheType), typeof(CacheType), typeof(CachedImage), CacheType.All);
        public static readonly BindableProperty DownsampleToViewSizeProperty = BindableProperty.Create(nameof(DownsampleToViewSize), typeof(bool), typeof(CachedImage), false);
        public static readonly BindableProperty DownsampleWidthProperty = BindableProperty.Create(nameof(DownsampleWidth), typeof(double), typeof(CachedImage), 0d);
        public static readonly BindableProperty BitmapOptimizationsProperty = BindableProperty.Create(nameof(BitmapOptimizations), typeof(bool), typeof(CachedImage), false);
        public static readonly BindableProperty LoadingPlaceholderProperty = BindableProperty.Create(nameof(LoadingPlaceholder), typeof(ImageSource), typeof(CachedImage));
        public static readonly BindableProperty ErrorPlaceholderProperty = BindableProperty.Create(nameof(ErrorPlaceholder), typeof(ImageSource), typeof(CachedImage));
        public static readonly BindableProperty TransformationsProperty = BindableProperty.Create(nameof(Transformations), typeof(List<ITransformation>), typeof(CachedImage),
            defaultValueCreator: bindable => new List<ITransformation>());

        public CacheType CacheType { get => (CacheType)GetValue(CacheTypeProperty); set => SetValue(CacheTypeProperty, value); }
        public bool DownsampleToViewSize { get => (bool)GetValue(DownsampleToViewSizeProperty); set => SetValue(DownsampleToViewSizeProperty, value); }
        public double DownsampleWidth { get => (double)GetValue(DownsampleWidthProperty); set => SetValue(DownsampleWidthProperty, value); }
        public bool BitmapOptimizations { get => (bool)GetValue(BitmapOptimizationsProperty); set => SetValue(BitmapOptimizationsProperty, value); }
        public ImageSource LoadingPlaceholder { get => (ImageSource)GetValue(LoadingPlaceholderProperty); set => SetValue(LoadingPlaceholderProperty, value); }
        public ImageSource ErrorPlaceholder { get => (ImageSource)GetValue(ErrorPlaceholderProperty); set => SetValue(ErrorPlaceholderProperty, value); }
        public List<ITransformation> Transformations { get => (List<ITransformation>)GetValue(TransformationsProperty); set => SetValue(TransformationsProperty, value); }
    }
}

namespace FFImageLoading.Cache
{
    /// <summary>
    /// This stub has no Disk member and orders its members differently from FFImageLoading, which
    /// defines Memory, Disk, All and None, so the numeric values differ.
    /// </summary>
    public enum CacheType { All, Memory, None }
}

namespace FFImageLoading.Work
{
    /// <summary>What CachedImage.Transformations holds; the transformations themselves live in FFImageLoading.Transformations.</summary>
    public interface ITransformation { }
}
