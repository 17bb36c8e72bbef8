using System;
using Xamarin.Forms;

namespace QLXayDungModule.Utils
{
    /// <summary>
    /// A report's status ID as its colour (ColorCommand.TinhTrangByID), for the status bar under
    /// each report of the list.
    /// </summary>
    public class GetColorByTinhTrangConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return ColorCommand.TinhTrangByID(System.Convert.ToInt32(value));
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return value;
        }
    }
}
