/*
 * Builds the visual tree for one dashboard list cell that shows enterprise statistics: a styled
 * frame with a title and three tappable rows separated by thin dividers. LoadDataTemplate
 * assembles the tree in code. Every span that shows a value is wired through BindText to a
 * property path on its BindingContext. Each row's tap recognizer is wired through BindCommand to
 * one shared command reached through the element named dashboardlst. FindResource supplies styles
 * and colors by searching the elements in parentValues before the application resources, and
 * FindReference searches the name scopes of the same sequence. Both lookups run while the tree is
 * being built, so they only see what parentValues holds when LoadDataTemplate is called.
 */
using System;
using System.Linq;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Forms.Internals;

using Prism;
using Prism.Ioc;



using Acr.UserDialogs;
using Newtonsoft.Json;

using Syncfusion.SfChart.XForms;

using JalleVia.Controls;
using JalleVia.Converters;
using JalleVia.CustomLayout;

using JalleVia.CustomLayout.Shimmer;

using JalleVia.Models;
using JalleVia.Views.Popup;

using Newtonsoft.Json.Linq;
using FFImageLoading.Transformations;




namespace JalleVia.Views.Main
{
    public partial class DashBoard : ContentPage
    {
        private sealed partial class EnterpriseStatsTemplate
        {
            /// <summary>
            /// Every call builds a new ViewCell with its own spans and recognizers, so no controls
            /// are shared between cells. Resource values are read once and assigned at
            /// construction, so later edits to a resource dictionary do not restyle cells that were
            /// already built.
            /// </summary>
            internal object LoadDataTemplate()
            {
                // The frame's stack holds, in order, the title label, the first tappable row, a
                // divider, the second row, a divider and the third row. Each divider is a BoxView
                // 0.5 units high stretched across the width. The rows bind the same command and
                // differ only in their CommandParameter (TN, NN, Von), which is the only thing
                // telling the command which row was tapped.
                return
                new ViewCell
                {
                    View = new Frame
                    {
                        Style = (Style)this.FindResource("FrameDashboardModule"),
                        Content = new StackLayout
                        {
                            Padding = new Thickness(0, 8, 0, 0),
                            Children =
                                      {
                                              new Label
                                              {
                                                    // The Style cast tolerates a missing key, because
                                                    // FindResource then returns null and the label
                                                    // simply gets no style. The title's second span is
                                                    // bound to Month_Year_Now, so that part of the text
                                                    // comes from the BindingContext rather than being
                                                    // fixed.
                                                    Style = (Style)this.FindResource("LabelTitleDashboardModule"),
                                                     HorizontalOptions = LayoutOptions.CenterAndExpand,
                                                     HorizontalTextAlignment= TextAlignment.Center,
                                                    FormattedText = new FormattedString
                                                    {
                                                        Spans = {
                                                           new Span {Text = "THỐNG KÊ DOANH NGHIỆP QUẬN 9 ĐẾN THÁNG " },
                                                           BindText(new Span(), "Month_Year_Now")
                                                                          }
                                                     }
                                                 }

                                 ,              new StackLayout{ Orientation = StackOrientation.Horizontal, Padding =new Thickness(10,0,0,0),
                                                          GestureRecognizers = {
                                                                                           BindCommand(new TapGestureRecognizer
                                                                                           {
                                                                                                 CommandParameter="TN",
                                                                                                 NumberOfTapsRequired =1
                                                                                           })
                                                                                        },
                                                               Children =
                                                                        {
                                                                                    new Image{ Source="ic_TrongNuoc.png",WidthRequest=40,HeightRequest=40,Margin =new Thickness(0,0,10,0), VerticalOptions=LayoutOptions.Center},
                                                                                    new StackLayout{
                                                                                                          Orientation = StackOrientation.Vertical,
                                                                                                          Children={
                                                                                            new Label
                                                                                            {
                                                                                                // Count spans are bold at size 27 and capital spans
                                                                                                // are bold at size 20, and both are colored orange.
                                                                                                // The (Color) cast unboxes the result of
                                                                                                // FindResource, so if ColorOrange is found nowhere,
                                                                                                // unboxing null throws NullReferenceException while
                                                                                                // the template is being built, unlike the Style
                                                                                                // casts. The format {0:#,##0.###} groups thousands
                                                                                                // and keeps at most three decimals: 1234567.8 shows
                                                                                                // as 1,234,567.8, 12 shows as 12, and 0.12345 shows
                                                                                                // as 0.123, with separators that follow the current
                                                                                                // culture.
                                                                                                FormattedText = new FormattedString
                                                                                                {
                                                                                                    Spans = {
                                                                                                        new Span {Text = "Hiện có "},
                                                                                                        BindText(new Span {
                                                                                                                   FontAttributes= FontAttributes.Bold,
                                                                                                                   FontSize =27,
                                                                                                                   TextColor = (Color)this.FindResource("ColorOrange")}, "dnTong.TongSoTN", "{0:#,##0.###}"),
                                                                                                        new Span {Text = " doanh nghiệp trong nước được thành lập mới trong năm." }
                                                                                                    }
                                                                                                }
                                                                                        },
                                                                                        new Label
                                                                                        {
                                                                                                 FontFamily="Roboto",
                                                                                                FormattedText = new FormattedString
                                                                                                {
                                                                                                    Spans = {
                                                                                                        new Span {Text = "Thu hút được "},
                                                                                                        BindText(new Span {
                                                                                                                   FontAttributes= FontAttributes.Bold,
                                                                                                                    FontSize=20,
                                                                                                                   TextColor = (Color)this.FindResource("ColorOrange")
                                                                                                                }, "dnTong.TongVonTN", "{0:#,##0.###}"),
                                                                                                        new Span {Text = " tỷ đồng." }
                                                                                                    }
                                                                                                }
                                                                                        }
                                                                                            }
                                                                                  }
                                                                         }
                                                              }
                                           ,new BoxView
                                            {
                                                  HeightRequest =0.5,
                                                  HorizontalOptions = LayoutOptions.FillAndExpand,
                                                    BackgroundColor = (Color)this.FindResource("ColorGreyBorder")
                                           }

                                            ,new StackLayout{ Orientation = StackOrientation.Horizontal,
                                                                   Padding =new Thickness(10,0,0,0),
                                                        GestureRecognizers = {
                                                                                           BindCommand(new TapGestureRecognizer
                                                                                           {
                                                                                                 CommandParameter="NN",
                                                                                                 NumberOfTapsRequired =1
                                                                                           })
                                                                                        },
                                                               Children =
                                                                        {
                                                                                    new Image{ Source="ic_NgoaiNuoc.png",WidthRequest=40,HeightRequest=40,Margin =new Thickness(0,0,10,0),VerticalOptions=LayoutOptions.Center},
                                                                                    new StackLayout{
                                                                                                          Orientation = StackOrientation.Vertical,
                                                                                                          Children={
                                                                                            new Label
                                                                                            {
                                                                                                // This row mirrors the first one but binds
                                                                                                // dnTong.TongSoNN and dnTong.TongVonNN, and its tap
                                                                                                // sends NN. The third row below has a different
                                                                                                // layout: its icon sits beside a single label
                                                                                                // instead of a vertical stack, that label carries
                                                                                                // two bound numbers (dnTong.TongSoNN_Von and
                                                                                                // dnTong.TongVonNN_Von), and it is the only row that
                                                                                                // sets FillAndExpand vertically.
                                                                                                FormattedText = new FormattedString
                                                                                                {
                                                                                                    Spans = {
                                                                                                        new Span {Text = "Hiện có "},
                                                                                                        BindText(new Span {
                                                                                                                  FontAttributes= FontAttributes.Bold,
                                                                                                                  FontSize =27,
                                                                                                                  TextColor = (Color)this.FindResource("ColorOrange")
                                                                                                                      }, "dnTong.TongSoNN", "{0:#,##0.###}"),
                                                                                                        new Span {Text = " dự án cấp mới trong năm.",  }
                                                                                                    }
                                                                                                }
                                                                                        },
                                                                                        new Label
                                                                                        {
                                                                                                FormattedText = new FormattedString
                                                                                                {
                                                                                                    Spans = {
                                                                                                        new Span {Text = "Thu hút được "},
                                                                                                        BindText(new Span {
                                                                                                                  FontAttributes= FontAttributes.Bold, FontSize=20,
                                                                                                                  TextColor = (Color)this.FindResource("ColorOrange")
                                                                                                                    }, "dnTong.TongVonNN", "{0:#,##0.###}"),
                                                                                                        new Span {Text = " triệu đô la Mỹ."}
                                                                                                    }
                                                                                                }
                                                                                        }
                                                                                            }
                                                                                  }

                                                                         }
                                                                 }

                                           ,new BoxView
                                            {
                                                  HeightRequest =0.5,
                                                  HorizontalOptions = LayoutOptions.FillAndExpand,
                                                    BackgroundColor = (Color)this.FindResource("ColorGreyBorder")
                                           }

                                          ,new StackLayout{ Orientation = StackOrientation.Horizontal,
                                                           Padding =new Thickness(10,0,0,0),
                                                               VerticalOptions= LayoutOptions.FillAndExpand,
                                                        GestureRecognizers = {
                                                                                           BindCommand(new TapGestureRecognizer
                                                                                           {
                                                                                                 CommandParameter="Von",
                                                                                                 NumberOfTapsRequired =1
                                                                                           })
                                                                                        },
                                                               Children =
                                                                        {

                                                                                    new Image{ Source="ic_DauTu.png",WidthRequest=40,HeightRequest=40,Margin =new Thickness(0,0,10,0), VerticalOptions=LayoutOptions.Center},
                                                                                            new Label
                                                                                            {
                                                                                                FormattedText = new FormattedString
                                                                                                {
                                                                                                    Spans = {
                                                                                                        new Span {Text = "Thông qua hình thức góp vốn và mua cổ phần, Quận 9 hiện có " },
                                                                                                        BindText(new Span {
                                                                                                                  FontAttributes= FontAttributes.Bold,
                                                                                                                  FontSize =27,
                                                                                                                  TextColor = (Color)this.FindResource("ColorOrange")}, "dnTong.TongSoNN_Von", "{0:#,##0.###}"),
                                                                                                        new Span {Text = " dự án, thu hút được " },
                                                                                                           BindText(new Span {
                                                                                                                  FontAttributes= FontAttributes.Bold,
                                                                                                                  FontSize =20,
                                                                                                                  TextColor = (Color)this.FindResource("ColorOrange")}, "dnTong.TongVonNN_Von", "{0:#,##0.###}"),
                                                                                                        new Span {Text = " triệu đô la Mỹ" }
                                                                                                    }
                                                                                                }
                                                                                        }
                                                                         }
                                                              }
                                        }
                        }
                    }
                };
            }

