/*
 * A reusable Xamarin.Forms view that lists decision records and lets its host open their attached
 * files. Setting ItemView parses each record's '@'-separated path strings into file models, sets
 * each record's bottom-line flag, and binds the list to the viewQuyetDinh layout. IsLoading hides
 * that layout while true. Tapping a file passes the tap parameter to XemTapTinCommand, which the
 * host supplies.
 */
using ShareXayDung.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace QLXayDungModule.CommonsView
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ViewThongTinLapQuyetDinh : ContentView
    {
        public static readonly BindableProperty XemTapTinCommandProperty = BindableProperty.Create(nameof(XemTapTinCommand), typeof(ICommand), typeof(ViewThongTinLapQuyetDinh), default(ICommand), BindingMode.TwoWay);
        public ICommand XemTapTinCommand
        {
            get => (ICommand)GetValue(XemTapTinCommandProperty);
            set => SetValue(XemTapTinCommandProperty, value);
        }

        public static readonly BindableProperty IsLoadingProperty = BindableProperty.Create(propertyName: nameof(IsLoading), returnType: typeof(bool), declaringType: typeof(ViewThongTinLapQuyetDinh), defaultValue: default(bool),
            BindingMode.TwoWay, propertyChanged: (bindable, oldValue, newValue) => {
                var ctrl = bindable as ViewThongTinLapQuyetDinh;
                var isLoading = (bool)newValue;
                // The layout is visible only while not loading, so IsLoading true gives IsVisible
                // false.
                ctrl.viewQuyetDinh.IsVisible = !isLoading;
            }
          );

        public bool IsLoading
        {
            get => (bool)GetValue(IsLoadingProperty);
            set => SetValue(IsLoadingProperty, value);
        }

        public static readonly BindableProperty ItemViewProperty = BindableProperty.Create(propertyName: nameof(ItemView), returnType: typeof(List<PhanAnhVPXD_ThongTinQuyetDinh_ByPhanAnhID_Result>), declaringType: typeof(ViewThongTinLapQuyetDinh), defaultValue: default(List<PhanAnhVPXD_ThongTinQuyetDinh_ByPhanAnhID_Result>),
            BindingMode.TwoWay, propertyChanged: (bindable, oldValue, newValue) => {
                var ctrl = bindable as ViewThongTinLapQuyetDinh;
                var itemView = newValue as List<PhanAnhVPXD_ThongTinQuyetDinh_ByPhanAnhID_Result>;
                if (itemView != null)
                {
                    foreach (var item in itemView)
                    {
                        // A record with an empty FileQD is skipped here, so neither its decision
                        // files nor its enforcement files are parsed, even if FileThiHanhQD has
                        // paths.
                        if (!string.IsNullOrEmpty(item.FileQD))
                        {
                            //File QD
                            item.ListFileQDs = new List<TapTinModel>();
                            // Empty pieces are dropped, so "a/x.pdf@@b/y.pdf@" yields two files.
                            // The display name is the text after the last '/', such as "y.pdf",
                            // and the full piece is kept as the URL.
                            foreach (var file in item.FileQD.Split('@').Where(x => !string.IsNullOrEmpty(x)))
                            {
                                item.ListFileQDs.Add(new TapTinModel()
                                {
                                    NameFile = file.Split('/').Last(),
                                    UrlFile = file,
                                });
                            }
                            //Thi hanh file qd
                            if (item.NgayThiHanhQD != null)
                            {
                                // Enforcement files are parsed only when NgayThiHanhQD has a
                                // value. A null FileThiHanhQD then becomes an empty list rather
                                // than no list.
                                item.ListFileThiHanhQDs = new List<TapTinModel>();
                                foreach (var file in (item.FileThiHanhQD ?? string.Empty).Split('@').Where(x => !string.IsNullOrEmpty(x)))
                                {
                                    item.ListFileThiHanhQDs.Add(new TapTinModel()
                                    {
                                        NameFile = file.Split('/').Last(),
                                        UrlFile = file,
                                    });
                                }
                            }

                        }
                        // This is true when IndexItem is below the record count. With three
                        // records, an item whose IndexItem is 3 gets false.
                        item.IsLineBottom = itemView.Count() > item.IndexItem;
                    }

                    // The layout's items are replaced only for a non-null list, so setting
                    // ItemView to null keeps the records shown before.
                    BindableLayout.SetItemsSource(ctrl.viewQuyetDinh, itemView);
                }
            }
          );

        public List<PhanAnhVPXD_ThongTinQuyetDinh_ByPhanAnhID_Result> ItemView
        {
            get => (List<PhanAnhVPXD_ThongTinQuyetDinh_ByPhanAnhID_Result>)GetValue(ItemViewProperty);
            set => SetValue(ItemViewProperty, value);
        }

        public ViewThongTinLapQuyetDinh()
        {
            InitializeComponent();
        }


        private void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            // The tap parameter must be a string, since it is cast directly. XemTapTinCommand must
            // be set before any tap, because it is called without a check.
            string path = (string)((TappedEventArgs)e).Parameter;
            XemTapTinCommand.Execute(path);
        }
    }
}
