using System;
using System.Globalization;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalleVia.Converters
{
    /// <summary>
    /// Colour of a repair item's appraisal result (ThamDinh): passed green, failed red, not yet
    /// appraised black.
    /// </summary>
    public class CheckColorHangMucConverter : IValueConverter, IMarkupExtension
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is bool dat ? (Color)Application.Current.Resources[dat ? "ColorGreen" : "ColorRed"] : (Color)Application.Current.Resources["ColorBlack"];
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
