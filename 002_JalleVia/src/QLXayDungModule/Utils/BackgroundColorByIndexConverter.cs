/*
 * Gives alternating row backgrounds from an int index: even values get the CamPhanNhatColor
 * resource and odd values get XanhPhanNhatColor, e.g. 4 gives CamPhanNhatColor and 7 gives
 * XanhPhanNhatColor.
 */
using System;
using Xamarin.Forms;

namespace QLXayDungModule.Utils
{
    public class BackgroundColorByIndexConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            try
            {
                // Only a boxed int unboxes here; null or any other type throws, and the catch
                // returns red.
                var intValue = (int)value;
                return (intValue % 2 == 0) ? (Color)Application.Current.Resources["CamPhanNhatColor"] : (Color)Application.Current.Resources["XanhPhanNhatColor"];
            }
            catch (Exception)
            {
                return Color.Red;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return value;
        }


    }
}
