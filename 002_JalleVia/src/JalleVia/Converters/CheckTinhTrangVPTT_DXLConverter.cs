using System;
using System.Globalization;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalleVia.Converters
{
    /// <summary>
    /// Whether a row still shows its handling button: false once the item is handled (đã xử lý).
    /// With parameter 'BienBan' (a violation record) the handled statuses are those the violation
    /// detail shows in green (3, 4, 5, 10, 15); with 'HoSo' (a dossier complaint) status 15. A null
    /// status is not handled.
    /// </summary>
    public class CheckTinhTrangVPTT_DXLConverter : IValueConverter, IMarkupExtension
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            long tinhTrangID;
            if (value == null || !long.TryParse(value.ToString(), out tinhTrangID))
            {
                return true;
            }
            switch (parameter as string)
            {
                case "HoSo":
                    return tinhTrangID != 15;
                default:
                    return !(tinhTrangID == 3 || tinhTrangID == 4 || tinhTrangID == 5 || tinhTrangID == 10 || tinhTrangID == 15);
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
