/*
 * Declares a compiled-XAML page that holds a settable DM_TACVU list and binds to a
 * GiaoViecViewModel built from its title.
 */
using JalleVia.Models.DashBoard;
using JalleVia.Services.ModelServices.GiaoViec;
using JalleVia.Services.ModelServices.MainNghiepVu;
using JalleVia.Services.SignalRService;
using System.Collections.Generic;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalleVia.Views.Dashboard.GiaoViec
{
  [XamlCompilation(XamlCompilationOptions.Compile)]
  public partial class GiaoViec_TT_ListView : ContentPage
  {
    public List<DM_TACVU> takeModels { get; set; }

    public GiaoViec_TT_ListView()
    {
      InitializeComponent();
      // Runs after InitializeComponent, so the view model receives whatever Title the XAML set.
      BindingContext = new GiaoViecViewModel(this.Title);
    }
  }
}