            /// <summary>
            /// Binds the span's Text to path, resolved against the span's BindingContext, and
            /// returns the same span so the call can sit inline in a Spans initializer. A null
            /// stringFormat leaves the value unformatted. When a format is given, the bound value
            /// goes through String.Format, so a string value passes through unchanged because
            /// strings ignore numeric patterns.
            /// </summary>
            private Span BindText(Span span, string path, string stringFormat = null)
            {
                // The path may be dotted, such as dnTong.TongSoTN, in which case each segment is
                // resolved in turn. A failed or null segment leaves the span without a value; it
                // does not throw.
                span.SetBinding(Span.TextProperty, new Binding(path, stringFormat: stringFormat));
                return span;
            }

            /// <summary>
            /// Binds only the recognizer's Command, not its parameter. All three rows call this, so
            /// every tap reaches the same command, and only the CommandParameter preset in
            /// LoadDataTemplate tells the taps apart.
            /// </summary>
            private TapGestureRecognizer BindCommand(TapGestureRecognizer tap)
            {
                // The source is the object found under the name dashboardlst, and the path runs
                // through that object's BindingContext, so the command comes from that context
                // rather than from the cell's own BindingContext. FindReference runs once here,
                // when the recognizer is created, so the source stays fixed for the life of the
                // cell.
                tap.SetBinding(TapGestureRecognizer.CommandProperty,
                    new Binding("BindingContext.ThongKeTrong_NgoaiNuoc", source: FindReference("dashboardlst")));
                return tap;
            }

