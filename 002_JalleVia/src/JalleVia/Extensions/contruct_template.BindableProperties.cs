/*
 * Turns the values a page binds onto one registration card into the visibility and text of the
 * card's XAML elements: each bindable property's changed handler takes the new value and writes it
 * into named labels, spans or buttons. Most text and date properties go through ShowText and
 * ShowDate, which hide a row whose value is absent and otherwise fill it. The status code, repair
 * item list, file links, address underline and border have handlers of their own, while the
 * command properties and the two isShow flags only store their value. Handlers run only when a
 * value changes, so a property left at its default never touches its element, which keeps whatever
 * the XAML set.
 */
using ShareXayDung.Models;
using System;
using System.Collections.Generic;
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalleVia.Extensions
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class contruct_template : ContentView
	{
        /// <summary>
        /// The card of one repair registration; its fields come in through the properties below.
        /// </summary>
        public contruct_template()
        {
            // Every handler in this class dereferences elements that this call creates, so it has
            // to run before any property can change. Because it runs first in the constructor,
            // setters and bindings applied after construction find those elements in place.
            InitializeComponent();
        }

        /// <summary>
        /// Nullable DateTime with no explicit default, so the property starts as null; the changed
        /// handler only runs once a page assigns a different value.
        /// </summary>
        public static readonly BindableProperty NgayCapProperty = BindableProperty.Create(nameof(NgayCap), typeof(DateTime?), typeof(contruct_template), propertyChanged: NgayCapPropertyChanged);
        /// <summary>
        /// Changing SoGP from text back to an empty string or null hides lbl_sogp again, rather
        /// than leaving the old value on screen.
        /// </summary>
        public static readonly BindableProperty SoGPProperty = BindableProperty.Create(nameof(SoGP), typeof(string), typeof(contruct_template), "", propertyChanged: SoGPPropertyChanged);
        public static readonly BindableProperty CDTProperty = BindableProperty.Create(nameof(CDT), typeof(string), typeof(contruct_template), "", propertyChanged: CDTPropertyChanged);
        /// <summary>
        /// Default is the string "0", not empty, so a card with no binding on Detail still holds a
        /// value that differs from an empty string.
        /// </summary>
        public static readonly BindableProperty DetailProperty = BindableProperty.Create(nameof(Detail), typeof(string), typeof(contruct_template), "0", propertyChanged: DetailPropertyChanged);
        /// <summary>
        /// Only lbl_detail's visibility follows this property; its text comes from Detail alone, so
        /// the label can be shown empty or hidden while still holding text.
        /// </summary>
        public static readonly BindableProperty DetailIsvisibleProperty = BindableProperty.Create(nameof(DetailIsvisible), typeof(bool), typeof(contruct_template), false, propertyChanged: DetailIsvisiblePropertyChanged);
        /// <summary>
        /// No changed handler is attached here or on isShowThamDinh, so a new value updates no
        /// element by itself.
        /// </summary>
        public static readonly BindableProperty isShowHangMucProperty = BindableProperty.Create(nameof(isShowHangMuc), typeof(bool), typeof(contruct_template), false);
        public static readonly BindableProperty isShowThamDinhProperty = BindableProperty.Create(nameof(isShowThamDinh), typeof(bool), typeof(contruct_template), false);
        /// <summary>
        /// TwoWay by default, so a change made inside the view flows back to the bound source
        /// without the page asking for it.
        /// </summary>
        public static readonly BindableProperty BtnUnAcceptIsvisibleProperty = BindableProperty.Create(nameof(BtnUnAcceptIsvisible), typeof(bool), typeof(contruct_template), true, BindingMode.TwoWay, propertyChanged: BtnUnAcceptIsvisiblePropertyChanged);
        /// <summary>
        /// The address fills dc_text's own text, since that row has no value span, and the same
        /// label is the one that DiaChi_Tapped underlines.
        /// </summary>
        public static readonly BindableProperty DiaChiProperty = BindableProperty.Create(nameof(DiaChi), typeof(string), typeof(contruct_template), "", propertyChanged: DiaChiPropertyChanged);
        /// <summary>
        /// Each DateTime? property here is shown through ShowDate by its handler, and assigning
        /// null later hides its row and clears the date text.
        /// </summary>
        public static readonly BindableProperty NgayKiemTraGanProperty = BindableProperty.Create(nameof(NgayKiemTraGan), typeof(DateTime?), typeof(contruct_template), propertyChanged: NgayKiemTraGanPropertyChanged);
        /// <summary>
        /// This is a string, not a number, so it is displayed as given: "0" still shows the row,
        /// and only null or an empty string hides it.
        /// </summary>
        public static readonly BindableProperty SoLanKTProperty = BindableProperty.Create(nameof(SoLanKT), typeof(string), typeof(contruct_template), propertyChanged: SoLanKTPropertyChanged);
        public static readonly BindableProperty NgayKiemTraKeProperty = BindableProperty.Create(nameof(NgayKiemTraKe), typeof(DateTime?), typeof(contruct_template), propertyChanged: NgayKiemTraKePropertyChanged);
        public static readonly BindableProperty NgayDanhGiaGanNhatProperty = BindableProperty.Create(nameof(NgayDanhGiaGanNhat), typeof(DateTime?), typeof(contruct_template), propertyChanged: NgayDanhGiaGanNhatPropertyChanged);

        /// <summary>
        /// Its handler is NKCPropertyChanged, and NgayHoanThanh's handler is NHTPropertyChanged,
        /// rather than names built from the property, which matters when searching for them.
        /// </summary>
        public static readonly BindableProperty NgayKhoiCongProperty = BindableProperty.Create(nameof(NgayKhoiCong), typeof(DateTime?), typeof(contruct_template), propertyChanged: NKCPropertyChanged);
        public static readonly BindableProperty NgayHoanThanhProperty = BindableProperty.Create(nameof(NgayHoanThanh), typeof(DateTime?), typeof(contruct_template), propertyChanged: NHTPropertyChanged);
        public static readonly BindableProperty NDDKProperty = BindableProperty.Create(nameof(NDDK), typeof(string), typeof(contruct_template), "", propertyChanged: NDDKPropertyChanged);
        /// <summary>
        /// This default list instance is created once and shared by every card that never sets
        /// DSHangMuc, so items added to it in place appear on all such cards.
        /// </summary>
        public static readonly BindableProperty DSHangMucProperty = BindableProperty.Create(nameof(DSHangMuc), typeof(List<HangMucModel>), typeof(contruct_template), new List<HangMucModel>(), propertyChanged: DSHangMucPropertyChanged);
        /// <summary>
        /// Sets only the status label's text; MaTinhTrang sets the same label's colour, so the two
        /// can arrive in either order.
        /// </summary>
        public static readonly BindableProperty TenTinhTrangProperty = BindableProperty.Create(nameof(TenTinhTrang), typeof(string), typeof(contruct_template), "", propertyChanged: TenTinhTrangPropertyChanged);
        /// <summary>
        /// This is a string, so unlike the DateTime? rows it is shown exactly as supplied, with no
        /// dd/MM/yyyy formatting.
        /// </summary>
        public static readonly BindableProperty NgayTaoProperty = BindableProperty.Create(nameof(NgayTao), typeof(string), typeof(contruct_template), "", propertyChanged: NgayTaoPropertyChanged);
        /// <summary>
        /// SoTo and SoThua hide or show their own rows independently, so one can appear without the
        /// other.
        /// </summary>
        public static readonly BindableProperty SoToProperty = BindableProperty.Create(nameof(SoTo), typeof(string), typeof(contruct_template), "", propertyChanged: SoToPropertyChanged);
        public static readonly BindableProperty SoThuaProperty = BindableProperty.Create(nameof(SoThua), typeof(string), typeof(contruct_template), "", propertyChanged: SoThuaPropertyChanged);
        /// <summary>
        /// Default is null rather than an empty string, so the changed handler sees null for a
        /// title that was never bound.
        /// </summary>
        public static readonly BindableProperty file_tittle1Property = BindableProperty.Create(nameof(file_tittle1), typeof(string), typeof(contruct_template), null, propertyChanged: file_tittle1PropertyChanged);
        /// <summary>
        /// Each file link's visibility and title are separate properties. lbl_file1 shows while
        /// this is true even if it has no title yet, and setting a title never makes it visible.
        /// </summary>
        public static readonly BindableProperty isvisibleFileOneProperty = BindableProperty.Create(nameof(isvisibleFileOne), typeof(bool), typeof(contruct_template), false, propertyChanged: isvisibleFileOnePropertyChanged);
        public static readonly BindableProperty isvisibleFileTwoProperty = BindableProperty.Create(nameof(isvisibleFileTwo), typeof(bool), typeof(contruct_template), false, propertyChanged: isvisibleFileTwoPropertyChanged);
        /// <summary>
        /// If the title is later set to null, the handler writes null into lbl_file2 and leaves the
        /// label's visibility to isvisibleFileTwo.
        /// </summary>
        public static readonly BindableProperty file_tittle2Property = BindableProperty.Create(nameof(file_tittle2), typeof(string), typeof(contruct_template), null, propertyChanged: file_tittle2PropertyChanged);

        /// <summary>
        /// Command properties are TwoWay by default, so a command assigned from inside the view is
        /// written back to the page's binding.
        /// </summary>
        public static readonly BindableProperty FirstFolder_TappedProperty = BindableProperty.Create(nameof(FirstFolder_Tapped), typeof(ICommand), typeof(contruct_template), null, BindingMode.TwoWay);
        /// <summary>
        /// None of the tap commands has a changed handler; they are only stored on the view.
        /// </summary>
        public static readonly BindableProperty SecondFolder_TappedProperty = BindableProperty.Create(nameof(SecondFolder_Tapped), typeof(ICommand), typeof(contruct_template), null, BindingMode.TwoWay);
        public static readonly BindableProperty FirstColumn_TappedProperty = BindableProperty.Create(nameof(FirstColumn_Tapped), typeof(ICommand), typeof(contruct_template), null, BindingMode.TwoWay);
        public static readonly BindableProperty ThirdColumn_TappedProperty = BindableProperty.Create(nameof(ThirdColumn_Tapped), typeof(ICommand), typeof(contruct_template), null, BindingMode.TwoWay);
        public static readonly BindableProperty SecondColumn_TappedProperty = BindableProperty.Create(nameof(SecondColumn_Tapped), typeof(ICommand), typeof(contruct_template), null, BindingMode.TwoWay);
        public static readonly BindableProperty Button3CommandProperty = BindableProperty.Create(nameof(Button3Command), typeof(ICommand), typeof(contruct_template), null, BindingMode.TwoWay);
        public static readonly BindableProperty Detail_TappedProperty = BindableProperty.Create(nameof(Detail_Tapped), typeof(ICommand), typeof(contruct_template), null, BindingMode.TwoWay);
        /// <summary>
        /// Button captions go through ShowText with no span, so a null or empty caption hides the
        /// button itself and any other text shows it.
        /// </summary>
        public static readonly BindableProperty First_ButtonProperty = BindableProperty.Create(nameof(First_Button), typeof(string), typeof(contruct_template), null, propertyChanged: First_ButtonPropertyChanged);
        /// <summary>
        /// Second_Button's caption also gates BtnUnAcceptIsvisiblePropertyChanged, which reads
        /// btn_second.Text.
        /// </summary>
        public static readonly BindableProperty Second_ButtonProperty = BindableProperty.Create(nameof(Second_Button), typeof(string), typeof(contruct_template), null, propertyChanged: Second_ButtonPropertyChanged);
        public static readonly BindableProperty Button3TitleProperty = BindableProperty.Create(nameof(Button3Title), typeof(string), typeof(contruct_template), null, propertyChanged: Button3TitlePropertyChanged);
        public static readonly BindableProperty Update_ButtonProperty = BindableProperty.Create(nameof(Update_Button), typeof(string), typeof(contruct_template), null, propertyChanged: Update_ButtonPropertyChanged);
        /// <summary>
        /// The address only gets an underline once a non-null command is supplied, so it looks
        /// tappable only when a handler exists.
        /// </summary>
        public static readonly BindableProperty DiaChi_TappedProperty = BindableProperty.Create(nameof(DiaChi_Tapped), typeof(ICommand), typeof(contruct_template), defaultValue: null, defaultBindingMode: BindingMode.TwoWay,
            propertyChanged: (bindable, oldvalue, newvalue) =>
                     {
                         var view = (contruct_template)bindable;
                         // Setting the command back to null leaves the underline in place, because
                         // this branch is the only one that touches TextDecorations.
                         if (view != null && newvalue != null)
                         {
                             // The underline goes on dc_text, the label that DiaChiPropertyChanged
                             // fills, so the address text itself is what looks like a link.
                             view.dc_text.TextDecorations = TextDecorations.Underline;
                         }
                     });
        public static readonly BindableProperty HangMuc_TappedProperty = BindableProperty.Create(nameof(HangMuc_Tapped), typeof(ICommand), typeof(contruct_template), null, BindingMode.TwoWay);
        /// <summary>
        /// Default binding mode is OneWay and there is no changed handler, so this command is only
        /// read when the view invokes it.
        /// </summary>
        public static readonly BindableProperty XemTapTinThamDinhProperty = BindableProperty.Create(nameof(XemTapTinThamDinh), typeof(ICommand), typeof(contruct_template));

        /// <summary>
        /// Border is shown by default; the page has to bind false to hide it.
        /// </summary>
        public static readonly BindableProperty IsShowBorderProperty = BindableProperty.Create(nameof(IsShowBorder), typeof(bool), typeof(contruct_template), defaultValue: true, defaultBindingMode: BindingMode.TwoWay,
            propertyChanged: (bindable, oldValue, newValue) =>
            {
                // The as cast yields null for any other type, so such a bindable is skipped rather
                // than throwing.
                var template = bindable as contruct_template;
                // Only false is acted on, and it makes the border transparent; setting true again
                // later does not restore the border color.
                if (template != null && newValue != null && (bool)newValue == false)
                {
                    // Only BorderColor changes; the frame's other properties are left untouched.
                    template.frameMain.BorderColor = Color.Transparent;
                }
            });

        /// <summary>
        /// Nullable string with no default, so the changed handler may receive null on first
        /// assignment.
        /// </summary>
        public static readonly BindableProperty NoiDungHenXacMinhProperty = BindableProperty.Create(nameof(NoiDungHenXacMinh), typeof(string), typeof(contruct_template), propertyChanged: NoiDungHenXacMinhChanged);
        /// <summary>
        /// Codes are compared as exact strings, so lower-case or padded codes such as "ldd" or "LDD
        /// " get the primary colour.
        /// </summary>
        public static readonly BindableProperty MaTinhTrangProperty = BindableProperty.Create(nameof(MaTinhTrang), typeof(string), typeof(contruct_template), propertyChanged: MaTinhTrangPropertyChanged);
        /// <summary>
        /// Uses the generic expression-based Create overload, which takes its name from the lambda;
        /// the parameter is shared by whichever tap commands pass it along.
        /// </summary>
        public static readonly BindableProperty TappedCommandParamProperty = BindableProperty.Create<contruct_template, object>(w => w.TappedCommandParam, default(object), BindingMode.TwoWay);

        /// <summary>
        /// These CLR wrappers only call GetValue and SetValue, so setting a property in code and
        /// setting it through a binding run the same handler.
        /// </summary>
        public DateTime? NgayCap
        {
            get => (DateTime?)GetValue(NgayCapProperty);
            set => SetValue(NgayCapProperty, value);
        }

        public string SoGP
        {
            get => (string)GetValue(SoGPProperty);
            set => SetValue(SoGPProperty, value);
        }

        public string CDT
        {
            get => (string)GetValue(CDTProperty);
            set => SetValue(CDTProperty, value);
        }

        /// <summary>
        /// Setting this false hides btn_second, while setting it true shows the button only if it
        /// already has a caption.
        /// </summary>
        public bool BtnUnAcceptIsvisible
        {
            get => (bool)GetValue(BtnUnAcceptIsvisibleProperty);
            set => SetValue(BtnUnAcceptIsvisibleProperty, value);
        }

        public string DiaChi
        {
            get => (string)GetValue(DiaChiProperty);
            set => SetValue(DiaChiProperty, value);
        }

        public DateTime? NgayKiemTraGan
        {
            get => (DateTime?)GetValue(NgayKiemTraGanProperty);
            set => SetValue(NgayKiemTraGanProperty, value);
        }

        public string SoLanKT
        {
            get => (string)GetValue(SoLanKTProperty);
            set => SetValue(SoLanKTProperty, value);
        }

        public DateTime? NgayKiemTraKe
        {
            get => (DateTime?)GetValue(NgayKiemTraKeProperty);
            set => SetValue(NgayKiemTraKeProperty, value);
        }

        public DateTime? NgayDanhGiaGanNhat
        {
            get => (DateTime?)GetValue(NgayDanhGiaGanNhatProperty);
            set => SetValue(NgayDanhGiaGanNhatProperty, value);
        }

        public DateTime? NgayKhoiCong
        {
            get => (DateTime?)GetValue(NgayKhoiCongProperty);
            set => SetValue(NgayKhoiCongProperty, value);
        }

        public bool isvisibleFileOne
        {
            get => (bool)GetValue(isvisibleFileOneProperty);
            set => SetValue(isvisibleFileOneProperty, value);
        }

        public bool isvisibleFileTwo
        {
            get => (bool)GetValue(isvisibleFileTwoProperty);
            set => SetValue(isvisibleFileTwoProperty, value);
        }

        public string NoiDungHenXacMinh
        {
            get => (string)GetValue(NoiDungHenXacMinhProperty);
            set => SetValue(NoiDungHenXacMinhProperty, value);
        }

        public string MaTinhTrang
        {
            get => (string)GetValue(MaTinhTrangProperty);
            set => SetValue(MaTinhTrangProperty, value);
        }

        /// <summary>
        /// Each handler follows one pattern: it casts the bindable to this view, then passes the
        /// element for that field, its value span and the new value to ShowDate or ShowText.
        /// </summary>
        private static void NgayCapPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var view = (contruct_template)bindable;
            ShowDate(view.lbl_ngaycap, view.span_ngaycap, (DateTime?)newValue);
        }

        private static void SoGPPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var view = (contruct_template)bindable;
            ShowText(view.lbl_sogp, view.span_sogp, (string)newValue);
        }

        private static void CDTPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var view = (contruct_template)bindable;
            ShowText(view.lbl_cdt, view.span_cdt, (string)newValue);
        }

        private static void DetailPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var view = (contruct_template)bindable;
            // The text is written straight to the label, with no hiding when empty; visibility is
            // left to DetailIsvisible.
            view.lbl_detail.Text = (string)newValue;
        }

        private static void DetailIsvisiblePropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var view = (contruct_template)bindable;
            view.lbl_detail.IsVisible = (bool)newValue;
        }

        private static void BtnUnAcceptIsvisiblePropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var view = (contruct_template)bindable;
            // Both conditions are needed: with the flag true but no caption yet, the button stays
            // hidden until Second_Button supplies one.
            view.btn_second.IsVisible = (bool)newValue && !string.IsNullOrEmpty(view.btn_second.Text);
        }

        private static void DiaChiPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var view = (contruct_template)bindable;
            // Passing null as the span makes ShowText write the address into dc_text's own Text.
            ShowText(view.dc_text, null, (string)newValue);
        }

        private static void NgayKiemTraGanPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var view = (contruct_template)bindable;
            ShowDate(view.lbl_ngaykiemtragan, view.span_ngaykiemtragan, (DateTime?)newValue);
        }

        private static void SoLanKTPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var view = (contruct_template)bindable;
            ShowText(view.lbl_solankt, view.span_solankt, (string)newValue);
        }

        private static void NgayKiemTraKePropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var view = (contruct_template)bindable;
            ShowDate(view.lbl_ngaykiemtrake, view.span_ngaykiemtrake, (DateTime?)newValue);
        }

        private static void NgayDanhGiaGanNhatPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var view = (contruct_template)bindable;
            ShowDate(view.lbl_ngaydanhgia, view.span_ngaydanhgia, (DateTime?)newValue);
        }

        private static void NKCPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var view = (contruct_template)bindable;
            ShowDate(view.lbl_ngaykhoicong, view.span_ngaykhoicong, (DateTime?)newValue);
        }

        private static void NHTPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var view = (contruct_template)bindable;
            ShowDate(view.lbl_ngayhoanthanh, view.span_ngayhoanthanh, (DateTime?)newValue);
        }

        private static void NDDKPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var view = (contruct_template)bindable;
            ShowText(view.lbl_nddk, view.span_nddk, (string)newValue);
        }

        private static void TenTinhTrangPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var view = (contruct_template)bindable;
            // Passing no span makes the status text the whole content of lbl_tinhtrang.
            ShowText(view.lbl_tinhtrang, null, (string)newValue);
        }

        private static void NgayTaoPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var view = (contruct_template)bindable;
            // NgayTao goes through ShowText, not ShowDate, because it is already a string.
            ShowText(view.lbl_ngaytao, view.span_ngaytao, (string)newValue);
        }

        private static void SoToPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var view = (contruct_template)bindable;
            ShowText(view.lbl_soto, view.span_soto, (string)newValue);
        }

        private static void SoThuaPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var view = (contruct_template)bindable;
            ShowText(view.lbl_sothua, view.span_sothua, (string)newValue);
        }

        private static void file_tittle1PropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var view = (contruct_template)bindable;
            // Sets the text only, so an empty or null title leaves lbl_file1's visibility as
            // isvisibleFileOne left it.
            view.lbl_file1.Text = (string)newValue;
        }

        private static void isvisibleFileOnePropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var view = (contruct_template)bindable;
            view.lbl_file1.IsVisible = (bool)newValue;
        }

        private static void isvisibleFileTwoPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var view = (contruct_template)bindable;
            view.lbl_file2.IsVisible = (bool)newValue;
        }

        private static void file_tittle2PropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var view = (contruct_template)bindable;
            view.lbl_file2.Text = (string)newValue;
        }

        private static void First_ButtonPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var view = (contruct_template)bindable;
            // ShowText's Button branch writes the caption into btn_first and hides the button when
            // the caption is empty.
            ShowText(view.btn_first, null, (string)newValue);
        }

        private static void Second_ButtonPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var view = (contruct_template)bindable;
            // This path ignores BtnUnAcceptIsvisible: a non-empty caption makes btn_second visible
            // even when that flag is false, so whichever of the two handlers runs last decides.
            ShowText(view.btn_second, null, (string)newValue);
        }

        private static void Button3TitlePropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var view = (contruct_template)bindable;
            // btn_3's caption follows the same ShowText rule as the other buttons; its command is
            // the separate Button3Command property.
            ShowText(view.btn_3, null, (string)newValue);
        }

        private static void Update_ButtonPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var view = (contruct_template)bindable;
            ShowText(view.btn_update, null, (string)newValue);
        }

        private static void NoiDungHenXacMinhChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var view = (contruct_template)bindable;
            ShowText(view.lbl_henxacminh, view.span_henxacminh, (string)newValue);
        }

        /// <summary>
        /// The repair items, one row each (name, note, and the appraisal result once there is
        /// one); their heading shows only when there are items, and the rows while isShowHangMuc.
        /// </summary>
        private static void DSHangMucPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var view = (contruct_template)bindable;
            var items = (List<HangMucModel>)newValue;
            // items?.Count > 0 is false for a null list as well as an empty one, because comparing
            // a null int? with 0 yields false.
            view.lbl_hangmuc.IsVisible = items?.Count > 0;
            // The template is set before the items source, so the rows built for the new list use
            // it, and each row comes from RepairItemTemplate.LoadDataTemplate.
            BindableLayout.SetItemTemplate(view.stack_hangmuc, new DataTemplate(new RepairItemTemplate().LoadDataTemplate));
            // A plain List raises no change notifications, so items added to the same list later
            // do not appear. Assigning the same instance again does not rerun this handler either;
            // only a different list instance refreshes the rows.
            BindableLayout.SetItemsSource(view.stack_hangmuc, items);
        }

        /// <summary>
        /// The status code colours the status: approved by the leader (LDD) green, cancelled (HUY)
        /// or not handled (KGQ) red, any other the primary colour.
        /// </summary>
        private static void MaTinhTrangPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var view = (contruct_template)bindable;
            // A null code matches no case label and takes the default branch.
            switch ((string)newValue)
            {
                case "LDD":
                    // Colours are looked up once, when the code changes, so later changes to these
                    // resources do not recolour an existing card.
                    view.lbl_tinhtrang.TextColor = (Color)Application.Current.Resources["ColorGreen"];
                    break;
                case "HUY":
                case "KGQ":
                    view.lbl_tinhtrang.TextColor = (Color)Application.Current.Resources["ColorRed"];
                    break;
                default:
                    view.lbl_tinhtrang.TextColor = (Color)Application.Current.Resources["ColorPrimary"];
                    break;
            }
        }

        /// <summary>
        /// A null or empty value hides the row; any other text shows it, in the value span when
        /// the row has one, else as the row's (or button's) own text.
        /// </summary>
        internal static void ShowText(View row, Span span, string value)
        {
            // Only null and "" hide the row; whitespace such as " " counts as text and shows it.
            row.IsVisible = !string.IsNullOrEmpty(value);
            // With a span, the row's own Text is left alone and only the span receives the value,
            // null included, so old span text is cleared. A row that is neither a Label nor a
            // Button and has no span gets only its visibility changed.
            if (span != null)
                span.Text = value;
            else if (row is Label label)
                label.Text = value;
            else if (row is Button button)
                button.Text = value;
        }

        /// <summary>
        /// No date hides the row; a date shows as dd/MM/yyyy.
        /// </summary>
        private static void ShowDate(Label row, Span span, DateTime? value)
        {
            // Unlike ShowText, this method needs a non-null span, and every caller passes one.
            row.IsVisible = value.HasValue;
            // In a .NET custom format, "/" is the current culture's date separator. Where that
            // separator is "/", day 5 of month 3 gives "05/03/" followed by the four-digit year. A
            // null date gives null text, which clears the previous date.
            span.Text = value?.ToString("dd/MM/yyyy");
        }
    }
}
