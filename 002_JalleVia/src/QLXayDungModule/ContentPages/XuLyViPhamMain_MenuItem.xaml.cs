/*
 * Defines a reusable view whose icon text, menu name, detail text, tap command and string tap
 * parameter are exposed as bindable properties, so a hosting page can set or bind them on each
 * instance. Each CLR property reads and writes only through GetValue and SetValue on its static
 * BindableProperty, so values set from code and values set by bindings share one store.
 */
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace QLXayDungModule.ContentPages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class XuLyViPhamMain_MenuItem : ContentView
    {
        /// <summary>
        /// These are registered with no default value and no change callbacks, so each property
        /// reads as null until a caller sets or binds it.
        /// </summary>
        public static readonly BindableProperty TextIconMaterialProperty = BindableProperty.Create("TextIconMaterial", typeof(string), typeof(XuLyViPhamMain_MenuItem));
        public static readonly BindableProperty TextNameMenuProperty = BindableProperty.Create("TextNameMenu", typeof(string), typeof(XuLyViPhamMain_MenuItem));
        public static readonly BindableProperty TextDetailProperty = BindableProperty.Create("TextDetail", typeof(string), typeof(XuLyViPhamMain_MenuItem));
        /// <summary>
        /// The command is typed ICommand while its parameter is a string; nothing in this class
        /// invokes the command or passes it the parameter.
        /// </summary>
        public static readonly BindableProperty TapMenuCommandProperty = BindableProperty.Create("TapMenuCommand", typeof(ICommand), typeof(XuLyViPhamMain_MenuItem));
        public static readonly BindableProperty TapMenuParameterProperty = BindableProperty.Create("TapMenuParameter", typeof(string), typeof(XuLyViPhamMain_MenuItem));
        public string TextIconMaterial
        {
            get { return (string)GetValue(TextIconMaterialProperty); }
            set { SetValue(TextIconMaterialProperty, value); }
        }
        public string TextNameMenu
        {
            get { return (string)GetValue(TextNameMenuProperty); }
            set { SetValue(TextNameMenuProperty, value); }
        }
        public string TextDetail
        {
            get { return (string)GetValue(TextDetailProperty); }
            set { SetValue(TextDetailProperty, value); }
        }
        public string TapMenuParameter
        {
            get { return (string)GetValue(TapMenuParameterProperty); }
            set { SetValue(TapMenuParameterProperty, value); }
        }

        public ICommand TapMenuCommand
        {
            get { return (ICommand)GetValue(TapMenuCommandProperty); }

            set { SetValue(TapMenuCommandProperty, value); }
        }

        public XuLyViPhamMain_MenuItem()
        {
            // Loads the XAML, which the XamlCompilation attribute has compiled ahead of time, and
            // builds this view's visual tree.
            InitializeComponent();
        }
    }
}
