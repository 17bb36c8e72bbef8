/*
 * A Xamarin.Forms list cell that displays one DMThongTinCongTrinhModel record. Setting
 * ItemDKSCSource runs a static change handler that fills the text spans and shows at most one
 * action button based on the record's status. Button taps pass the currently bound record to one
 * of two bindable ICommand properties.
 */
using System;
using System.Windows.Input;
using JalleVia.Models;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalleVia.CustomLayout
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ItemDKSCNhaOViewCell : ViewCell
    {
        public ItemDKSCNhaOViewCell()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Declared with type object, while the typed wrapper below casts to
        /// DMThongTinCongTrinhModel. The change callback is what fills the cell, so the view
        /// changes only when this value changes.
        /// </summary>
        public static BindableProperty ItemDKSCSourceProperty = BindableProperty.Create(
            propertyName: "ItemDKSCSource",
            returnType: typeof(object),
            declaringType: typeof(ItemDKSCNhaOViewCell),
            defaultValue: default(object),
            defaultBindingMode: BindingMode.OneWay,
            propertyChanged: ItemVPTTSourcePropertyChanged);

        /// <summary>
        /// A null new value is skipped, so the spans keep the previous record's text. A value that
        /// is not a DMThongTinCongTrinhModel throws at the cast and lands in the catch below.
        /// </summary>
        private static void ItemVPTTSourcePropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var cell = (ItemDKSCNhaOViewCell)bindable;

            if (cell != null && newValue != null)
            {
                try
                {
                    var item = (DMThongTinCongTrinhModel)newValue;

                    if (item != null)
                    {
                        cell.spanCongTrinhID.Text = item.CongTrinhID.ToString();

                        cell.spanTenNguoiGui.Text = item.TenNguoiGui;
                        cell.spanSDT.Text = item.SdtNguoiGui;
                        // "hh" is a 12-hour clock with no AM/PM marker, so 14:05:09 shows as
                        // "02:05:09". A null NgayGui leaves the span text null.
                        cell.spanNgayGui.Text = item.NgayGui?.ToString("hh:mm:ss - dd/MM/yyyy");
                        // Null parts concatenate as empty strings. If only TenPhuongXa is set, the
                        // result is ", , " followed by that value.
                        cell.spanViTri.Text = item.LoDatSo + ", " + item.TenDuong + ", " + item.TenPhuongXa;

                        // Each status turns on exactly one of the three action buttons, which all
                        // sit in column 0 of the button row. Any other status value leaves all
                        // three hidden.
                        cell.btnHenXacMinh.IsVisible = false;
                        cell.btnXacMinh.IsVisible = false;
                        cell.btnDuyet.IsVisible = false;
                        switch (item.IDTinhTrang)
                        {
                            case 1:
                                cell.btnHenXacMinh.IsVisible = true;

                                break;
                            case 2:
                                cell.btnXacMinh.IsVisible = true;

                                break;
                            case 3:
                                cell.btnDuyet.IsVisible = true;

                                break;
                        }
                    }
                }
                catch (Exception)
                {
                    // Failures while casting or filling the spans are swallowed here, and the cell
                    // may be left partly updated.
                    System.Diagnostics.Debugger.Break();
                }
            }

        }

        public DMThongTinCongTrinhModel ItemDKSCSource
        {
            get => (DMThongTinCongTrinhModel)GetValue(ItemDKSCSourceProperty);
            set => SetValue(ItemDKSCSourceProperty, value);
        }

        /// <summary>
        /// The detail button executes this command, passing the bound record as the parameter.
        /// </summary>
        public static readonly BindableProperty TappedChiTietProperty = BindableProperty.Create(
            "TappedChiTiet",
            typeof(ICommand),
            typeof(ItemListVPTTViewCell),
            default(ICommand),
            BindingMode.TwoWay);

        public ICommand TappedChiTiet
        {
            get => (ICommand)GetValue(TappedChiTietProperty);
            set => SetValue(TappedChiTietProperty, value);
        }

        /// <summary>
        /// Both the HenXacMinh and XacMinh buttons execute this one command. Only one of them is
        /// visible for a given status, so the command can tell which step applies by reading
        /// IDTinhTrang on the record it receives.
        /// </summary>
        public static readonly BindableProperty Tapped_HenXacMinh_XacMinhProperty = BindableProperty.Create(
            "Tapped_HenXacMinh_XacMinh",
            typeof(ICommand),
            typeof(ItemListVPTTViewCell),
            default(ICommand),
            BindingMode.TwoWay);

        public ICommand Tapped_HenXacMinh_XacMinh
        {
            get => (ICommand)GetValue(Tapped_HenXacMinh_XacMinhProperty);
            set => SetValue(Tapped_HenXacMinh_XacMinhProperty, value);
        }

        private void BtnXacMinh_Clicked(object sender, EventArgs e)
        {
            // Nothing happens if no command is bound or no record is set. CanExecute is not
            // checked before Execute.
            if (Tapped_HenXacMinh_XacMinh != null && ItemDKSCSource != null)
            {
                Tapped_HenXacMinh_XacMinh.Execute(ItemDKSCSource);
            }
        }

        private void BtnHenXacMinh_Clicked(object sender, EventArgs e)
        {
            if (Tapped_HenXacMinh_XacMinh != null && ItemDKSCSource != null)
            {
                Tapped_HenXacMinh_XacMinh.Execute(ItemDKSCSource);
            }
        }

        private void BtnDuyet_Clicked(object sender, EventArgs e)
        {

        }

        private void BtnChiTiet_Clicked(object sender, EventArgs e)
        {
            if (TappedChiTiet != null && ItemDKSCSource != null)
            {
                TappedChiTiet.Execute(ItemDKSCSource);
            }
        }

    }
}
