/*
 * Code-behind for a Xamarin.Forms page whose constructor only builds the layout declared in its
 * XAML, which the attribute compiles ahead of time.
 */
using System.Reactive;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Runtime.CompilerServices;
using JalleVia.Extensions;
using JalleVia.InfiniteScrolling;
using Newtonsoft.Json;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalleVia.Views.Dashboard.NhiemVu
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NhiemVuListView : ContentPage
    {
        public NhiemVuListView()
        {
            // Controls named in the XAML stay null until this generated call runs, so any later
            // constructor code must come after it.
            InitializeComponent();
        }
    }
}
