/*
 * Code-behind for a view that shows the processing steps of one report, one line per step: a
 * record number with suffix and date, a transfer of that record, a reply, spam handling, and a
 * decision. Each step has bindable properties whose change callbacks toggle the step's label and
 * rebuild its text from the current values of its sibling properties, so the final text does not
 * depend on binding order. Taps on the file links are re-raised as events carrying ItemSource as
 * the sender, so the host page can tell which item was tapped without reading this view's labels.
 */
using QLXayDungModule.Models;
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace QLXayDungModule.CommonsView
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ItemNoiDungXuLyPhanAnhVPXD : ContentView
    {
        /// <summary>
        /// Raised with ItemSource as sender and LoaiXuLy.LapQuyetDinh or LoaiXuLy.LapBienBan,
        /// depending on which label was tapped.
        /// </summary>
        public event EventHandler<LoaiXuLy> TappedShowDetailEventHandler;
        /// <summary>
        /// Raised with ItemSource as sender and the file-name list that came with the tap; the list
        /// may be null if the tap parameter was not a List&lt;string&gt;.
        /// </summary>
        public event EventHandler<List<String>> TappedShowListFile;

        /// <summary>
        /// Holds the bound item so the tap handlers can pass it on as the event sender; it has no
        /// change callback, so setting it changes nothing on screen.
        /// </summary>
        public static BindableProperty ItemSourceProperty = BindableProperty.Create("ItemSource", typeof(object), typeof(ItemNoiDungXuLyPhanAnhVPXD));
        public object ItemSource
        {
            get { return GetValue(ItemSourceProperty); }
            set { SetValue(ItemSourceProperty, value); }
        }

      
        public ItemNoiDungXuLyPhanAnhVPXD()
        {
            InitializeComponent();
        }

        /// <summary>
        /// A non-empty number shows the record label and rebuilds its text; null or empty hides it
        /// without clearing the old text. Because the callback runs only when the value changes,
        /// the label keeps its initial visibility until SoBB is first set.
        /// </summary>
        public static BindableProperty SoBBProperty = BindableProperty.Create("SoBB", typeof(string), typeof(ItemNoiDungXuLyPhanAnhVPXD), null, BindingMode.OneWay, null, (bindable, oldValue, newValue) =>
        {
            ItemNoiDungXuLyPhanAnhVPXD layout = (ItemNoiDungXuLyPhanAnhVPXD)bindable;
          
            string value = (string)newValue;
            if (!string.IsNullOrEmpty(value))
            {
                layout.lblSoBienBan.IsVisible = true;
               
                layout.SetTextSoBienBan();
            }
            else
            {
                layout.lblSoBienBan.IsVisible = false;
                
            }
        });
        public string SoBB
        {
            get { return (string)(GetValue(SoBBProperty)); }
            set { SetValue(SoBBProperty, value); }
        }
        /// <summary>
        /// The callback always rebuilds the record text but never touches visibility, which only
        /// SoBB decides; a suffix that arrives before or after SoBB still ends up in the text.
        /// </summary>
        public static BindableProperty SufixSoBBProperty = BindableProperty.Create("SufixSoBB", typeof(string), typeof(ItemNoiDungXuLyPhanAnhVPXD), null, BindingMode.OneWay, null, (bindable, oldValue, newValue) =>
        {
            ItemNoiDungXuLyPhanAnhVPXD layout = (ItemNoiDungXuLyPhanAnhVPXD)bindable;

            layout.SetTextSoBienBan();
        });
        public string SufixSoBB
        {
            get { return (string)(GetValue(SufixSoBBProperty)); }
            set { SetValue(SufixSoBBProperty, value); }
        }
        /// <summary>
        /// Like the suffix, a date change only rebuilds the text; a null date leaves an empty date
        /// slot instead of hiding the label.
        /// </summary>
        public static BindableProperty NgayLapBBProperty = BindableProperty.Create("NgayLapBB", typeof(DateTime?), typeof(ItemNoiDungXuLyPhanAnhVPXD), null, BindingMode.OneWay, null, (bindable, oldValue, newValue) =>
        {
            ItemNoiDungXuLyPhanAnhVPXD layout = (ItemNoiDungXuLyPhanAnhVPXD)bindable;

            layout.SetTextSoBienBan();
        });
        public DateTime? NgayLapBB
        {
            get { return (DateTime?)(GetValue(NgayLapBBProperty)); }
            set { SetValue(NgayLapBBProperty, value); }
        }

        /// <summary>
        /// Concatenation turns null parts into empty strings. For example SoBB "12", SufixSoBB "XP"
        /// and no date give "#Số BB: 12/XP ( )"; with a date the day, month and four-digit year
        /// fill the parentheses.
        /// </summary>
        void SetTextSoBienBan() { lblSoBienBan.Text = "#Số BB: " + SoBB + "/" + SufixSoBB + " ( " + NgayLapBB?.ToString("dd/MM/yyyy") + ")"; } 

        /// <summary>
        /// The transfer content is shown as it is when non-empty and hidden otherwise; unlike the
        /// record number, the text is copied straight from the new value.
        /// </summary>
        public static BindableProperty NoiDungChuyenBBProperty = BindableProperty.Create("NoiDungChuyenBB", typeof(string), typeof(ItemNoiDungXuLyPhanAnhVPXD), null, BindingMode.OneWay, null, (bindable, oldValue, newValue) =>
        {
            ItemNoiDungXuLyPhanAnhVPXD layout = (ItemNoiDungXuLyPhanAnhVPXD)bindable;
            var text = (string)newValue;
            if (!String.IsNullOrEmpty(text))
            {
                layout.lblNoiDungChuyenBB.IsVisible = true;
                layout.lblNoiDungChuyenBB.Text = text;

            }
            else
            {
                layout.lblNoiDungChuyenBB.IsVisible = false;
               
            }
        });
        public string NoiDungChuyenBB
        {
            get { return (string)(GetValue(NoiDungChuyenBBProperty)); }
            set { SetValue(NoiDungChuyenBBProperty, value); }
        }


        /// <summary>
        /// The person's name only rebuilds the transfer text; whether that text is visible depends
        /// only on NgayChuyenBB.
        /// </summary>
        public static BindableProperty NguoiChuyenBBProperty = BindableProperty.Create("NguoiChuyenBB", typeof(string ), typeof(ItemNoiDungXuLyPhanAnhVPXD), null, BindingMode.OneWay, null, (bindable, oldValue, newValue) =>
        {
            ItemNoiDungXuLyPhanAnhVPXD layout = (ItemNoiDungXuLyPhanAnhVPXD)bindable;
            
            layout.SetTextChuyenBienBan();
        });
        public string NguoiChuyenBB
        {
            get { return (string)(GetValue(NguoiChuyenBBProperty)); }
            set { SetValue(NguoiChuyenBBProperty, value); }
        }
        /// <summary>
        /// The date controls visibility: with a value the label is shown and rebuilt, and with null
        /// it is hidden and its text is left unchanged. A name set before the date is still picked
        /// up, because SetTextChuyenBienBan reads NguoiChuyenBB at that moment.
        /// </summary>
        public static BindableProperty NgayChuyenBBProperty = BindableProperty.Create("NgayChuyenBB", typeof(DateTime?), typeof(ItemNoiDungXuLyPhanAnhVPXD), null, BindingMode.OneWay, null, (bindable, oldValue, newValue) =>
        {
            ItemNoiDungXuLyPhanAnhVPXD layout = (ItemNoiDungXuLyPhanAnhVPXD)bindable;
            DateTime? date = newValue as DateTime?;
            if (date.HasValue)
            {
                layout.lblChuyenBB.IsVisible = true;
                layout.SetTextChuyenBienBan();

            }
            else
            {
                layout.lblChuyenBB.IsVisible =false;
            }

         
        });
        public DateTime? NgayChuyenBB
        {
            get { return (DateTime?)(GetValue(NgayChuyenBBProperty)); }
            set { SetValue(NgayChuyenBBProperty, value); }
        }

        /// <summary>
        /// Same pattern as the record text; a null person and date give "Chuyển BB:  (  )", with
        /// the extra spaces coming from the fixed separators.
        /// </summary>
        void SetTextChuyenBienBan() { lblChuyenBB.Text = "Chuyển BB: " + NguoiChuyenBB + " ( " + NgayChuyenBB?.ToString("dd/MM/yyyy") + " )"; }
        /// <summary>
        /// Reply content follows the transfer content rule: non-empty text is shown as it is, null
        /// or empty hides the label.
        /// </summary>
        public static BindableProperty NoiDungPhanHoiProperty = BindableProperty.Create("NoiDungPhanHoi", typeof(string), typeof(ItemNoiDungXuLyPhanAnhVPXD), null, BindingMode.OneWay, null, (bindable, oldValue, newValue) =>
        {
            ItemNoiDungXuLyPhanAnhVPXD layout = (ItemNoiDungXuLyPhanAnhVPXD)bindable;
            var text = (string)newValue;
            if (!String.IsNullOrEmpty(text))
            {
                layout.lblNoiDungPhanHoi.IsVisible = true;
                layout.lblNoiDungPhanHoi.Text = text;

            }
            else
            {
                layout.lblNoiDungPhanHoi.IsVisible = false;

            }
        });
        public string NoiDungPhanHoi
        {
            get { return (string)(GetValue(NoiDungPhanHoiProperty)); }
            set { SetValue(NoiDungPhanHoiProperty, value); }
        }

        /// <summary>
        /// Only rebuilds the reply text; NgayPhanHoi decides whether the label is visible.
        /// </summary>
        public static BindableProperty NguoiPhanHoiProperty = BindableProperty.Create("NguoiPhanHoi", typeof(string), typeof(ItemNoiDungXuLyPhanAnhVPXD), null, BindingMode.OneWay, null, (bindable, oldValue, newValue) =>
        {
            ItemNoiDungXuLyPhanAnhVPXD layout = (ItemNoiDungXuLyPhanAnhVPXD)bindable;

            layout.SetTextPhanHoi();
        });
        public string NguoiPhanHoi
        {
            get { return (string)(GetValue(NguoiPhanHoiProperty)); }
            set { SetValue(NguoiPhanHoiProperty, value); }
        }
        /// <summary>
        /// A reply date shows the reply label and fills its text; clearing the date hides the label
        /// but keeps the last text.
        /// </summary>
        public static BindableProperty NgayPhanHoiProperty = BindableProperty.Create("NgayPhanHoi", typeof(DateTime?), typeof(ItemNoiDungXuLyPhanAnhVPXD), null, BindingMode.OneWay, null, (bindable, oldValue, newValue) =>
        {
            ItemNoiDungXuLyPhanAnhVPXD layout = (ItemNoiDungXuLyPhanAnhVPXD)bindable;
            DateTime? date = newValue as DateTime?;

            if(date.HasValue)
            {
                layout.lblPhanHoi.IsVisible = true;
                layout.SetTextPhanHoi();
            }
            else
            {
                layout.lblPhanHoi.IsVisible = false;
            }

           
        });
        public DateTime? NgayPhanHoi
        {
            get { return (DateTime?)(GetValue(NgayPhanHoiProperty)); }
            set { SetValue(NgayPhanHoiProperty, value); }
        }
        /// <summary>
        /// Reads NguoiPhanHoi and NgayPhanHoi at call time, so whichever of the two changes last
        /// produces the complete string.
        /// </summary>
        void SetTextPhanHoi() { lblPhanHoi.Text = "Phản hồi: " + NguoiPhanHoi + " ( " + NgayPhanHoi?.ToString("dd/MM/yyyy")+ " )"; }

        /// <summary>
        /// Spam-handling content follows the same show-when-non-empty, hide-when-empty rule as the
        /// other content labels.
        /// </summary>
        public static BindableProperty NoiDungXLTinRacProperty = BindableProperty.Create("NoiDungXLTinRac", typeof(string), typeof(ItemNoiDungXuLyPhanAnhVPXD), null, BindingMode.OneWay, null, (bindable, oldValue, newValue) =>
        {
            ItemNoiDungXuLyPhanAnhVPXD layout = (ItemNoiDungXuLyPhanAnhVPXD)bindable;

            var text = (string)newValue;
            if (!String.IsNullOrEmpty(text))
            {
                layout.lblNoiDungXLTinRac.IsVisible = true;
                layout.lblNoiDungXLTinRac.Text = text;

            }
            else
            {
                layout.lblNoiDungXLTinRac.IsVisible = false;

            }

         
        });
        public string NoiDungXLTinRac
        {
            get { return (string)(GetValue(NoiDungXLTinRacProperty)); }
            set { SetValue(NoiDungXLTinRacProperty, value); }
        }


        /// <summary>
        /// Only rebuilds the spam-handling text; NgayXLTinRac decides whether the label is visible.
        /// </summary>
        public static BindableProperty NguoiXLTinRacProperty = BindableProperty.Create("NguoiXLTinRac", typeof(string), typeof(ItemNoiDungXuLyPhanAnhVPXD), null, BindingMode.OneWay, null, (bindable, oldValue, newValue) =>
        {
            ItemNoiDungXuLyPhanAnhVPXD layout = (ItemNoiDungXuLyPhanAnhVPXD)bindable;

            layout.SetTextXLTinRac();
        });
        public string NguoiXLTinRac
        {
            get { return (string)(GetValue(NguoiXLTinRacProperty)); }
            set { SetValue(NguoiXLTinRacProperty, value); }
        }
        /// <summary>
        /// The spam-handling date controls visibility the same way as the transfer and reply dates
        /// do.
        /// </summary>
        public static BindableProperty NgayXLTinRacProperty = BindableProperty.Create("NgayXLTinRac", typeof(DateTime?), typeof(ItemNoiDungXuLyPhanAnhVPXD), null, BindingMode.OneWay, null, (bindable, oldValue, newValue) =>
        {
            ItemNoiDungXuLyPhanAnhVPXD layout = (ItemNoiDungXuLyPhanAnhVPXD)bindable;

            DateTime? date = newValue as DateTime?;

            if (date.HasValue)
            {
                layout.lblXLTinRac.IsVisible = true;
                layout.SetTextXLTinRac();
            }
            else
            {
                layout.lblXLTinRac.IsVisible = false;
            }
           
        });
        public DateTime? NgayXLTinRac
        {
            get { return (DateTime?)(GetValue(NgayXLTinRacProperty)); }
            set { SetValue(NgayXLTinRacProperty, value); }
        }
        /// <summary>
        /// A missing handler name or date leaves an empty slot in the text; it does not hide the
        /// label.
        /// </summary>
        void SetTextXLTinRac() { lblXLTinRac.Text = "Xử lý tin rác: " + NguoiXLTinRac + " ( " + NgayXLTinRac?.ToString("dd/MM/yyyy") + " )"; }

        /// <summary>
        /// Any change of the decision number re-runs InitShowSoQuyetDinh, which picks which of the
        /// two decision views is shown.
        /// </summary>
        public static BindableProperty SoQDProperty = BindableProperty.Create("SoQD", typeof(string), typeof(ItemNoiDungXuLyPhanAnhVPXD), null, BindingMode.OneWay, null, (bindable, oldValue, newValue) =>
        {
            ItemNoiDungXuLyPhanAnhVPXD layout = (ItemNoiDungXuLyPhanAnhVPXD)bindable;

            layout.InitShowSoQuyetDinh();
        });
        public string SoQD
        {
            get { return (string)(GetValue(SoQDProperty)); }
            set { SetValue(SoQDProperty, value); }
        }
        /// <summary>
        /// This and the other decision properties without a callback only store values; changing
        /// them runs no code here.
        /// </summary>
        public static BindableProperty SufixSoQDProperty = BindableProperty.Create("SufixSoQD", typeof(string), typeof(ItemNoiDungXuLyPhanAnhVPXD), null, BindingMode.OneWay, null);
        public string SufixSoQD
        {
            get { return (string)(GetValue(SufixSoQDProperty)); }
            set { SetValue(SufixSoQDProperty, value); }
        }
        public static BindableProperty LoaiQDProperty = BindableProperty.Create("LoaiQD", typeof(string), typeof(ItemNoiDungXuLyPhanAnhVPXD), null, BindingMode.OneWay, null);
        public string LoaiQD
        {
            get { return (string)(GetValue(LoaiQDProperty)); }
            set { SetValue(LoaiQDProperty, value); }
        }
        public static BindableProperty NoiDungXuLyQDProperty = BindableProperty.Create("NoiDungXuLyQD", typeof(string), typeof(ItemNoiDungXuLyPhanAnhVPXD), null, BindingMode.OneWay, null);
        public string NoiDungXuLyQD
        {
            get { return (string)(GetValue(NoiDungXuLyQDProperty)); }
            set { SetValue(NoiDungXuLyQDProperty, value); }
        }
        public static BindableProperty FileQDProperty = BindableProperty.Create("FileQD", typeof(string), typeof(ItemNoiDungXuLyPhanAnhVPXD), null, BindingMode.OneWay, null);
        public string FileQD
        {
            get { return (string)(GetValue(FileQDProperty)); }
            set { SetValue(FileQDProperty, value); }
        }
        /// <summary>
        /// A change of the decision date also re-runs InitShowSoQuyetDinh, because the choice
        /// depends on the date and the number together.
        /// </summary>
        public static BindableProperty NgayLapQDProperty = BindableProperty.Create("NgayLapQD", typeof(DateTime?), typeof(ItemNoiDungXuLyPhanAnhVPXD), null, BindingMode.OneWay, null, (bindable, oldValue, newValue) =>
        {
            ItemNoiDungXuLyPhanAnhVPXD layout = (ItemNoiDungXuLyPhanAnhVPXD)bindable;
            layout.InitShowSoQuyetDinh();
        });
        public DateTime? NgayLapQD
        {
            get { return (DateTime?)(GetValue(NgayLapQDProperty)); }
            set { SetValue(NgayLapQDProperty, value); }
        }

        /// <summary>
        /// Exactly one of three states applies. A date without a number shows only lblQuyetDinh; a
        /// number shows only the detail view, whatever the date; and neither hides both. For
        /// example, NgayLapQD set and SoQD "" gives the first case, and setting SoQD "5" later
        /// switches to the second.
        /// </summary>
        void InitShowSoQuyetDinh()
        {
            if (NgayLapQD.HasValue && String.IsNullOrEmpty(SoQD))
            {
                lblQuyetDinh.IsVisible = true;
                viewThongTinQDInsideThiHanhQD.IsVisible = false;
            }
            else if (!String.IsNullOrEmpty(SoQD))
            {
                viewThongTinQDInsideThiHanhQD.IsVisible = true;
                lblQuyetDinh.IsVisible = false;
            }
            /// không có quyết định 
            else
            {
                viewThongTinQDInsideThiHanhQD.IsVisible = false;
                lblQuyetDinh.IsVisible = false;
            }
        }

        /// <summary>
        /// Stored only; changing it runs no code in this class.
        /// </summary>
        public static BindableProperty FileThiHanhQDProperty = BindableProperty.Create("FileThiHanhQD", typeof(string), typeof(ItemNoiDungXuLyPhanAnhVPXD), null, BindingMode.OneWay, null);
        public string FileThiHanhQD
        {
            get { return (string)(GetValue(FileThiHanhQDProperty)); }
            set { SetValue(FileThiHanhQDProperty, value); }
        }
        public static BindableProperty NgayThiHanhQDProperty = BindableProperty.Create("NgayThiHanhQD", typeof(DateTime?), typeof(ItemNoiDungXuLyPhanAnhVPXD), null, BindingMode.OneWay, null);
        public DateTime? NgayThiHanhQD
        {
            get { return (DateTime?)(GetValue(NgayThiHanhQDProperty)); }
            set { SetValue(NgayThiHanhQDProperty, value); }
        }
        public static BindableProperty NoiDungThiHanhQDProperty = BindableProperty.Create("NoiDungThiHanhQD", typeof(string), typeof(ItemNoiDungXuLyPhanAnhVPXD), null, BindingMode.OneWay, null);
        public string NoiDungThiHanhQD
        {
            get { return (string)(GetValue(NoiDungThiHanhQDProperty)); }
            set { SetValue(NoiDungThiHanhQDProperty, value); }
        }

        /// <summary>
        /// The decision link reports LoaiXuLy.LapQuyetDinh; nothing is raised when no handler is
        /// attached.
        /// </summary>
        private void lblQuyetDinh_XemTepTin_Tapped(object sender, EventArgs e)
        {
            TappedShowDetailEventHandler?.Invoke(ItemSource, LoaiXuLy.LapQuyetDinh);
        }

        /// <summary>
        /// The record link reports LoaiXuLy.LapBienBan with the same sender.
        /// </summary>
        private void lblBienBan_XemTepTin_Tapped(object sender, EventArgs e)
        {
            TappedShowDetailEventHandler?.Invoke(ItemSource, LoaiXuLy.LapBienBan);
        }

        /// <summary>
        /// The list is taken from the tap's Parameter; an argument that is not a TappedEventArgs,
        /// or a parameter that is not a List&lt;string&gt;, does not yield a list.
        /// </summary>
        private void lblListFile_Tapped(object sender, EventArgs e)
        {
            TappedShowListFile?.Invoke(ItemSource, (e as TappedEventArgs).Parameter as List<string>);
        }

        /// <summary>
        /// Passes a list received from another event on to the same TappedShowListFile event,
        /// swapping in ItemSource as the sender.
        /// </summary>
        private void ShowListFile_Tapped(object sender, List<string> lstFile)
        {
            TappedShowListFile?.Invoke(ItemSource, lstFile);
        }
        private void XemTapTinAlfresco_Tapped(object sender, EventArgs e)
        {
            string urlWeb = (string)(e as TappedEventArgs).Parameter;
        }
    }
}
