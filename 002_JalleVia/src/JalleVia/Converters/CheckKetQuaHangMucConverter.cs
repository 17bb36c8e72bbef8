using System;
using System.Globalization;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalleVia.Converters
{
    /// <summary>
    /// Result of a repair item's appraisal (ThamDinh): true passes ("Đạt"), false fails
    /// ("Không đạt"); not yet appraised (null) gives no text.
    /// </summary>
    public class CheckKetQuaHangMucConverter : IValueConverter, IMarkupExtension
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is bool dat ? (dat ? "Đạt" : "Không đạt") : null;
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