            /// <summary>
            /// Returns the first value stored under key. It tries the elements of parentValues in
            /// enumeration order, then the application-wide dictionary, and returns null when
            /// neither has the key. OfType means only VisualElement entries are inspected. Example:
            /// if the first element lacks FrameDashboardModule but the second defines it, the
            /// second element's value is returned and the application resources are never
            /// consulted.
            /// </summary>
            private object FindResource(string key)
            {
                foreach (var element in parentValues.OfType<VisualElement>())
                {
                    // The null check lets elements without a dictionary be passed over. The first
                    // match ends the search, so a key defined at several levels resolves to the
                    // earliest element in the sequence.
                    if (element.Resources != null && element.Resources.TryGetValue(key, out var value))
                        return value;
                }
                // Application.Current can be null, and the null-conditional turns that case into
                // skipping this step rather than throwing.
                if (Application.Current?.Resources != null && Application.Current.Resources.TryGetValue(key, out var appValue))
                    return appValue;
                // Null means the key was found nowhere, and the callers cast it without checking.
                return null;
            }

            /// <summary>
            /// Returns the first object registered under name in the name scope of any
            /// BindableObject in parentValues, checked in sequence order, or null when no scope has
            /// it.
            /// </summary>
            private object FindReference(string name)
            {
                // This loop filters on BindableObject rather than VisualElement as FindResource
                // does, so non-visual bindable entries in parentValues are searched here too.
                foreach (var element in parentValues.OfType<BindableObject>())
                {
                    // GetNameScope reads the scope attached to the element itself, and elements
                    // without one yield null. The null-conditional turns that into a miss, so the
                    // loop moves on to the next element.
                    var found = NameScope.GetNameScope(element)?.FindByName(name);
                    if (found != null)
                        return found;
                }
                // A null here leaves BindCommand's binding without the dashboardlst source, so the
                // rows' Command is not resolved through that element.
                return null;
            }
        }
    }
}
