/*
 * Maps a bound violation status to a colour by handing it to ChiTietVPTTView.TinhTrangColor, so
 * rows and the detail view share one colouring.
 */
using System;
using System.Globalization;
using JalleVia.Extensions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalleVia.Converters.VPTT
{
    /// <summary>
    /// Colour of a violation's status, as the violation detail (ChiTietVPTTView) shows it.
    /// </summary>
    public class TinhTrangColorConverter : IValueConverter, IMarkupExtension
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            long tinhTrangID;
            // The status is read as a long from its text: 5 or "5" passes 5, while null or "abc"
            // passes null.
            return ChiTietVPTTView.TinhTrangColor(value != null && long.TryParse(value.ToString(), out tinhTrangID) ? tinhTrangID : (long?)null);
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
