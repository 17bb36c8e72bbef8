/*
 * A Xamarin.Forms view that lists files and starts hidden. Setting ListFileSource turns each path
 * string into a TapTinModel and makes that list the bindable-layout items of colec_listFile.
 * Tapping an item passes the tap's parameter to XemFileCommand, and the close button raises
 * CloseViewer. Nothing here sets IsVisible back to true, so the host must show the view.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace QLXayDungModule.CommonsView
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Template_ListFile : ContentView
    {
        public event EventHandler CloseViewer;

        public Template_ListFile()
        {
            InitializeComponent();
            // Hidden by default, so the host has to set IsVisible to true before anything appears.
            this.IsVisible = false;
        }

        public static BindableProperty ListFileSourceProperty = BindableProperty.Create(
           nameof(ListFileSource),
           returnType: typeof(List<string>),
           declaringType: typeof(Template_ListFile),
           defaultValue: null,
           defaultBindingMode: BindingMode.OneWay,
           validateValue: null,
           propertyChanged: ListFileSourcePropertyChanged,
           propertyChanging: null,
           coerceValue: null,
           defaultValueCreator: null
           );

        private static void ListFileSourcePropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            Template_ListFile viewer = (Template_ListFile)bindable;
            // A null or non-List value returns early, so the previous items stay on screen instead
            // of being cleared.
            if (newValue != null)
            {
                List<string> list = (newValue is List<string>) ? (newValue as List<string>) : null;
                if (list != null)
                {
                    var listTapTin = new List<ShareXayDung.Models.TapTinModel>();

                    foreach(var item in list)
                    {
                        // The display name is the text after the last '/', so "docs/a/report.pdf"
                        // gives "report.pdf". A string with no '/' keeps its full text as the
                        // name.
                        listTapTin.Add(new ShareXayDung.Models.TapTinModel() { NameFile = item.Split('/').Last(), UrlFile = item });
                    }

                    BindableLayout.SetItemsSource(viewer.colec_listFile, listTapTin);
                }

            }
        }

        public List<string> ListFileSource
        {
            get
            {
                return (List<string>)base.GetValue(ListFileSourceProperty);
            }
            set
            {
                base.SetValue(ListFileSourceProperty, value);
            }
        }


        public static BindableProperty XemFileCommandProperty = BindableProperty.Create(
           nameof(XemFileCommand),
           returnType: typeof(Command),
           declaringType: typeof(Template_ListFile),
           defaultValue: null,
           defaultBindingMode: BindingMode.TwoWay,
           validateValue: null,
           propertyChanged: null,
           propertyChanging: null,
           coerceValue: null,
           defaultValueCreator: null
           );

        public Command XemFileCommand
        {
            get
            {
                return (Command)base.GetValue(XemFileCommandProperty);
            }
            set
            {
                base.SetValue(XemFileCommandProperty, value);
            }
        }


        private void ItemClick_Tapped(object sender, EventArgs e)
        {
            // The hard cast expects a TappedEventArgs from a tap gesture. Parameter is whatever
            // the XAML item template supplies as CommandParameter.
            object urlFile = ((TappedEventArgs)e).Parameter;

            // With no command bound, a tap does nothing.
            XemFileCommand?.Execute(urlFile);
        }

        private void Close_Clicked(object sender, EventArgs e)
        {
            // Passes the original sender and args on unchanged. Hiding or removing the view is
            // left to subscribers.
            CloseViewer?.Invoke(sender, e);
        }
    }
}
