/*
 * Converter that XAML can use directly as a markup extension (ProvideValue returns the instance)
 * to tell whether a bound sequence has items.
 */
using System;
using System.Globalization;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalleVia.Converters
{
    /// <summary>
    /// True when the bound list holds at least one item; null or an empty list gives false.
    /// </summary>
    public class CheckNullListObjConverter : IValueConverter, IMarkupExtension
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Collections answer from Count without being enumerated.
            if (value is System.Collections.ICollection collection)
            {
                return collection.Count > 0;
            }
            if (value is System.Collections.IEnumerable items)
            {
                // Other sequences, such as a LINQ query, are asked for just their first item; a
                // string counts too, so "abc" gives true.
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
