/*
 * Code-behind for a Xamarin.Forms page whose named controls are defined in XAML. The constructor
 * builds the page and gives the listthuadat bindable layout an item template written in code: each
 * row has three numeric entries and a delete button wired to a command on thuadatview's binding
 * context. A file-list overlay (_lstFile inside stackContainFilter) is opened by one event handler
 * and closed by another. Both handlers go through OnAnimationViewFilesState, which uses the
 * isShowFiles flag to ignore a request for the state already applied. Colour and font resources
 * for the delete icon are looked up on the page first, then on the application.
 */
using Xamarin.Forms;

using QLXayDungModule.Controls;

namespace QLXayDungModule.ContentPages.CongTrinhXD_KiemTra_CapNhat
{
    public partial class KiemTraCongTrinhView : ContentPage
    {
        /// <summary>
        /// Last overlay state applied by OnAnimationViewFilesState. It starts false, so an initial
        /// hide request is ignored and the first show request runs.
        /// </summary>
        bool isShowFiles;

        public KiemTraCongTrinhView()
        {
            InitializeComponent();
            // This must run after InitializeComponent so that listthuadat and thuadatview are
            // already assigned when the template is set and later inflated.
            BindableLayout.SetItemTemplate(listthuadat, CreateThuaDatTemplate());
        }

        /// <summary>
        /// The file list raised by the child view goes to _lstFile before the overlay opens, so the
        /// overlay appears already showing the new list.
        /// </summary>
        void Template_CongTrinh_TapXemFile(object sender, System.Collections.Generic.List<string> e)
        {
            _lstFile.ListFileSource = e;
            OnAnimationViewFilesState(true);
        }

        void TappedCloseXuLy_TappedView(object sender, System.EventArgs e)
        {
            OnAnimationViewFilesState(false);
        }

        /// <summary>
        /// Visibility is switched on before scaling up, so the grow animation can be seen. On hide,
        /// the 250 ms shrink finishes before both views are made invisible.
        /// </summary>
        async void OnAnimationViewFilesState(bool isShow)
        {
            // Repeated show or hide requests for the current state return here without animating.
            if (isShowFiles == isShow) return;
            if (isShow)
            {
                stackContainFilter.IsVisible = true;
                _lstFile.IsVisible = true;
                await _lstFile.ScaleTo(1, 250);
            }
            else
            {
                await _lstFile.ScaleTo(0, 250);
                _lstFile.IsVisible = false;
                stackContainFilter.IsVisible = false;
            }
            // The flag is recorded only after the awaited animation completes, so a call made
            // mid-animation still compares against the earlier state.
            isShowFiles = isShow;
        }

        /// <summary>
        /// Loads the page's XAML, then fills each control field by looking up its x:Name in the
        /// page's name scope.
        /// </summary>
        private void __InitComponentRuntime()
        {
            global::Xamarin.Forms.Xaml.Extensions.LoadFromXaml(this, typeof(global::QLXayDungModule.ContentPages.CongTrinhXD_KiemTra_CapNhat.KiemTraCongTrinhView));
            this.giayphepxd = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.ContentPage>((global::Xamarin.Forms.Element)(object)this, "giayphepxd");
            this.lblIconGiayPhep = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Label>((global::Xamarin.Forms.Element)(object)this, "lblIconGiayPhep");
            this.giayphepview = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::QLXayDungModule.CommonsView.Template_CongTrinh>((global::Xamarin.Forms.Element)(object)this, "giayphepview");
            this.lblIconCapNhatPA = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Label>((global::Xamarin.Forms.Element)(object)this, "lblIconCapNhatPA");
            this.capnhatpaview = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.StackLayout>((global::Xamarin.Forms.Element)(object)this, "capnhatpaview");
            this.lblIconThuaDat = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Label>((global::Xamarin.Forms.Element)(object)this, "lblIconThuaDat");
            this.thuadatview = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Grid>((global::Xamarin.Forms.Element)(object)this, "thuadatview");
            this.lblIconXuLy = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Label>((global::Xamarin.Forms.Element)(object)this, "lblIconXuLy");
            this.xulyview = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Grid>((global::Xamarin.Forms.Element)(object)this, "xulyview");
            this.listmedia = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.StackLayout>((global::Xamarin.Forms.Element)(object)this, "listmedia");
            this.detailLichSu = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Frame>((global::Xamarin.Forms.Element)(object)this, "detailLichSu");
            this.stackContainFilter = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.StackLayout>((global::Xamarin.Forms.Element)(object)this, "stackContainFilter");
            this._lstFile = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::QLXayDungModule.CommonsView.Template_ListFile>((global::Xamarin.Forms.Element)(object)this, "_lstFile");
        }

        private DataTemplate CreateThuaDatTemplate()
        {
            // The factory runs once per item, so every row gets its own grid, entries and button.
            return new DataTemplate(() =>
            {
                var grid = new Grid
                {
                    Padding = new Thickness(5),
                    RowSpacing = 0
                };
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
                // The delete button keeps a fixed 35-unit column. The three star columns share the
                // rest of the row equally, after padding and spacing are taken out.
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(35) });

                var soThua = new EntryInsideFrame();
                Grid.SetColumn(soThua, 0);
                // These bindings resolve against the row's own item, whose SoThua, SoTo and
                // DienTich values are shown and edited as text.
                soThua.SetBinding(EntryInsideFrame.TextProperty, "SoThua");
                soThua.SetValue(EntryInsideFrame.PlaceholderProperty, "Số thửa");
                soThua.SetValue(EntryInsideFrame.KeyboardProperty, Keyboard.Numeric);
                grid.Children.Add(soThua);

                var soTo = new EntryInsideFrame();
                Grid.SetColumn(soTo, 1);
                soTo.SetBinding(EntryInsideFrame.TextProperty, "SoTo");
                soTo.SetValue(EntryInsideFrame.PlaceholderProperty, "Số tờ");
                soTo.SetValue(EntryInsideFrame.KeyboardProperty, Keyboard.Numeric);
                grid.Children.Add(soTo);

                var dienTich = new EntryInsideFrame();
                Grid.SetColumn(dienTich, 2);
                dienTich.SetBinding(EntryInsideFrame.TextProperty, "DienTich");
                dienTich.SetValue(EntryInsideFrame.PlaceholderProperty, "Diện tích");
                dienTich.SetValue(EntryInsideFrame.KeyboardProperty, Keyboard.Numeric);
                grid.Children.Add(dienTich);

                var xoaButton = new ImageButton
                {
                    Padding = new Thickness(0)
                };
                Grid.SetColumn(xoaButton, 3);
                // A row's BindingContext is its item, so the command is taken explicitly from
                // thuadatview's BindingContext rather than from the item.
                xoaButton.SetBinding(ImageButton.CommandProperty, new Binding("BindingContext.XoaThuaDatCommand", source: thuadatview));
                // The "." path passes the row's item itself as the parameter, which tells the
                // command which row to delete.
                xoaButton.SetBinding(ImageButton.CommandParameterProperty, ".");
                xoaButton.BackgroundColor = Color.Transparent;
                xoaButton.Source = new FontImageSource
                {
                    Glyph = "\uE14C",
                    Color = (Color)FindStaticResource("ColorRed"),
                    FontFamily = (string)FindStaticResource("MaterialIcons"),
                    Size = 25
                };
                grid.Children.Add(xoaButton);

                return grid;
            });
        }

        private object FindStaticResource(string key)
        {
            // A key defined on the page wins over the same key in the application resources.
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return value;
            // Reached only when the page has no resource dictionary or the key is not in it.
            return Application.Current.Resources[key];
        }
    }
}
