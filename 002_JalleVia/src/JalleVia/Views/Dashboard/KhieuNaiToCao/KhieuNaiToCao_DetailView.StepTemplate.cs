/*
 * Builds the cell for one step row: a grid whose narrow left column holds a vertical line and a
 * bullet image, and whose right column stacks four labels. Each label pairs a bold caption with a
 * value span bound to the row's TenBuoc, NgayNhan, NgayXuLy and NguoiXuLy properties. Dates are
 * shown as day/month/year, so a date of 5 March 2021 appears as 05/03/2021.
 */
using System;
using JalleVia.Effects;
using FFImageLoading;
using FFImageLoading.Work;
using Newtonsoft.Json;
using Plugin.FirebasePushNotification;
using Rg.Plugins.Popup.Extensions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalleVia.Views.Dashboard.KhieuNaiToCao
{
    public partial class KhieuNaiToCao_DetailView : ContentPage
    {
        private sealed partial class StepTemplate
        {
            /// <summary>
            /// Returns a new ViewCell with a fresh layout tree on every call, so rows do not share
            /// view instances.
            /// </summary>
            internal object LoadDataTemplate ()
            {
                var v1 = new ViewCell ();


                var g1 = new Grid () { ColumnSpacing = 0, RowSpacing = 10 };

				// The fixed 30-unit column is the track that the line and bullet are centred in.
				var c1 = new ColumnDefinition () { Width = new GridLength (30, GridUnitType.Absolute) };
                g1.ColumnDefinitions.Add (c1);

                var c2 = new ColumnDefinition () { Width = new GridLength (1, GridUnitType.Star) };
                g1.ColumnDefinitions.Add (c2);

                var r1 = new RowDefinition () { Height = new GridLength (1, GridUnitType.Star) };
                g1.RowDefinitions.Add (r1);
            
                // The 5-unit row adds a small gap under the text, and the line runs through it
                // too.
                var r2 = new RowDefinition () { Height = new GridLength (5, GridUnitType.Absolute) };
                g1.RowDefinitions.Add (r2);

                var s1 = new StackLayout () { Margin = new Thickness (10,0) };
                Grid.SetColumn (s1, 1);

                // The bindings below find the value spans by child index and span index 1, so
                // adding or reordering labels or spans shifts which property each value shows.
                s1.Children.Add (new Label () { FormattedText = new FormattedString () {
						Spans = { 
							new Span { Text = "Tên bước: ", Style = (Style)App.Current.Resources ["SpanBold"] },
							new Span (),
						}  
					} });

                s1.Children.Add (new Label () { FormattedText = new FormattedString () {
						Spans = { 
							new Span { Text = "Ngày nhận: ", Style = (Style)App.Current.Resources ["SpanBold"] },
							new Span { TextColor = (Color)App.Current.Resources ["ColorBlue"] },
						}  
					} });

                s1.Children.Add (new Label () { FormattedText = new FormattedString () {
						Spans = { 
							new Span { Text = "Ngày xử lý: ", Style = (Style)App.Current.Resources ["SpanBold"] },
							new Span { TextColor = (Color)App.Current.Resources ["ColorRed"] },
						}  
					} });

                s1.Children.Add (new Label () { FormattedText = new FormattedString () {
						Spans = { 
							new Span { Text = "Người xử lý: ", Style = (Style)App.Current.Resources ["SpanBold"] },
							new Span { TextColor = (Color)App.Current.Resources ["ColorBlue"] },
						}  
					} });

                ((s1.Children[0] as Label).FormattedText.Spans [1] as Span).SetBinding (Span.TextProperty, new Binding ("TenBuoc"));              
                ((s1.Children[1] as Label).FormattedText.Spans [1] as Span).SetBinding (Span.TextProperty, new Binding ("NgayNhan", stringFormat: "{0:dd/MM/yyyy}"));              
                ((s1.Children[2] as Label).FormattedText.Spans [1] as Span).SetBinding (Span.TextProperty, new Binding ("NgayXuLy", stringFormat: "{0:dd/MM/yyyy}"));              
                ((s1.Children[3] as Label).FormattedText.Spans [1] as Span).SetBinding (Span.TextProperty, new Binding ("NguoiXuLy"));              

                g1.Children.Add (s1);
                // Width 3 with Center alignment draws a thin line centred in the 30-unit column.
                var bl = new BoxView () { BackgroundColor = Color.FromHex ("E4B6C3"), HorizontalOptions = LayoutOptions.Center, VerticalOptions = LayoutOptions.Fill, WidthRequest = 3 };
                // Spanning both rows carries the line through the bottom gap and the row spacing.
                Grid.SetRowSpan (bl, 2);
                Grid.SetColumn (bl, 0);
            
                g1.Children.Add (bl);

                // Added after the line, so the bullet is drawn on top of it at the start of the
                // cell.
                var img1 = new Image () { VerticalOptions = LayoutOptions.StartAndExpand, Source = "Bullet.png" };
                Grid.SetColumn (img1, 0);
                g1.Children.Add (img1);

                v1.View = g1;
                return v1;
            }

        }
    }
}
