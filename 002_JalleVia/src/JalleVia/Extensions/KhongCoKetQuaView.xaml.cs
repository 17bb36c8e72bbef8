using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalleVia.Extensions
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class KhongCoKetQuaView : ContentView
	{
		public KhongCoKetQuaView ()
		{
			// Builds the label; throws unless ColorGrey is an application resource.
			InitializeComponent ();
		}

        /// <summary>
        /// The message shown, in place of the default "Không tìm thấy kết quả!".
        /// </summary>
        public static readonly BindableProperty TextProperty = BindableProperty.Create(nameof(Text), typeof(string), typeof(KhongCoKetQuaView), null,
            propertyChanged: (bindable, oldValue, newValue) => ((KhongCoKetQuaView)bindable).lblText.Text = (string)newValue);

        public string Text
        {
            get => (string)GetValue(TextProperty);
            set => SetValue(TextProperty, value);
        }
	}
}
