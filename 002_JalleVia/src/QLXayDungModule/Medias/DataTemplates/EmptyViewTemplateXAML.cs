using Xamarin.Forms;

namespace QLXayDungModule.Medias.DataTemplates
{
    /// <summary>
    /// Slide shown for an entry of the viewer's list that holds no file.
    /// </summary>
    public class EmptyViewTemplateXAML : StackLayout
    {
        public EmptyViewTemplateXAML()
        {
            VerticalOptions = LayoutOptions.Center;
            Children.Add(new Label { Text = "Không có tệp", HorizontalTextAlignment = TextAlignment.Center });
        }
    }
}
