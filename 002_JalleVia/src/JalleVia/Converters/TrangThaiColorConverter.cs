using System;
using System.Globalization;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalleVia.Converters
{
    /// <summary>
    /// Colour of a count by deadline status: with parameter 'ch' (còn hạn, within the deadline) a
    /// count above zero is green, with 'qh' (quá hạn, overdue) red; zero, null or another parameter
    /// stays black.
    /// </summary>
    public class TrangThaiColorConverter : IValueConverter, IMarkupExtension
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null || !double.TryParse(System.Convert.ToString(value, CultureInfo.InvariantCulture), NumberStyles.Any, CultureInfo.InvariantCulture, out var count) || count <= 0)
            {
                return (Color)Application.Current.Resources["ColorBlack"];
            }
            switch (parameter as string)
            {
                case "ch":
                    return (Color)Application.Current.Resources["ColorGreen"];
                case "qh":
                    return (Color)Application.Current.Resources["ColorRed"];
                default:
                    return (Color)Application.Current.Resources["ColorBlack"];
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
