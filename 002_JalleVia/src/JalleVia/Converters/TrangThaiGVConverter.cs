using System;
using System.Globalization;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalleVia.Converters
{
    /// <summary>
    /// Colour of a task's approval text by status (see CheckTTTraLaiGiaoViecConverter): approved
    /// (3) green, returned (4) red, waiting for approval (2) orange, any other status the primary
    /// colour.
    /// </summary>
    public class TrangThaiGVConverter : IValueConverter, IMarkupExtension
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            switch (value?.ToString())
            {
                case "3":
                    return (Color)Application.Current.Resources["ColorGreen"];
                case "4":
                    return (Color)Application.Current.Resources["ColorRed"];
                case "2":
                    return (Color)Application.Current.Resources["ColorOrange"];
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
