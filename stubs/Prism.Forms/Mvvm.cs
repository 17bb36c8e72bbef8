// Stands in for Prism.Forms (not served here): the attached property a page sets in XAML to ask for
// its view model; nothing reads it here.
using Xamarin.Forms;

namespace Prism.Mvvm
{
    public static class ViewModelLocator
    {
        public static readonly BindableProperty AutowireViewModelProperty =
            BindableProperty.CreateAttached("AutowireViewModel", typeof(bool), typeof(ViewModelLocator), false);

        public static bool GetAutowireViewModel(BindableObject bindable) => (bool)bindable.GetValue(AutowireViewModelProperty);

        public static void SetAutowireViewModel(BindableObject bindable, bool value) => bindable.SetValue(AutowireViewModelProperty, value);
    }
}
