using System;
using System.Globalization;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalleVia.Converters.VPTT
{
    /// <summary>
    /// Margin of a message in the report thread: "right" leaves room on the right (the reporter's
    /// message on the left), "left" room on the left (a reply on the right); anything else none.
    /// </summary>
    public class MarginPhanAnh : IValueConverter, IMarkupExtension
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            switch (value as string)
            {
                case "right":
                    return new Thickness(0, 0, 50, 0);
                case "left":
                    return new Thickness(50, 0, 0, 0);
                default:
                    return new Thickness(0);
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
