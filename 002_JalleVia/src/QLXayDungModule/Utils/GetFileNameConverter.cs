using System;
using Xamarin.Forms;

namespace QLXayDungModule.Utils
{
    /// <summary>
    /// Shows a file by its name: the text after the last '/' or '\' of its path or address, e.g.
    /// "Upload/2020/banve.pdf" gives "banve.pdf". A value that isn't text gives its own text.
    /// </summary>
    public class GetFileNameConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var path = value?.ToString();
            if (string.IsNullOrEmpty(path))
            {
                return string.Empty;
            }
            return path.Substring(path.LastIndexOfAny(new[] { '/', '\\' }) + 1);
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return value;
        }
    }
}
