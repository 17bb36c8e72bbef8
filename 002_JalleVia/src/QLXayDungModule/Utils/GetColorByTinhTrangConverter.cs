/*
 * Colours an element by a status ID: the bound int goes to ColorCommand.TinhTrangByID, and the
 * class returns itself as its own markup extension, so XAML can use it inline without a resource
 * entry.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace QLXayDungModule.Utils
{
    /// <summary>
    /// Colour of a status ID, as ColorCommand.TinhTrangByID gives it.
    /// </summary>
    public class GetColorByTinhTrangConverter : IValueConverter, IMarkupExtension
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // A null or non-int value makes this cast throw.
            return ColorCommand.TinhTrangByID((int)value);
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return value;
        }

        public object ProvideValue(IServiceProvider serviceProvider)
        {
            return this;
        }
    }
}
