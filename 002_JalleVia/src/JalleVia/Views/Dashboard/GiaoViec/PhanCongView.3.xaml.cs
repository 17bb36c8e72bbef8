/*
 * Code-behind for a page that shows an assignment form and a list of files. The constructor first
 * builds the XAML controls, then gives the file list a row template made in code, sets a new
 * ListPhanCongViewModel as the page's binding context, sizes the scroll view, and finally calls
 * ShowInput. ShowInput shows or hides input rows according to flags on the current user. Each
 * template row resolves its font and style through FindResource. Taps on a row's file name or
 * delete icon run the XemFile or DeleteFile command of the list's binding context, with that row's
 * item as the parameter.
 */
using JalleVia.ViewModels.Dashboard;
using JalleVia.ViewModels.GiaoViec;
using FileManager;
using FileManager.Plugin;
using Plugin.FilePicker;
using Plugin.FilePicker.Abstractions;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalleVia.Views.Dashboard.GiaoViec
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PhanCongView : ContentPage
    {
        public PhanCongView()
        {
            // This must run first, because listfile, svOto and every control that ShowInput
            // changes are created here and are null before it.
            InitializeComponent();
            // Every row that the list builds from its items uses the template assigned here.
            listfile.ItemTemplate = CreateFileTemplate();
            ListPhanCongViewModel _listPhanCongViewModel = new ListPhanCongViewModel();
            // listfile inherits this binding context, and the template's command bindings read
            // "BindingContext.XemFile" and "BindingContext.DeleteFile" from listfile, so the
            // commands come from this view model.
            this.BindingContext = _listPhanCongViewModel;
            // The scroll view is asked to be as tall as the display height from
            // MainDisplayInfo. That value is in pixels, so it is divided by the display density
            // to get device-independent units.
            svOto.HeightRequest = DeviceDisplay.MainDisplayInfo.Height / DeviceDisplay.MainDisplayInfo.Density;
            // ShowInput reads AppSetting.CurrentUser, so a current user must already be set when
            // the page is constructed, or the call throws.
            ShowInput();
        }
        #region Phương Thức

        /// <summary>
        /// Looks in the page's own resource dictionary first and then in the application's,
        /// returning null if neither has the key. A key defined on the page therefore shadows one
        /// with the same name at application level. Callers cast the result with "as", so a missing
        /// key or a value of the wrong type leaves FontFamily or Style at its default.
        /// </summary>
        private object FindResource(string key)
        {
            object value;
            if (Resources != null && Resources.TryGetValue(key, out value))
                return value;
            if (Application.Current != null && Application.Current.Resources != null && Application.Current.Resources.TryGetValue(key, out value))
                return value;
            return null;
        }

        private DataTemplate CreateFileTemplate()
        {
            // The factory runs once for each row, so every row gets its own Grid, labels and
            // gesture recognizers. The columns are: auto width for the icon, star width for the
            // name, and 25 units each for the indicator and the delete icon. For example, on a
            // 360-unit-wide list with an icon measuring 30, the name column gets 360 - 30 - 25 -
            // 25 = 280 units.
            return new DataTemplate(() =>
            {
                Grid grid = new Grid();
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(25) });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(25) });

                Label lblIcon = new Label
                {
                    Text = "\uE226",
                    FontSize = 25,
                    FontFamily = FindResource("MaterialIcons") as string,
                    TextColor = Color.Red,
                    VerticalOptions = LayoutOptions.CenterAndExpand
                };
                // No column is set, so the icon goes into column 0.
                grid.Children.Add(lblIcon);

                Label lblFileName = new Label
                {
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    Style = FindResource("TitleLabel") as Style
                };
                // Plain paths such as FileName and IsUpload resolve against the row's own item.
                lblFileName.SetBinding(Label.TextProperty, "FileName");
                Grid.SetColumn(lblFileName, 1);
                TapGestureRecognizer tapXem = new TapGestureRecognizer();
                // A row's BindingContext is its file item, so the command is read from listfile's
                // BindingContext, the page view model, through an explicit source. The "." path
                // passes the row item itself as the command parameter.
                tapXem.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.XemFile", source: listfile));
                tapXem.SetBinding(TapGestureRecognizer.CommandParameterProperty, ".");
                lblFileName.GestureRecognizers.Add(tapXem);
                grid.Children.Add(lblFileName);

                ActivityIndicator indicator = new ActivityIndicator
                {
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    HorizontalOptions = LayoutOptions.EndAndExpand,
                    Color = Color.Green
                };
                // Both IsVisible and IsRunning follow IsUpload, so the spinner appears and
                // animates only while that value is true.
                indicator.SetBinding(VisualElement.IsVisibleProperty, "IsUpload");
                indicator.SetBinding(ActivityIndicator.IsRunningProperty, "IsUpload");
                Grid.SetColumn(indicator, 2);
                grid.Children.Add(indicator);

                Label lblDelete = new Label
                {
                    Text = "\uE888",
                    FontSize = 25,
                    FontFamily = FindResource("MaterialIcons") as string,
                    TextColor = Color.Red,
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    HorizontalOptions = LayoutOptions.EndAndExpand
                };
                Grid.SetColumn(lblDelete, 3);
                TapGestureRecognizer tapDelete = new TapGestureRecognizer();
                // This works like the file-name tap: the DeleteFile command from the page view
                // model receives the row item.
                tapDelete.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.DeleteFile", source: listfile));
                tapDelete.SetBinding(TapGestureRecognizer.CommandParameterProperty, ".");
                lblDelete.GestureRecognizers.Add(tapDelete);
                grid.Children.Add(lblDelete);

                return grid;
            });
        }

        /// <summary>
        /// The flags are checked in order and the first true flag wins, so a user with both
        /// ChucDaoToTruong and ChucDaoCoQuan gets the first branch. Each branch sets IsVisible
        /// together with HeightRequest: zero for hidden rows and a fixed height for shown ones.
        /// </summary>
        private void ShowInput()
        {
            if (Base.Shared.AppSetting.CurrentUser.ChucDaoToTruong || Base.Shared.AppSetting.CurrentUser.ChucDaoToPho)
            {
                lblTo.IsVisible = false;
                lblTo.HeightRequest = 0;
                ddlTo.IsVisible = false;
                ddlTo.HeightRequest = 0;
                lblCoQuan.IsVisible = false;
                lblCoQuan.HeightRequest = 0;
                ddlVP.IsVisible = false;
                ddlVP.HeightRequest = 0;
                // Only swBV's visibility is switched; its height is never set here.
                swBV.IsVisible = false;
                lblBenhVien.IsVisible = false;
                lblBenhVien.HeightRequest = 0;
                lblLinhVuc.IsVisible = true;
                lblLinhVuc.HeightRequest = 20;
                ddlLinhVuc.IsVisible = true;
                ddlLinhVuc.HeightRequest = 32;
            }
            else if (Base.Shared.AppSetting.CurrentUser.ChucDaoVanPhong)
            {
                lblTo.IsVisible = false;
                lblTo.HeightRequest = 0;
                ddlTo.IsVisible = false;
                ddlTo.HeightRequest = 0;
                lblCoQuan.IsVisible = false;
                lblCoQuan.HeightRequest = 0;
                ddlVP.IsVisible = false;
                ddlVP.HeightRequest = 0;
                swBV.IsVisible = false;
                lblBenhVien.IsVisible = false;
                lblBenhVien.HeightRequest = 0;
                lblLinhVuc.IsVisible = false;
                lblLinhVuc.HeightRequest = 0;
                ddlLinhVuc.IsVisible = false;
                ddlLinhVuc.HeightRequest = 0;
            }
            else if (Base.Shared.AppSetting.CurrentUser.ChucDaoCoQuan)
            {
                lblTo.IsVisible = false;
                lblTo.HeightRequest = 0;
                ddlTo.IsVisible = false;
                ddlTo.HeightRequest = 0;
                lblCoQuan.IsVisible = true;
                lblCoQuan.HeightRequest = 20;
                ddlVP.IsVisible = true;
                ddlVP.HeightRequest = 32;
                swBV.IsVisible = true;
                lblBenhVien.IsVisible = true;
                lblBenhVien.HeightRequest = 20;
                ddlLinhVuc.IsVisible = false;
                ddlLinhVuc.HeightRequest = 0;
                lblLinhVuc.IsVisible = false;
                lblLinhVuc.HeightRequest = 0;
            }
            else if (Base.Shared.AppSetting.CurrentUser.ChucDaoCoQuanHCSN)
            {
                lblTo.IsVisible = true;
                lblTo.HeightRequest = 16;
                ddlTo.IsVisible = true;
                ddlTo.HeightRequest = 32;
                lblCoQuan.IsVisible = false;
                lblCoQuan.HeightRequest = 0;
                ddlVP.IsVisible = false;
                ddlVP.HeightRequest = 0;
                swBV.IsVisible = false;
                lblBenhVien.IsVisible = false;
                lblBenhVien.HeightRequest = 0;
                ddlLinhVuc.IsVisible = false;
                ddlLinhVuc.HeightRequest = 0;
                lblLinhVuc.IsVisible = false;
                lblLinhVuc.HeightRequest = 0;
            }
            else if (Base.Shared.AppSetting.CurrentUser.ChucDaoDonVi)
            {
                lblTo.IsVisible = true;
                lblTo.HeightRequest = 16;
                ddlTo.IsVisible = true;
                // This branch is the same as the ChucDaoCoQuanHCSN branch, except that ddlTo is 38
                // tall instead of 32.
                ddlTo.HeightRequest = 38;
                lblCoQuan.IsVisible = false;
                lblCoQuan.HeightRequest = 0;
                ddlVP.IsVisible = false;
                ddlVP.HeightRequest = 0;
                swBV.IsVisible = false;
                lblBenhVien.IsVisible = false;
                lblBenhVien.HeightRequest = 0;
                lblLinhVuc.IsVisible = false;
                lblLinhVuc.HeightRequest = 0;
                ddlLinhVuc.IsVisible = false;
                ddlLinhVuc.HeightRequest = 0;
            }
            else
            {
                lblTo.IsVisible = false;
                lblTo.HeightRequest = 0;
                ddlTo.IsVisible = false;
                ddlTo.HeightRequest = 0;
                lblCoQuan.IsVisible = false;
                lblCoQuan.HeightRequest = 0;
                ddlVP.IsVisible = false;
                ddlVP.HeightRequest = 0;
                swBV.IsVisible = false;
                lblBenhVien.IsVisible = false;
                lblBenhVien.HeightRequest = 0;
                lblLinhVuc.IsVisible = false;
                lblLinhVuc.HeightRequest = 0;
                ddlLinhVuc.IsVisible = false;
                ddlLinhVuc.HeightRequest = 0;
            }
        }

        #endregion
    }
}
