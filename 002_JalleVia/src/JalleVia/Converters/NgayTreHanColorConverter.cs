using System;
using System.Globalization;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalleVia.Converters
{
    /// <summary>
    /// Colour of a processing step's day count: below zero the step ran past its deadline (red),
    /// otherwise it was on time (green); no count stays black.
    /// </summary>
    public class NgayTreHanColorConverter : IValueConverter, IMarkupExtension
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null || !double.TryParse(System.Convert.ToString(value, CultureInfo.InvariantCulture), NumberStyles.Any, CultureInfo.InvariantCulture, out var days))
                return (Color)Application.Current.Resources["ColorBlack"];
            return (Color)Application.Current.Resources[days < 0 ? "ColorRed" : "ColorGreen"];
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
