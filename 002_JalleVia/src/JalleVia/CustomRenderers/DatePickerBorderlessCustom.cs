using Xamarin.Forms;

namespace JalleVia.CustomRenderers
{
    /// <summary>
    /// DatePicker that the platform renderer draws borderless, or with a border when IsBorder is
    /// true, and with the image named by Image (e.g. "clock") beside the date, sized ImageWidth by
    /// ImageHeight.
    /// </summary>
    public class DatePickerBorderlessCustom : DatePicker
    {
        public static readonly BindableProperty IsBorderProperty =
            BindableProperty.Create(nameof(IsBorder), typeof(bool), typeof(DatePickerBorderlessCustom), false);

        public static readonly BindableProperty ImageProperty =
            BindableProperty.Create(nameof(Image), typeof(string), typeof(DatePickerBorderlessCustom), string.Empty);

        public static readonly BindableProperty ImageHeightProperty =
            BindableProperty.Create(nameof(ImageHeight), typeof(int), typeof(DatePickerBorderlessCustom), 40);

        public static readonly BindableProperty ImageWidthProperty =
            BindableProperty.Create(nameof(ImageWidth), typeof(int), typeof(DatePickerBorderlessCustom), 40);

        public bool IsBorder
        {
            get => (bool)GetValue(IsBorderProperty);
            set => SetValue(IsBorderProperty, value);
        }

        public string Image
        {
            get => (string)GetValue(ImageProperty);
            set => SetValue(ImageProperty, value);
        }

        public int ImageHeight
        {
            get => (int)GetValue(ImageHeightProperty);
            set => SetValue(ImageHeightProperty, value);
        }

        public int ImageWidth
        {
            get => (int)GetValue(ImageWidthProperty);
            set => SetValue(ImageWidthProperty, value);
        }
    }
}
