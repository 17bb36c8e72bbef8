/*
 * Shows building-permit and drawing files as tappable rows and sends a tapped file to one of two
 * bindable commands. TaoItemFile builds each row: a tap gesture whose parameter is the row's own
 * binding context, a green icon and the file name. Each tap handler takes the tapped ItemFile, or
 * falls back to a bound item when the tap carries none. A CommandNavigationView command opens the
 * file through ViewItems; any other CustomCommand gets the item through Action.
 */
using QLXayDungModule.Models;
using QLXayDungModule.MVVM;
using QLXayDungModule.MVVM.Commands;
using QLXayDungModule.Services;
using QLXayDungModule.Utils;
using QLXayDungModule.Views;
using System;
using System.Windows.Input;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace QLXayDungModule.CommonsView
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ItemGiayPhepXD : ContentView
    {
        /// <summary>
        /// The default CustomCommand is created once, when the property is registered, so every
        /// control that never sets this command shares that one instance.
        /// </summary>
        public static readonly BindableProperty BindableCommand =
       BindableProperty.Create(propertyName: nameof(CommandXemGiayPhep),
           returnType: typeof(CustomCommand),
           declaringType: typeof(ItemGiayPhepXD),
           defaultValue: new CustomCommand("nguoidung"));

        public ICommand CommandXemGiayPhep
        {
            get => (ICommand)GetValue(BindableCommand);
            set => SetValue(BindableCommand, value);
        }

        public static readonly BindableProperty BindableCommandBanVe =
      BindableProperty.Create(propertyName: nameof(CommandXemBanVe),
          returnType: typeof(CustomCommand),
          declaringType: typeof(ItemGiayPhepXD),
          defaultValue: new CustomCommand("nguoidung"));

        public ICommand CommandXemBanVe
        {
            get => (ICommand)GetValue(BindableCommandBanVe);
            set => SetValue(BindableCommandBanVe, value);
        }

        public static readonly BindableProperty ItemRecievedProperty
                        = BindableProperty.Create(propertyName: nameof(ItemRecieved),
                                    returnType: typeof(ItemFile),
                                    declaringType: typeof(GiayPhepXaydungKhoiCongModel),
                                    defaultBindingMode: BindingMode.TwoWay,
                                    propertyChanged: PropertyChangedForPDF);

        private static void PropertyChangedForPDF(BindableObject bindable, object oldValue, object newValue)
        {
        }
        public ItemFile ItemRecieved
        {
            get { return (ItemFile)GetValue(ItemRecievedProperty); }
            set { SetValue(ItemRecievedProperty, value); }
        }

        public static readonly BindableProperty ItemRecievedBanVeProperty
                        = BindableProperty.Create(propertyName: nameof(ItemRecievedBanVe),
                                    returnType: typeof(ItemFile),
                                    declaringType: typeof(BanVeModel),
                                    defaultBindingMode: BindingMode.TwoWay,
                                    propertyChanged: PropertyChangedForPDF);

        public ItemFile ItemRecievedBanVe
        {
            get { return (ItemFile)GetValue(ItemRecievedBanVeProperty); }
            set { SetValue(ItemRecievedBanVeProperty, value); }
        }

        public ItemGiayPhepXD()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Each read builds a fresh DataTemplate; every row it creates gets its own gesture
        /// recognizer wired to the permit handler.
        /// </summary>
        private DataTemplate TemplateFileGiayPhep => new DataTemplate(() => TaoItemFile(XemFileGiayPhep_Tapped));

        private DataTemplate TemplateFileBanVe => new DataTemplate(() => TaoItemFile(XemFileBanVe_Tapped));

        /// <summary>
        /// Left column is a fixed 20 units for the icon, and the name takes the remaining width,
        /// all indented 40 units from the left.
        /// </summary>
        private Grid TaoItemFile(EventHandler tapped)
        {
            var tap = new TapGestureRecognizer();
            tap.Tapped += tapped;
            // Binding to "." makes the tap parameter the row's whole binding context, which the
            // handlers expect to be an ItemFile.
            tap.SetBinding(TapGestureRecognizer.CommandParameterProperty, ".");

            var grid = new Grid { Margin = new Thickness(40, 0, 0, 0) };
            grid.GestureRecognizers.Add(tap);
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = 20 });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

            var icon = new Label
            {
                Text = "cloud_download",
                TextColor = Color.Green,
                VerticalOptions = LayoutOptions.Center
            };
            // The label text only shows as an icon if the MaterialIcons font resource resolves; as
            // a dynamic resource, it follows later changes to that resource.
            icon.SetDynamicResource(Label.FontFamilyProperty, "MaterialIcons");
            grid.Children.Add(icon);

            var tenFile = new Label
            {
                TextColor = Color.Green,
                FontAttributes = FontAttributes.Italic
            };
            Grid.SetColumn(tenFile, 1);
            // The converter turns the bound item into the displayed file name.
            tenFile.SetBinding(Label.TextProperty, ".", converter: new GetFileNameConverter());
            grid.Children.Add(tenFile);

            return grid;
        }

        private void XemFileGiayPhep_Tapped(object sender, EventArgs e)
        {
            // A tap without an ItemFile parameter falls back to etemp, which picks the permit or
            // drawing item from the parent's context.
            var item = (e as TappedEventArgs)?.Parameter as ItemFile ?? etemp(this);
            if (CommandXemGiayPhep is CommandNavigationView)
            {
                // With no item found, nothing opens, and the return still keeps the CustomCommand
                // path from running.
                if (item != null)
                    (this.CommandXemGiayPhep as CommandNavigationView).ViewItems(item, ContainerType.Normal, attachmenType: TypeAttachContract.Foder);
                return;
            }
            (CommandXemGiayPhep as CustomCommand)?.Action(item);
        }
        private void XemFileBanVe_Tapped(object sender, EventArgs e)
        {
            // Unlike the permit handler, this fallback ignores the parent's context type and only
            // needs a parent to exist.
            var item = (e as TappedEventArgs)?.Parameter as ItemFile ?? (Parent is null ? null : ItemRecievedBanVe);
            if (CommandXemBanVe is CommandNavigationView)
            {
                if (item != null)
                    (this.CommandXemBanVe as CommandNavigationView).ViewItems(item, ContainerType.Normal, attachmenType: TypeAttachContract.Foder);
                return;
            }
            (CommandXemBanVe as CustomCommand)?.Action(item);

        }
        /// <summary>
        /// Returns null when the view has no parent; otherwise a GiayPhepXaydungKhoiCongModel
        /// context selects ItemRecieved, and any other context selects ItemRecievedBanVe.
        /// </summary>
        public ItemFile etemp(ItemGiayPhepXD sender)
        {

            if (Parent is null) return null;
            var temp = Parent.BindingContext;
            if (temp is GiayPhepXaydungKhoiCongModel)
                return this.ItemRecieved;
            else
                return this.ItemRecievedBanVe;
        }
    }

}
