using System;
using System.Windows.Input;
using Xamarin.Forms;

namespace QLXayDungModule.CommonsView
{
    /// <summary>
    /// The bar under a card: two texts (e.g. the issuing unit and the ward) and the actions the
    /// page binds: chat (TappedChat), detail (TappedChiTiet) and handle (XuLyCommand, and the
    /// TappedXuLyEventHandler event; shown while IsXuLy), each given TappedCommandParam. An action
    /// with no command shows no button. BackgroundColorFrame colours the bar.
    /// </summary>
    public class CustomBarChucNang : ContentView
    {
        public static readonly BindableProperty Text_1Property =
            BindableProperty.Create(nameof(Text_1), typeof(string), typeof(CustomBarChucNang), null,
                propertyChanged: (bindable, oldValue, newValue) => ((CustomBarChucNang)bindable).text1.Text = (string)newValue);

        public static readonly BindableProperty Text_2Property =
            BindableProperty.Create(nameof(Text_2), typeof(string), typeof(CustomBarChucNang), null,
                propertyChanged: (bindable, oldValue, newValue) => ((CustomBarChucNang)bindable).text2.Text = (string)newValue);

        public static readonly BindableProperty TappedChatProperty =
            BindableProperty.Create(nameof(TappedChat), typeof(ICommand), typeof(CustomBarChucNang), null,
                propertyChanged: (bindable, oldValue, newValue) => ((CustomBarChucNang)bindable).ShowButtons());

        public static readonly BindableProperty TappedChiTietProperty =
            BindableProperty.Create(nameof(TappedChiTiet), typeof(ICommand), typeof(CustomBarChucNang), null,
                propertyChanged: (bindable, oldValue, newValue) => ((CustomBarChucNang)bindable).ShowButtons());

        public static readonly BindableProperty XuLyCommandProperty =
            BindableProperty.Create(nameof(XuLyCommand), typeof(ICommand), typeof(CustomBarChucNang), null,
                propertyChanged: (bindable, oldValue, newValue) => ((CustomBarChucNang)bindable).ShowButtons());

        public static readonly BindableProperty IsXuLyProperty =
            BindableProperty.Create(nameof(IsXuLy), typeof(bool), typeof(CustomBarChucNang), false,
                propertyChanged: (bindable, oldValue, newValue) => ((CustomBarChucNang)bindable).ShowButtons());

        public static readonly BindableProperty TappedCommandParamProperty =
            BindableProperty.Create(nameof(TappedCommandParam), typeof(object), typeof(CustomBarChucNang), null);

        public static readonly BindableProperty BackgroundColorFrameProperty =
            BindableProperty.Create(nameof(BackgroundColorFrame), typeof(Color), typeof(CustomBarChucNang), Color.FromHex("#F5F5F5"),
                propertyChanged: (bindable, oldValue, newValue) => ((CustomBarChucNang)bindable).frame.BackgroundColor = (Color)newValue);

        public event EventHandler TappedXuLyEventHandler;

        private readonly Frame frame;
        private readonly Label text1;
        private readonly Label text2;
        private readonly Button btnChat;
        private readonly Button btnChiTiet;
        private readonly Button btnXuLy;

        public CustomBarChucNang()
        {
            text1 = new Label { FontAttributes = FontAttributes.Bold, VerticalOptions = LayoutOptions.Center };
            text2 = new Label { VerticalOptions = LayoutOptions.Center, HorizontalOptions = LayoutOptions.StartAndExpand };
            btnXuLy = new Button { Text = "Xử lý", IsVisible = false };
            btnXuLy.Clicked += (sender, e) =>
            {
                TappedXuLyEventHandler?.Invoke(this, e);
                XuLyCommand?.Execute(TappedCommandParam);
            };
            btnChat = new Button { Text = "Trao đổi", IsVisible = false };
            btnChat.Clicked += (sender, e) => TappedChat?.Execute(TappedCommandParam);
            btnChiTiet = new Button { Text = "Chi tiết", IsVisible = false };
            btnChiTiet.Clicked += (sender, e) => TappedChiTiet?.Execute(TappedCommandParam);
            frame = new Frame
            {
                HasShadow = false,
                Padding = new Thickness(10, 0),
                BackgroundColor = BackgroundColorFrame,
                Content = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    Children = { text1, text2, btnXuLy, btnChat, btnChiTiet }
                }
            };
            Content = frame;
        }

        public string Text_1
        {
            get => (string)GetValue(Text_1Property);
            set => SetValue(Text_1Property, value);
        }

        public string Text_2
        {
            get => (string)GetValue(Text_2Property);
            set => SetValue(Text_2Property, value);
        }

        public ICommand TappedChat
        {
            get => (ICommand)GetValue(TappedChatProperty);
            set => SetValue(TappedChatProperty, value);
        }

        public ICommand TappedChiTiet
        {
            get => (ICommand)GetValue(TappedChiTietProperty);
            set => SetValue(TappedChiTietProperty, value);
        }

        public ICommand XuLyCommand
        {
            get => (ICommand)GetValue(XuLyCommandProperty);
            set => SetValue(XuLyCommandProperty, value);
        }

        public bool IsXuLy
        {
            get => (bool)GetValue(IsXuLyProperty);
            set => SetValue(IsXuLyProperty, value);
        }

        public object TappedCommandParam
        {
            get => GetValue(TappedCommandParamProperty);
            set => SetValue(TappedCommandParamProperty, value);
        }

        public Color BackgroundColorFrame
        {
            get => (Color)GetValue(BackgroundColorFrameProperty);
            set => SetValue(BackgroundColorFrameProperty, value);
        }

        private void ShowButtons()
        {
            btnChat.IsVisible = TappedChat != null;
            btnChiTiet.IsVisible = TappedChiTiet != null;
            btnXuLy.IsVisible = XuLyCommand != null || IsXuLy;
        }
    }
}
