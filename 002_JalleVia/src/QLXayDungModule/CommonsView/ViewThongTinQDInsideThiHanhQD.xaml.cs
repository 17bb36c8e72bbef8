/*
 * A Xamarin.Forms view that shows one QĐ's number and date together with an optional block for its
 * thi hành date, and passes file lists to subscribers when file labels are tapped. SoQD decides
 * whether lblSoQuyetDinh is visible, and changes to SoQD, SufixSoQD or NgayLapQD all rebuild that
 * label's text through SetTextSoQuyetDinh. NgayThiHanhQD alone decides whether frameThiHanhQD is
 * shown. The two file properties hold '@'-joined names that are split only when a label is tapped.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace QLXayDungModule.CommonsView
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ViewThongTinQDInsideThiHanhQD : ContentView
    {
        #region BindableProperty
        /// <summary>
        /// Only a non-empty SoQD shows lblSoQuyetDinh and rebuilds its text; a null or empty value
        /// hides the label but leaves its previous text in place.
        /// </summary>
        public static BindableProperty SoQDProperty = BindableProperty.Create(nameof(SoQD), typeof(string), typeof(ViewThongTinQDInsideThiHanhQD), null, BindingMode.OneWay, null, (bindable, oldValue, newValue) =>
        {
            var currentThongBao = (ViewThongTinQDInsideThiHanhQD)bindable;
            if (!string.IsNullOrEmpty((string)newValue))
            {
                currentThongBao.lblSoQuyetDinh.IsVisible = true;
                currentThongBao.SetTextSoQuyetDinh();
            }
            else
                currentThongBao.lblSoQuyetDinh.IsVisible = false;
        });
        public string SoQD
        {
            get { return (string)GetValue(SoQDProperty); }
            set { SetValue(SoQDProperty, value); }
        }

        /// <summary>
        /// The text is rebuilt even while the label is hidden, so it is already current when a
        /// later SoQD value makes it visible.
        /// </summary>
        public static BindableProperty SufixSoQDProperty = BindableProperty.Create(nameof(SufixSoQD), typeof(string), typeof(ViewThongTinQDInsideThiHanhQD), null, BindingMode.OneWay, null, (bindable, oldValue, newValue) =>
        {
            var currentThongBao = (ViewThongTinQDInsideThiHanhQD)bindable;
            currentThongBao.SetTextSoQuyetDinh();
        });
        public string SufixSoQD
        {
            get { return (string)GetValue(SufixSoQDProperty); }
            set { SetValue(SufixSoQDProperty, value); }
        }

        public static BindableProperty LoaiQDProperty = BindableProperty.Create(nameof(LoaiQD), typeof(string), typeof(ViewThongTinQDInsideThiHanhQD), null);
        public string LoaiQD
        {
            get { return (string)GetValue(LoaiQDProperty); }
            set { SetValue(LoaiQDProperty, value); }
        }

        public static BindableProperty NoiDungXuLyQDProperty = BindableProperty.Create(nameof(NoiDungXuLyQD), typeof(string), typeof(ViewThongTinQDInsideThiHanhQD), null);
        public string NoiDungXuLyQD
        {
            get { return (string)GetValue(NoiDungXuLyQDProperty); }
            set { SetValue(NoiDungXuLyQDProperty, value); }
        }

        /// <summary>
        /// No change callback; the '@'-joined value is read only by lblFileQD_Tapped.
        /// </summary>
        public static BindableProperty FileQDProperty = BindableProperty.Create(nameof(FileQD), typeof(string), typeof(ViewThongTinQDInsideThiHanhQD), null);
        public string FileQD
        {
            get { return (string)GetValue(FileQDProperty); }
            set { SetValue(FileQDProperty, value); }
        }

        /// <summary>
        /// A date change rebuilds the text in the same way as a suffix change, whatever the label's
        /// visibility.
        /// </summary>
        public static BindableProperty NgayLapQDProperty = BindableProperty.Create(nameof(NgayLapQD), typeof(DateTime?), typeof(ViewThongTinQDInsideThiHanhQD), null, BindingMode.OneWay, null, (bindable, oldValue, newValue) =>
        {
            var currentThongBao = (ViewThongTinQDInsideThiHanhQD)bindable;
            currentThongBao.SetTextSoQuyetDinh();
        });
        public DateTime? NgayLapQD
        {
            get { return (DateTime?)GetValue(NgayLapQDProperty); }
            set { SetValue(NgayLapQDProperty, value); }
        }

        /// <summary>
        /// For example, SoQD "12" with a null SufixSoQD and a null NgayLapQD gives "#Số QĐ: 12/ (
        /// )", because null parts become empty. A set date is written as dd/MM/yyyy inside the
        /// parentheses.
        /// </summary>
        private void SetTextSoQuyetDinh()
        {
            lblSoQuyetDinh.Text = "#Số QĐ: " + SoQD + "/" + SufixSoQD + $" ( {NgayLapQD?.ToString("dd/MM/yyyy")})";
        }

        /// <summary>
        /// A non-null date shows frameThiHanhQD and writes the date as dd/MM/yyyy into
        /// lblThiHanhQD. Null hides the frame and leaves the old label text.
        /// </summary>
        public static BindableProperty NgayThiHanhQDProperty = BindableProperty.Create(nameof(NgayThiHanhQD), typeof(DateTime?), typeof(ViewThongTinQDInsideThiHanhQD), null, BindingMode.OneWay, null, (bindable, oldValue, newValue) =>
        {
            var currentThongBao = (ViewThongTinQDInsideThiHanhQD)bindable;
            var date = (DateTime?)newValue;
            if (date != null)
            {
                currentThongBao.frameThiHanhQD.IsVisible = true;
                currentThongBao.lblThiHanhQD.Text = $"Thi hành quyết định ngày {date?.ToString("dd/MM/yyyy")}";
            }
            else
                currentThongBao.frameThiHanhQD.IsVisible = false;
        });
        public DateTime? NgayThiHanhQD
        {
            get { return (DateTime?)GetValue(NgayThiHanhQDProperty); }
            set { SetValue(NgayThiHanhQDProperty, value); }
        }

        public static BindableProperty NoiDungThiHanhQDProperty = BindableProperty.Create(nameof(NoiDungThiHanhQD), typeof(string), typeof(ViewThongTinQDInsideThiHanhQD), null);
        public string NoiDungThiHanhQD
        {
            get { return (string)GetValue(NoiDungThiHanhQDProperty); }
            set { SetValue(NoiDungThiHanhQDProperty, value); }
        }

        public static BindableProperty FileThiHanhQDProperty = BindableProperty.Create(nameof(FileThiHanhQD), typeof(string), typeof(ViewThongTinQDInsideThiHanhQD), null);
        public string FileThiHanhQD
        {
            get { return (string)GetValue(FileThiHanhQDProperty); }
            set { SetValue(FileThiHanhQDProperty, value); }
        }

        #endregion
        /// <summary>
        /// InitializeComponent creates lblSoQuyetDinh, frameThiHanhQD and lblThiHanhQD, which the
        /// property callbacks write to.
        /// </summary>
        public ViewThongTinQDInsideThiHanhQD()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Both tap handlers raise this event and pass the tapped label as sender, so a subscriber
        /// can tell the two file lists apart only by that sender.
        /// </summary>
        public event EventHandler<List<string>> TappedShowListFile;
        private void lblFileQD_Tapped(object sender, EventArgs e)
        {
            // A null value raises nothing. An empty string still raises the event, with an empty
            // list.
            if (FileQD == null) return;
            // Splitting on '@' and dropping empty pieces turns "a.pdf@@b.pdf@" into the two names
            // a.pdf and b.pdf.
            var files = FileQD.Split('@').Where(x => !string.IsNullOrEmpty(x)).ToList();
            TappedShowListFile?.Invoke(sender, files);
        }

        private void lblFileThiHanhQD_Tapped(object sender, EventArgs e)
        {
            // Uses the same null check and '@' parsing as lblFileQD_Tapped, applied to
            // FileThiHanhQD.
            if (FileThiHanhQD == null) return;
            var files = FileThiHanhQD.Split('@').Where(x => !string.IsNullOrEmpty(x)).ToList();
            TappedShowListFile?.Invoke(sender, files);
        }
    }
}
