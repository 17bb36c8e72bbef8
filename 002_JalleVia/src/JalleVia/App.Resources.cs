/*
 * Builds the app's shared resources in code: merged dictionaries first, then sizes, colors,
 * per-platform font names, styles and converters.
 */
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;
using NugetNavigation;
using JalleVia.Converters;
using JalleVia.Converters.VPTT;
using JalleVia.Styles;
using QLXayDungModule.Styles;
using Color = Xamarin.Forms.Color;
using Style = Xamarin.Forms.Style;

namespace JalleVia
{
    public partial class App : Application
    {
        /// <summary>
        /// Styles added without a key apply implicitly to every control of their type.
        /// </summary>
        private void InitializeComponent()
        {
            var resources = new ResourceDictionary();
            Resources = resources;

            resources.MergedDictionaries.Add(new JalleVia.Styles.Style());
            resources.MergedDictionaries.Add(new FontsResourceDictionary());
            resources.MergedDictionaries.Add(new ColorsResourceDictionary());
            resources.MergedDictionaries.Add(new ImagesResourceDictionary());
            resources.MergedDictionaries.Add(new ConvertersResourceDictionary());
            resources.MergedDictionaries.Add(new QLXayDungStyles());

            double sizeSmall = 10d;
            double sizeNormal = 16d;
            double sizeTitle = 20d;
            double sizeTitleDashboard = 20d;
            double inputHeight = 44d;
            resources.Add("SizeSmall", sizeSmall);
            resources.Add("SizeNormal", sizeNormal);
            resources.Add("SizeTitle", sizeTitle);
            resources.Add("SizeTitle_DB", sizeTitleDashboard);
            resources.Add("InputHeight", inputHeight);

            Color colorPrimary = Color.FromRgb(34, 76, 152);
            Color colorGrey = Color.FromRgb(114, 116, 114);
            Color borderBottom = Color.FromRgb(221, 221, 221);
            Color colorQuaternary = Color.FromRgb(85, 98, 182);
            resources.Add("Color_Bg_Chat", Color.FromRgb(234, 239, 251));
            resources.Add("ColorFrameRight_Chat", Color.FromRgb(220, 237, 248));
            resources.Add("ColorReply_Chat", Color.FromRgb(238, 239, 241));
            resources.Add("ColorPrimary", colorPrimary);
            resources.Add("ColorPrimaryHome", Color.FromRgb(41, 98, 255));
            resources.Add("ColorBlack", Color.FromRgb(0, 0, 0));
            resources.Add("ColorGreen", Color.FromRgb(5, 196, 107));
            resources.Add("ColorGrey", colorGrey);
            resources.Add("BackgroundGrayLight", Color.FromRgb(249, 249, 249));
            resources.Add("BackgroundDashboard", Color.FromRgb(229, 228, 226));
            resources.Add("ColorRed", Color.FromRgb(255, 0, 0));
            resources.Add("BorderBottom", borderBottom);
            resources.Add("ColorBlueDetail", Color.FromRgb(32, 178, 170));
            resources.Add("ColorQuaternary", colorQuaternary);
            resources.Add("ColorSecondary", Color.FromRgb(85, 98, 182));
            resources.Add("ColorTertiary", Color.FromRgb(211, 255, 93));

            var materialIcons = new OnPlatform<string> { Android = "MaterialIcons.ttf#MaterialIcons", iOS = "Material Icons" };
            resources.Add("MaterialIcons", (string)materialIcons);
            var themify = new OnPlatform<string> { Android = "themify.ttf#Themify", iOS = "Themify" };
            resources.Add("Themify", (string)themify);
            var ionIcons = new OnPlatform<string> { Android = "ionicons.ttf#IonIcons", iOS = "IonIcons" };
            resources.Add("IonIcons", (string)ionIcons);
            var boldFont = new OnPlatform<string> { Android = "Quicksand-Bold.ttf#Quicksand", iOS = "Quicksand" };
            resources.Add("BoldFont", (string)boldFont);
            var normalFont = new OnPlatform<string> { Android = "Quicksand-Medium.ttf#Quicksand Medium", iOS = "Quicksand Medium" };
            resources.Add("NormalFont", (string)normalFont);

            var labelDefault = new Style(typeof(Label));
            labelDefault.Setters.Add(new Setter { Property = Label.FontSizeProperty, Value = sizeNormal });
            labelDefault.Setters.Add(new Setter { Property = Label.TextColorProperty, Value = Color.FromRgb(0, 0, 0) });
            labelDefault.Setters.Add(new Setter { Property = Label.FontFamilyProperty, Value = (string)normalFont });
            resources.Add(labelDefault);

            var labelXemThem = new Style(typeof(Label));
            labelXemThem.Setters.Add(new Setter { Property = View.VerticalOptionsProperty, Value = LayoutOptions.Center });
            labelXemThem.Setters.Add(new Setter { Property = View.HorizontalOptionsProperty, Value = LayoutOptions.CenterAndExpand });
            labelXemThem.Setters.Add(new Setter { Property = Label.HorizontalTextAlignmentProperty, Value = TextAlignment.Center });
            labelXemThem.Setters.Add(new Setter { Property = Label.TextColorProperty, Value = Color.White });
            labelXemThem.Setters.Add(new Setter { Property = View.MarginProperty, Value = new Thickness(0d, 5d) });
            resources.Add("LabelXemThem", labelXemThem);

            var frameXemThem = new Style(typeof(Frame));
            frameXemThem.Setters.Add(new Setter { Property = Layout.PaddingProperty, Value = new Thickness(10d, 0d) });
            frameXemThem.Setters.Add(new Setter { Property = View.MarginProperty, Value = new Thickness(0d, -5d, 0d, 0d) });
            frameXemThem.Setters.Add(new Setter { Property = VisualElement.BackgroundColorProperty, Value = Color.FromHex("#48dbfb") });
            frameXemThem.Setters.Add(new Setter { Property = Frame.HasShadowProperty, Value = false });
            frameXemThem.Setters.Add(new Setter { Property = Frame.CornerRadiusProperty, Value = 0f });
            frameXemThem.Setters.Add(new Setter { Property = View.HorizontalOptionsProperty, Value = LayoutOptions.CenterAndExpand });
            resources.Add("FrameXemThem", frameXemThem);

            var spanDefault = new Style(typeof(Span));
            spanDefault.Setters.Add(new Setter { Property = Span.FontSizeProperty, Value = sizeNormal });
            spanDefault.Setters.Add(new Setter { Property = Span.FontFamilyProperty, Value = (string)normalFont });
            resources.Add(spanDefault);

            var entryDefault = new Style(typeof(Entry));
            entryDefault.Setters.Add(new Setter { Property = Entry.FontSizeProperty, Value = sizeNormal });
            entryDefault.Setters.Add(new Setter { Property = VisualElement.HeightRequestProperty, Value = inputHeight });
            entryDefault.Setters.Add(new Setter { Property = Entry.FontFamilyProperty, Value = (string)normalFont });
            resources.Add(entryDefault);

            var editorDefault = new Style(typeof(Editor));
            editorDefault.Setters.Add(new Setter { Property = Editor.FontSizeProperty, Value = sizeNormal });
            editorDefault.Setters.Add(new Setter { Property = Editor.FontFamilyProperty, Value = (string)normalFont });
            resources.Add(editorDefault);

            var pickerDefault = new Style(typeof(Picker));
            pickerDefault.Setters.Add(new Setter { Property = Picker.FontSizeProperty, Value = sizeNormal });
            pickerDefault.Setters.Add(new Setter { Property = VisualElement.HeightRequestProperty, Value = inputHeight });
            pickerDefault.Setters.Add(new Setter { Property = Picker.FontFamilyProperty, Value = (string)normalFont });
            resources.Add(pickerDefault);

            var timePickerDefault = new Style(typeof(TimePicker));
            timePickerDefault.Setters.Add(new Setter { Property = TimePicker.FontSizeProperty, Value = sizeNormal });
            timePickerDefault.Setters.Add(new Setter { Property = VisualElement.HeightRequestProperty, Value = inputHeight });
            timePickerDefault.Setters.Add(new Setter { Property = TimePicker.FontFamilyProperty, Value = (string)normalFont });
            resources.Add(timePickerDefault);

            var buttonDefault = new Style(typeof(Button));
            buttonDefault.Setters.Add(new Setter { Property = Button.FontSizeProperty, Value = sizeNormal });
            buttonDefault.Setters.Add(new Setter { Property = Button.FontFamilyProperty, Value = (string)normalFont });
            resources.Add(buttonDefault);

            var labelTitle = new Style(typeof(Label));
            labelTitle.Setters.Add(new Setter { Property = Label.FontSizeProperty, Value = 24d });
            labelTitle.Setters.Add(new Setter { Property = Label.TextColorProperty, Value = Color.White });
            labelTitle.Setters.Add(new Setter { Property = Label.FontAttributesProperty, Value = FontAttributes.Bold });
            resources.Add("LabelTitle", labelTitle);

            var labelNormal = new Style(typeof(Label));
            labelNormal.Setters.Add(new Setter { Property = Label.FontSizeProperty, Value = sizeNormal });
            labelNormal.Setters.Add(new Setter { Property = Label.TextColorProperty, Value = Color.FromRgb(0, 0, 0) });
            resources.Add("LabelNormal", labelNormal);

            var labelBold = new Style(typeof(Label)) { BasedOn = labelNormal };
            labelBold.Setters.Add(new Setter { Property = Label.FontFamilyProperty, Value = (string)boldFont });
            resources.Add("LabelBold", labelBold);

            var spanNormal = new Style(typeof(Span));
            spanNormal.Setters.Add(new Setter { Property = Span.FontSizeProperty, Value = sizeNormal });
            spanNormal.Setters.Add(new Setter { Property = Span.TextColorProperty, Value = new DynamicResource("ColorBlack") });
            spanNormal.Setters.Add(new Setter { Property = Span.FontFamilyProperty, Value = (string)normalFont });
            resources.Add("SpanNormal", spanNormal);

            var spanBold = new Style(typeof(Span)) { BasedOn = spanNormal };
            spanBold.Setters.Add(new Setter { Property = Span.FontFamilyProperty, Value = (string)boldFont });
            resources.Add("SpanBold", spanBold);

            var titlePrimary = new Style(typeof(Label));
            titlePrimary.Setters.Add(new Setter { Property = Label.FontSizeProperty, Value = sizeTitle });
            titlePrimary.Setters.Add(new Setter { Property = Label.TextColorProperty, Value = colorPrimary });
            titlePrimary.Setters.Add(new Setter { Property = Label.FontAttributesProperty, Value = FontAttributes.Bold });
            resources.Add("TitlePrimary", titlePrimary);

            var gridVptt = new Style(typeof(Grid));
            gridVptt.Setters.Add(new Setter { Property = View.MarginProperty, Value = new Thickness(5d, 0d) });
            gridVptt.Setters.Add(new Setter { Property = Grid.RowSpacingProperty, Value = 0d });
            resources.Add("GridVPTT", gridVptt);

            var borderLine = new Style(typeof(BoxView));
            borderLine.Setters.Add(new Setter { Property = VisualElement.HeightRequestProperty, Value = 0.5 });
            borderLine.Setters.Add(new Setter { Property = View.HorizontalOptionsProperty, Value = LayoutOptions.FillAndExpand });
            borderLine.Setters.Add(new Setter { Property = VisualElement.BackgroundColorProperty, Value = borderBottom });
            resources.Add("BorderLine", borderLine);

            var vpttIcon = new Style(typeof(Label));
            vpttIcon.Setters.Add(new Setter { Property = Label.FontSizeProperty, Value = 30d });
            vpttIcon.Setters.Add(new Setter { Property = Label.FontFamilyProperty, Value = (string)materialIcons });
            vpttIcon.Setters.Add(new Setter { Property = Label.TextColorProperty, Value = colorGrey });
            vpttIcon.Setters.Add(new Setter { Property = Label.VerticalTextAlignmentProperty, Value = TextAlignment.Center });
            vpttIcon.Setters.Add(new Setter { Property = View.MarginProperty, Value = new Thickness(5d, 0d, 0d, 0d) });
            resources.Add("VPTT_Icon", vpttIcon);

            var iosHasShadow = new OnPlatform<bool> { Android = true, iOS = false };
            resources.Add("iOS_HasShadow", iosHasShadow);

            var frameTransparentWhite = new Style(typeof(Frame));
            frameTransparentWhite.Setters.Add(new Setter { Property = Frame.HasShadowProperty, Value = (bool)iosHasShadow });
            frameTransparentWhite.Setters.Add(new Setter { Property = Frame.CornerRadiusProperty, Value = 5f });
            frameTransparentWhite.Setters.Add(new Setter { Property = View.MarginProperty, Value = new Thickness(10d, 10d, 10d, 0d) });
            resources.Add("FrameTransparentWhite", frameTransparentWhite);

            var boxStyle = new Style(typeof(Frame));
            boxStyle.Setters.Add(new Setter { Property = VisualElement.BackgroundColorProperty, Value = Color.White });
            boxStyle.Setters.Add(new Setter { Property = Frame.BorderColorProperty, Value = borderBottom });
            boxStyle.Setters.Add(new Setter { Property = View.MarginProperty, Value = new Thickness(0d, 8d) });
            boxStyle.Setters.Add(new Setter { Property = Frame.HasShadowProperty, Value = false });
            boxStyle.Setters.Add(new Setter { Property = Layout.PaddingProperty, Value = new Thickness(0d) });
            boxStyle.Setters.Add(new Setter { Property = Frame.CornerRadiusProperty, Value = 0f });
            resources.Add("BoxStyle", boxStyle);

            var navigationPageDefault = new Style(typeof(CustomNavigationPage));
            navigationPageDefault.Setters.Add(new Setter { Property = NavigationPage.BarBackgroundColorProperty, Value = colorQuaternary });
            navigationPageDefault.Setters.Add(new Setter { Property = NavigationPage.BarTextColorProperty, Value = Color.White });
            resources.Add(navigationPageDefault);

            var daoNguocBool = new DaoNguocBoolConverter();
            resources.Add("daonguocbool", ((IMarkupExtension)daoNguocBool).ProvideValue(null));
            resources.Add("checkCount", new CheckCountConverter());
            var tinhTrangColor = new TinhTrangColorConverter();
            resources.Add("tinhtrangcolor", ((IMarkupExtension)tinhTrangColor).ProvideValue(null));
        }
    }
}
