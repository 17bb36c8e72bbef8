/*
 * Shows a list of task attachments whose row layout is set when a data event arrives. The
 * constructor subscribes buildtripListTemplates to DataModel.GetDataTiTr, and when that event
 * reports the table name tp_prog_list_append, the handler swaps in a template that draws an icon
 * and a file name for each item. Tapping a name runs the TapTinDinhKiem command on the list's
 * binding context, passing the tapped item. The Create helpers build the same kind of row, either
 * bare or wrapped in a StackLayout.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Essentials;
using JalleVia.Services;
using JalleVia.Models;
using Acr.UserDialogs;
using JalleVia.CustomLayout;
using System.Linq;
using JalleVia.CustomLayout.CustomCell;
using Microsoft.AppCenter.Crashes;
using JalleVia.Services.InfiniteScrolling;

namespace JalleVia.Views.Main.GiaoViec
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class GiaoViec_TP_List : ContentPage
    {
        public GiaoViec_TP_List()
        {
            InitializeComponent();
            NavigationPage.SetHasBackButton(this, true);

            // Subscribing after InitializeComponent means listGiaoViec already exists whenever the
            // handler runs.
            DataModel.GetDataTiTr += buildtripListTemplates;

        }

        private void buildtripListTemplates(string channel, MData dt, string[] tableNames, string transPort)
        {
            // Posting to the main thread lets the event be raised from any thread while the
            // ItemTemplate change still happens on the UI thread.
            MainThread.BeginInvokeOnMainThread(() =>
            {
                // Other table names leave the current template unchanged, and a null tableNames
                // makes Contains throw.
                if (tableNames.Contains("tp_prog_list_append"))
                {
                    listGiaoViec.ItemTemplate = new DataTemplate(() =>
                    {
                        var layout = new StackLayout();
                        var grid = new Grid { Margin = new Thickness(10, 0, 0, 0) };
                        // Star widths 14 and 86 split the grid proportionally, so with 400 units
                        // available the icon column gets 56 and the name column 344.
                        grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(14, GridUnitType.Star) });
                        grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(86, GridUnitType.Star) });
                        Label attachIcon = new Label
                        {
                            Text = "attach_file",
                            FontSize = 18,
                            TextColor = Color.Gray,
                            FontFamily = (OnPlatform<string>)Application.Current.Resources["MaterialIcons"],
                            VerticalOptions = LayoutOptions.Center
                        };
                        grid.Children.Add(attachIcon);
                        Label fileName = new Label();
                        Grid.SetColumn(fileName, 1);
                        // The row text comes from the item's name property, which is resolved
                        // again whenever the row's context changes.
                        fileName.SetBinding(Label.TextProperty, "name");

                        var tapAttachment = new TapGestureRecognizer();
                        // Giving listGiaoViec as the source reaches the page-level command,
                        // because each row's own BindingContext is the list item.
                        tapAttachment.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.TapTinDinhKiem", source: listGiaoViec));
                        // The "." binding passes the whole item, not just its name, as the command
                        // parameter.
                        tapAttachment.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
                        fileName.GestureRecognizers.Add(tapAttachment);

                        grid.Children.Add(fileName);
                        layout.Children.Add(grid);

                        return layout;
                    });
                }
            });
        }

        private DataTemplate CreateAttachmentStackTemplate()
        {
            return new DataTemplate(() =>
            {
                var layout = new StackLayout();
                layout.Children.Add(CreateAttachmentRow());
                return layout;
            });
        }

        private DataTemplate CreateAttachmentGridTemplate()
        {
            // Returns the grid itself as the template root, with no StackLayout around it.
            return new DataTemplate(() => CreateAttachmentRow());
        }

        private Grid CreateAttachmentRow()
        {
            var grid = new Grid { Margin = new Thickness(10, 0, 0, 0) };
            // Unlike the handler's template, the icon column here is a fixed 14 units wide and the
            // name takes all remaining width.
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(14) });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            Label attachIcon = new Label
            {
                Text = "attach_file",
                TextColor = Color.Gray,
                FontSize = 18,
                VerticalOptions = LayoutOptions.Center,
                FontFamily = (OnPlatform<string>)Application.Current.Resources["MaterialIcons"]
            };
            grid.Children.Add(attachIcon);

            Label fileName = new Label();
            Grid.SetColumn(fileName, 1);
            fileName.SetBinding(Label.TextProperty, "name");

            var tapAttachment = new TapGestureRecognizer();
            tapAttachment.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.TapTinDinhKiem", source: listGiaoViec));
            tapAttachment.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
            fileName.GestureRecognizers.Add(tapAttachment);

            grid.Children.Add(fileName);
            return grid;
        }
    }
}
