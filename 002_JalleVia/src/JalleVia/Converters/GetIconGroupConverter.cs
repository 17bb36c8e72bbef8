using System;
using System.Globalization;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalleVia.Converters
{
    /// <summary>
    /// Icon of a chat group from its id: the group of all users (id -1) has its own icon, every
    /// other group the group icon.
    /// </summary>
    public class GetIconGroupConverter : IValueConverter, IMarkupExtension
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            long groupId;
            if (value != null && long.TryParse(value.ToString(), out groupId) && groupId == -1)
            {
                return ImageSource.FromFile("GroupAllUsers.png");
            }
            return ImageSource.FromFile("group.png");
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
