/*
 * A Xamarin.Forms view that draws nothing itself and only holds two bindable string properties,
 * PathVideo and UrlVideo.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalleVia.Extensions
{
    public class ViewVideo : View
    {
        /// <summary>
        /// Defaults to null and binds two-way, so values set on the view also flow back to the
        /// bound source.
        /// </summary>
        public static readonly BindableProperty PathVideoProperty = BindableProperty.Create("PathVideo", typeof(string), typeof(ViewVideo), null, BindingMode.TwoWay);
        public string PathVideo
        {
            get { return (string)GetValue(PathVideoProperty); }
            set { SetValue(PathVideoProperty, value); }
        }
        /// <summary>
        /// Same null default and two-way binding as PathVideoProperty.
        /// </summary>
        public static readonly BindableProperty UrlVideoProperty = BindableProperty.Create("UrlVideo", typeof(string), typeof(ViewVideo), null, BindingMode.TwoWay);
        public string UrlVideo
        {
            get { return (string)GetValue(UrlVideoProperty); }
            set { SetValue(UrlVideoProperty, value); }
        }

        
    }
}
