// Stand-in for ProgressBarCustom.Control's circular download progress: a View that holds whether
// a download runs and its percentage. No circle is drawn.
using Xamarin.Forms;

namespace ProgressBarCustom.Control
{
    public class CircleProgressBarControl : View
    {
        public static readonly BindableProperty IsDownloadingProperty = BindableProperty.Create(nameof(IsDownloading), typeof(bool), typeof(CircleProgressBarControl), false);
        public static readonly BindableProperty ProgressCunrentProperty = BindableProperty.Create(nameof(ProgressCunrent), typeof(int), typeof(CircleProgressBarControl), 0);

        public bool IsDownloading { get => (bool)GetValue(IsDownloadingProperty); set => SetValue(IsDownloadingProperty, value); }
        public int ProgressCunrent { get => (int)GetValue(ProgressCunrentProperty); set => SetValue(ProgressCunrentProperty, value); }
    }
}
