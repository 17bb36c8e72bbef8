/*
 * Code-behind for the dashboard page, a partial class completed by its compiled XAML, which
 * declares the named controls used here. The constructor builds the XAML tree and then selects a
 * card, and every time the page appears it reassigns the icon glyphs and calls LoadData.
 * LoadDataTemplate builds one dashboard row in code: a name column plus two count buttons whose
 * commands come from the list's own binding context. It reads styling through GetStaticResource,
 * which checks page resources before application resources.
 */
using JalleVia.Base;
using JalleVia.Controllers;
using JalleVia.Models.Local;
using JalleVia.Services.Extensions;
using JalleVia.Views.Profile;
using PanCardView.EventArgs;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalleVia.Views.Main
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class DashBoard : ContentPage
	{
		#region Contructor
		public DashBoard()
		{
			InitializeComponent();
			
			// This must follow InitializeComponent, because CardView exists only after the XAML
			// loads; the zero-based index 1 shows the second card first.
			CardView.SelectedIndex = 1;
		}

        protected override void OnAppearing()
        {

            base.OnAppearing();
            // OnAppearing runs on every return to the page, so glyphs and data are refreshed each
            // time, not only once.
            LoadIcons();
			LoadData();
        }

        #endregion

        #region Hàm load icons glyphs

        private void LoadIcons()
        {
            iconGlyphUser.Text = Base.FontHelper.MaterialFontHelper.Glyph_PersonIcons;
            iconGlyphUser.FontFamily = Base.FontHelper.MaterialFontHelper.Glyph_Font;

            // When the flag is true, only the Text changes and FontFamily keeps whatever the XAML
            // set, unlike every other icon here.
            if (IS_VISIBLE_PROTYPE_ESS)
            {
                iconGlyphHumanCapital.Text = Base.FontHelper.MaterialFontHelper.Glyph__ESSIcons;
            }
            else
            {
                iconGlyphHumanCapital.Text = Base.FontHelper.MaterialFontHelper.Glyph_HumanCapitalsIcons;
                iconGlyphHumanCapital.FontFamily = Base.FontHelper.MaterialFontHelper.Glyph_Font;
            }

            iconGlyphCRM.Text = Base.FontHelper.MaterialFontHelper.Glyph_CRMIcons;
            iconGlyphCRM.FontFamily = Base.FontHelper.MaterialFontHelper.Glyph_Font;

            iconGlyphProduction.Text = Base.FontHelper.MaterialFontHelper.Glyph_ProductionIcons;
            iconGlyphProduction.FontFamily = Base.FontHelper.MaterialFontHelper.Glyph_Font;

            iconGlyphDocument.Text = Base.FontHelper.MaterialFontHelper.Glyph___DocumentIcons;
            iconGlyphDocument.FontFamily = Base.FontHelper.MaterialFontHelper.Glyph_Font;

            iconGlyphNotify.Text = Base.FontHelper.MaterialFontHelper.Glyph_AlertMessageIcons;
            iconGlyphNotify.FontFamily = Base.FontHelper.MaterialFontHelper.Glyph_Font;

            iconGlyphRemind.Text = Base.FontHelper.MaterialFontHelper.Glyph_RemindMessageIcons;
            iconGlyphRemind.FontFamily = Base.FontHelper.MaterialFontHelper.Glyph_Font;

            iconGlyphConfirm.Text = Base.FontHelper.MaterialFontHelper.Glyph_ConfirmMessageIcons;
            iconGlyphConfirm.FontFamily = Base.FontHelper.MaterialFontHelper.Glyph_Font;


        }
        #endregion

        #region Load dữ liệu
        private void LoadData()
        {
        }

        #endregion

        #region Mẫu dòng danh sách dashboard

        private object LoadDataTemplate()
        {
            var grid = new Grid { RowSpacing = 0 };
            // Fixed widths of 30, 65 and 65 take 160 units, and the star column gets the rest; on
            // a 400-wide row that leaves 240, less any column spacing.
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(30) });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(65) });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(65) });

            // The text is a Material icon name, drawn through the font that the MaterialIcons
            // resource names.
            var arrowLabel = new Label
            {
                Text = "keyboard_arrow_right",
                VerticalOptions = LayoutOptions.Center,
                FontFamily = (string)GetStaticResource("MaterialIcons"),
                FontSize = 30,
                TextColor = Color.CadetBlue
            };
            // With no SetColumn call the label stays in column 0, the 30-wide arrow column.
            grid.Children.Add(arrowLabel);

            var nameLabel = new Label
            {
                VerticalOptions = LayoutOptions.Center,
                FontAttributes = FontAttributes.Bold
            };
            Grid.SetColumn(nameLabel, 1);
            nameLabel.SetBinding(Label.TextProperty, new Binding("FullName"));
            grid.Children.Add(nameLabel);

            var overdueButton = new Button
            {
                Padding = new Thickness(0),
                FontSize = (double)GetStaticResource("SizeTitle"),
                TextColor = (Color)GetStaticResource("ColorRed"),
                FontAttributes = FontAttributes.Bold,
                VerticalOptions = LayoutOptions.Center,
                BackgroundColor = Color.Transparent
            };
            Grid.SetColumn(overdueButton, 2);
            // Each row's BindingContext is its item, so the command is read from dashboardlst's
            // BindingContext instead; the "." binding on the next line passes the whole row item
            // as the parameter.
            overdueButton.SetBinding(Button.CommandProperty, new Binding("BindingContext.GoDsThongViPham_QH", source: dashboardlst));
            overdueButton.SetBinding(Button.CommandParameterProperty, new Binding("."));
            overdueButton.SetBinding(Button.TextProperty, new Binding("QuaHan"));
            grid.Children.Add(overdueButton);

            var remainingButton = new Button
            {
                TextColor = (Color)GetStaticResource("ColorBlue"),
                Padding = new Thickness(0),
                FontSize = (double)GetStaticResource("SizeTitle"),
                FontAttributes = FontAttributes.Bold,
                VerticalOptions = LayoutOptions.Center,
                BackgroundColor = Color.Transparent
            };
            // This mirrors the overdue button, but its command, blue colour, Conhan text and
            // column 3 differ.
            remainingButton.SetBinding(Button.CommandProperty, new Binding("BindingContext.GoDsThongViPham_CH", source: dashboardlst));
            remainingButton.SetBinding(Button.CommandParameterProperty, new Binding("."));
            Grid.SetColumn(remainingButton, 3);
            remainingButton.SetBinding(Button.TextProperty, new Binding("Conhan"));
            grid.Children.Add(remainingButton);

            return grid;
        }

        private object GetStaticResource(string key)
        {
            // Page-level resources override application ones; if neither holds the key, the
            // application dictionary's indexer throws instead of returning null.
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return value;
            return Application.Current.Resources[key];
        }

        #endregion

    }
}
