using System;
using System.Globalization;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalleVia.Converters.DKSC
{
    /// <summary>
    /// Colour of a repair registration's status: 1 (waiting for a verification date) red, 2
    /// (waiting for verification) and 3 (verified, waiting for approval) orange, 4 (approved)
    /// green, any other the primary colour.
    /// </summary>
    public class CheckColorTinhTrangConvert : IValueConverter, IMarkupExtension
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            switch (value?.ToString())
            {
                case "1":
                    return (Color)Application.Current.Resources["ColorRed"];
                case "2":
                case "3":
                    return (Color)Application.Current.Resources["ColorOrange"];
                case "4":
                    return (Color)Application.Current.Resources["ColorGreen"];
                default:
                    return (Color)Application.Current.Resources["ColorPrimary"];
            }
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
