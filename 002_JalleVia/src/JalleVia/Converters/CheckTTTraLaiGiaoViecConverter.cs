using System;
using System.Globalization;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalleVia.Converters
{
    /// <summary>
    /// Whether a task's returned text (nội dung trả lại) shows: only for a task whose report was
    /// returned (status 4). Task statuses: 1 assigned, 2 reported and waiting for approval, 3
    /// approved, 4 returned.
    /// </summary>
    public class CheckTTTraLaiGiaoViecConverter : IValueConverter, IMarkupExtension
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value != null && value.ToString() == "4";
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
