using System;
using System.Globalization;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalleVia.Converters.VPTT
{
    /// <summary>
    /// Colour of a violation's status, as the violation detail shows it: 1, 6, 7 and 14 blue, 2 and
    /// 9 orange, 3, 4, 5, 10 and 15 green, any other status or none red.
    /// </summary>
    public class TinhTrangColorConverter : IValueConverter, IMarkupExtension
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            long tinhTrangID;
            if (value == null || !long.TryParse(value.ToString(), out tinhTrangID))
            {
                return (Color)Application.Current.Resources["ColorRed"];
            }
            switch (tinhTrangID)
            {
                case 1:
                case 6:
                case 7:
                case 14:
                    return (Color)Application.Current.Resources["ColorBlue"];
                case 2:
                case 9:
                    return (Color)Application.Current.Resources["ColorOrange"];
                case 3:
                case 4:
                case 5:
                case 10:
                case 15:
                    return (Color)Application.Current.Resources["ColorGreen"];
                default:
                    return (Color)Application.Current.Resources["ColorRed"];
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
