/*
 * Builds the row template for a list of land parcels. Each row has three numeric entry boxes bound
 * to the item's SoThua, SoTo and DienTich, plus a delete button. The button runs XoaThuaDatCommand
 * from the binding context of the page element named thuadatview, and passes the row's own item as
 * the parameter.
 */
using JalleVia;
using QLXayDungModule.Controls;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace QLXayDungModule.ContentPages.PhanAnh_LapBienBan_XuLy
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LapBienBanView : ContentPage
    {
        DataTemplate LoadThuaDatTemplate()
        {
            // The factory runs once for every item that the list displays, so each row gets its
            // own controls and its own bindings.
            return new DataTemplate(() =>
            {
                // Three equal star columns share the width that is left after the fixed 35-unit
                // button column. For example, a 335-wide row loses 10 to padding and 18 to the
                // default column spacing of 6. That leaves 307, and after the button takes 35,
                // each entry gets about 90.7.
                var grid = new Grid { Padding = 5, RowSpacing = 0, ColumnDefinitions = { new ColumnDefinition { Width = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("*") },
                    new ColumnDefinition { Width = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("*") },
                    new ColumnDefinition { Width = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("*") },
                    new ColumnDefinition { Width = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("35") } } };

                var soThua = new EntryInsideFrame
                {
                    Placeholder = "Số thửa",
                    Keyboard = (Keyboard)new KeyboardTypeConverter().ConvertFromInvariantString("Numeric"),
                };
                // The binding has no Source, so it resolves against the row item that the list
                // assigns as the BindingContext.
                soThua.SetBinding(EntryInsideFrame.TextProperty, new Binding { Path = "SoThua" });
                grid.Children.Add(soThua, 0, 0);

                var soTo = new EntryInsideFrame
                {
                    Placeholder = "Số tờ",
                    Keyboard = (Keyboard)new KeyboardTypeConverter().ConvertFromInvariantString("Numeric"),
                };
                soTo.SetBinding(EntryInsideFrame.TextProperty, new Binding { Path = "SoTo" });
                grid.Children.Add(soTo, 1, 0);


                var dienTich = new EntryInsideFrame
                {
                    Placeholder = "Diện tích",
                    Keyboard = (Keyboard)new KeyboardTypeConverter().ConvertFromInvariantString("Numeric"),

                };
                dienTich.SetBinding(EntryInsideFrame.TextProperty, new Binding { Path = "DienTich" });
                grid.Children.Add(dienTich, 2, 0);

                var xoaButton = new ImageButton
                {
                    BackgroundColor = Color.Transparent,
                    Source = new FontImageSource
                    {
                        Color = (Color)Resources["ColorRed"],
                        FontFamily = (string)App.Current.Resources["MaterialIcons"],
                        Size = 20,
                        Glyph = "\uE14C"
                    }

                };
                // Inside a row, the BindingContext is the parcel item, so the command has to be
                // reached through the named element's BindingContext instead.
                xoaButton.SetBinding(ImageButton.CommandProperty, new Binding { Source = FindByName("thuadatview"), Path = "BindingContext.XoaThuaDatCommand" });
                // Path "." passes the whole row item, which is how the command knows which parcel
                // to remove.
                xoaButton.SetBinding(ImageButton.CommandParameterProperty, new Binding { Path = "." });
                grid.Children.Add(xoaButton, 3, 0);


                return grid;
            });
        }
    }
}
