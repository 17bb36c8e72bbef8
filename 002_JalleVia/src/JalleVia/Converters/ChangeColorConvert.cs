using System;
using System.Globalization;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalleVia.Converters
{
    /// <summary>
    /// Background of a tab button: the selected one (true) takes the primary colour, the others
    /// white.
    /// </summary>
    public class ChangeColorConvert : IValueConverter, IMarkupExtension
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is bool selected && selected ? (Color)Application.Current.Resources["ColorPrimary"] : Color.White;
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
