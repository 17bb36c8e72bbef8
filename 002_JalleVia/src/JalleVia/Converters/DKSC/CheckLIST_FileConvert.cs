using System;
using System.Globalization;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalleVia.Converters.DKSC
{
    /// <summary>
    /// True when the list of files holds at least one file; null or an empty list gives false.
    /// </summary>
    public class CheckLIST_FileConvert : IValueConverter, IMarkupExtension
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is System.Collections.ICollection files)
            {
                return files.Count > 0;
            }
            if (value is System.Collections.IEnumerable items)
            {
                return items.GetEnumerator().MoveNext();
            }
            return false;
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
