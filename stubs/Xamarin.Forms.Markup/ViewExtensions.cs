// Stand-in for Xamarin.Forms.Markup (gone from Xamarin.Forms 5): the fluent calls a row-template
// builder makes. Each sets the binding or the grid place it names and hands the object back.
namespace Xamarin.Forms.Markup
{
    public static class ViewExtensions
    {
        public static TBindable Bind<TBindable>(this TBindable bindable, BindableProperty targetProperty, string path, object source = null) where TBindable : BindableObject
        {
            bindable.SetBinding(targetProperty, new Binding(path, source: source));
            return bindable;
        }

        public static TView Row<TView>(this TView view, int row) where TView : View
        {
            Grid.SetRow(view, row);
            return view;
        }

        public static TView Column<TView>(this TView view, int column) where TView : View
        {
            Grid.SetColumn(view, column);
            return view;
        }

        public static TView ColumnSpan<TView>(this TView view, int span) where TView : View
        {
            Grid.SetColumnSpan(view, span);
            return view;
        }
    }
}
