using System.Windows.Input;
using Xamarin.Forms;

namespace QLXayDungModule.Medias.DataTemplates
{
    /// <summary>
    /// Slide for a file that is neither image nor video: its name (the end of UrlFile) and an
    /// "open" button that runs XemTapTinTapped with the file's address (or, with no address, the
    /// slide's item), or with no command opens the address in the phone's viewer.
    /// </summary>
    public class FileViewTemplateXAML : StackLayout
    {
        public static readonly BindableProperty UrlFileProperty =
            BindableProperty.Create(nameof(UrlFile), typeof(string), typeof(FileViewTemplateXAML), null,
                propertyChanged: (bindable, oldValue, newValue) => ((FileViewTemplateXAML)bindable).name.Text = ((string)newValue)?.Substring(((string)newValue).LastIndexOf('/') + 1));

        public static readonly BindableProperty XemTapTinTappedProperty =
            BindableProperty.Create(nameof(XemTapTinTapped), typeof(ICommand), typeof(FileViewTemplateXAML), null);

        private readonly Label name;
        private readonly Button open;

        public FileViewTemplateXAML()
        {
            VerticalOptions = LayoutOptions.Center;
            name = new Label { HorizontalTextAlignment = TextAlignment.Center };
            open = new Button { Text = "Mở tệp", HorizontalOptions = LayoutOptions.Center };
            open.Clicked += OpenClicked;
            Children.Add(name);
            Children.Add(open);
        }

        public string UrlFile
        {
            get => (string)GetValue(UrlFileProperty);
            set => SetValue(UrlFileProperty, value);
        }

        public ICommand XemTapTinTapped
        {
            get => (ICommand)GetValue(XemTapTinTappedProperty);
            set => SetValue(XemTapTinTappedProperty, value);
        }

        private async void OpenClicked(object sender, System.EventArgs e)
        {
            if (XemTapTinTapped != null)
            {
                XemTapTinTapped.Execute(UrlFile ?? BindingContext);
            }
            else if (!string.IsNullOrEmpty(UrlFile))
            {
                await Xamarin.Essentials.Launcher.OpenAsync(UrlFile);
            }
        }
    }
}
