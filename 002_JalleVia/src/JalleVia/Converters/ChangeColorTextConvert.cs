using System;
using System.Globalization;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalleVia.Converters
{
    /// <summary>
    /// Text colour of a tab button, the reverse of ChangeColorConvert: white on the selected one
    /// (true), the primary colour on the others.
    /// </summary>
    public class ChangeColorTextConvert : IValueConverter, IMarkupExtension
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is bool selected && selected ? Color.White : (Color)Application.Current.Resources["ColorPrimary"];
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        public object ProvideValue(IServiceProvider serviceProvider)
        {
            return this;
        }
    }
}
