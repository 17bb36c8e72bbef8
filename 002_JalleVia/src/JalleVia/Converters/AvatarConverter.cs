using System;
using System.Globalization;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalleVia.Converters
{
    /// <summary>
    /// Image from the remembered user's avatar stored as base64 text; no avatar, or text that is
    /// not base64, gives the default profile image.
    /// </summary>
    public class AvatarConverter : IValueConverter, IMarkupExtension
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var base64 = value as string;
            if (!string.IsNullOrEmpty(base64))
            {
                try
                {
                    var bytes = System.Convert.FromBase64String(base64);
                    return ImageSource.FromStream(() => new System.IO.MemoryStream(bytes));
                }
                catch (FormatException)
                {
                }
            }
            return ImageSource.FromFile("profile.png");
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
