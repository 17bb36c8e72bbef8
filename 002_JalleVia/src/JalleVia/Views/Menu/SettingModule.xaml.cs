/*
 * A Xamarin.Forms page that sorts its module list ascending by "ViTri" once the XAML is loaded.
 * Its toolbar item broadcasts the list through MessagingCenter under "ItemDragList".
 */
using System;
using Syncfusion.DataSource;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalleVia.Views.Menu
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SettingModule : ContentPage
    {
        public SettingModule()
        {
            InitializeComponent();
            // This runs after InitializeComponent, which creates LstModule. If the list, its data
            // source or its sort descriptors are null, the chain skips adding the sort instead of
            // throwing.
            LstModule?.DataSource?.SortDescriptors?.Add(new Syncfusion.DataSource.SortDescriptor()
            {
                PropertyName = "ViTri",
                Direction = ListSortDirection.Ascending
            });
        }

        private void ToolbarItem_Clicked(object sender, EventArgs e)
        {
            // The list control itself is sent as the message sender.
            MessagingCenter.Send(LstModule, "ItemDragList");
        }
    }
}
