/*
 * Turns taps on a record's action buttons into calls that all carry the same TappedCommandParam
 * value, so one bar can serve whatever record it is bound to. Each click handler invokes its
 * command only when one is set. The handle action also raises an event whose sender is that
 * parameter. The chat and detail buttons follow their commands: assigning a command shows the
 * button, and clearing it hides it. The two flags and the frame colour are only stored for the
 * layout and are never read by the click handlers.
 */
using System;
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace QLXayDungModule.CommonsView
{
    /// <summary>
    /// The bar under a record in the module's lists: two lines of text (Text_1, Text_2) and the
    /// record's actions, each given TappedCommandParam: handle (XuLyCommand and the
    /// TappedXuLyEventHandler event, while IsXuLy), map (GoMapCommand, while IsMap), chat
    /// (TappedChat) and detail (TappedChiTiet), the last two shown when they are set.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CustomBarChucNang : ContentView
    {
        public static readonly BindableProperty Text_1Property = BindableProperty.Create(nameof(Text_1), typeof(string), typeof(CustomBarChucNang));
        public static readonly BindableProperty Text_2Property = BindableProperty.Create(nameof(Text_2), typeof(string), typeof(CustomBarChucNang));
        /// <summary>
        /// IsXuLy starts true and IsMap starts false, but XuLy_Clicked and Map_Clicked do not check
        /// these flags, so a command that is set still runs on any click that reaches them.
        /// </summary>
        public static readonly BindableProperty IsXuLyProperty = BindableProperty.Create(nameof(IsXuLy), typeof(bool), typeof(CustomBarChucNang), true);
        public static readonly BindableProperty IsMapProperty = BindableProperty.Create(nameof(IsMap), typeof(bool), typeof(CustomBarChucNang), false);
        public static readonly BindableProperty XuLyCommandProperty = BindableProperty.Create(nameof(XuLyCommand), typeof(ICommand), typeof(CustomBarChucNang));
        public static readonly BindableProperty GoMapCommandProperty = BindableProperty.Create(nameof(GoMapCommand), typeof(ICommand), typeof(CustomBarChucNang));
        /// <summary>
        /// The callback runs only when the value changes, and the default is null, so btnChat keeps
        /// the layout's own visibility until a command is first assigned; setting null afterwards
        /// hides it again.
        /// </summary>
        public static readonly BindableProperty TappedChatProperty = BindableProperty.Create(nameof(TappedChat), typeof(ICommand), typeof(CustomBarChucNang),
            propertyChanged: (bindable, oldValue, newValue) => ((CustomBarChucNang)bindable).btnChat.IsVisible = newValue != null);
        /// <summary>
        /// btnChiTiet follows TappedChiTiet by the same rule as btnChat.
        /// </summary>
        public static readonly BindableProperty TappedChiTietProperty = BindableProperty.Create(nameof(TappedChiTiet), typeof(ICommand), typeof(CustomBarChucNang),
            propertyChanged: (bindable, oldValue, newValue) => ((CustomBarChucNang)bindable).btnChiTiet.IsVisible = newValue != null);
        /// <summary>
        /// The default is null; every click handler passes this value as the command parameter,
        /// whatever type it has.
        /// </summary>
        public static readonly BindableProperty TappedCommandParamProperty = BindableProperty.Create(nameof(TappedCommandParam), typeof(object), typeof(CustomBarChucNang));
        public static readonly BindableProperty BackgroundColorFrameProperty = BindableProperty.Create(nameof(BackgroundColorFrame), typeof(Color), typeof(CustomBarChucNang), Color.Transparent);

        public string Text_1 { get => (string)GetValue(Text_1Property); set => SetValue(Text_1Property, value); }
        public string Text_2 { get => (string)GetValue(Text_2Property); set => SetValue(Text_2Property, value); }
        public bool IsXuLy { get => (bool)GetValue(IsXuLyProperty); set => SetValue(IsXuLyProperty, value); }
        public bool IsMap { get => (bool)GetValue(IsMapProperty); set => SetValue(IsMapProperty, value); }
        public ICommand XuLyCommand { get => (ICommand)GetValue(XuLyCommandProperty); set => SetValue(XuLyCommandProperty, value); }
        public ICommand GoMapCommand { get => (ICommand)GetValue(GoMapCommandProperty); set => SetValue(GoMapCommandProperty, value); }
        public ICommand TappedChat { get => (ICommand)GetValue(TappedChatProperty); set => SetValue(TappedChatProperty, value); }
        public ICommand TappedChiTiet { get => (ICommand)GetValue(TappedChiTietProperty); set => SetValue(TappedChiTietProperty, value); }
        public object TappedCommandParam { get => GetValue(TappedCommandParamProperty); set => SetValue(TappedCommandParamProperty, value); }
        public Color BackgroundColorFrame { get => (Color)GetValue(BackgroundColorFrameProperty); set => SetValue(BackgroundColorFrameProperty, value); }

        /// <summary>Raised by the handle action, with TappedCommandParam as the sender.</summary>
        public event EventHandler TappedXuLyEventHandler;

        public CustomBarChucNang()
        {
            InitializeComponent();
        }

        void XuLy_Clicked(object sender, EventArgs e)
        {
            // The command runs before the event, so handlers of TappedXuLyEventHandler see
            // whatever state the command left; each call is skipped when it is unset.
            XuLyCommand?.Execute(TappedCommandParam);
            TappedXuLyEventHandler?.Invoke(TappedCommandParam, EventArgs.Empty);
        }

        /// <summary>
        /// Execute is called directly and CanExecute is not consulted, so a command reporting it
        /// cannot run still runs when this button is clicked.
        /// </summary>
        void Map_Clicked(object sender, EventArgs e) => GoMapCommand?.Execute(TappedCommandParam);

        void Chat_Clicked(object sender, EventArgs e) => TappedChat?.Execute(TappedCommandParam);

        void ChiTiet_Clicked(object sender, EventArgs e) => TappedChiTiet?.Execute(TappedCommandParam);
    }
}
