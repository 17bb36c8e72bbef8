/*
 * Code-behind for a report page whose handlers only flip the visibility of two XAML elements: the
 * task's file list and a file-choosing modal, which one handler toggles and another closes.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalleVia.Views.Dashboard.GiaoViec
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BaoCaoView : ContentPage
    {
        public BaoCaoView()
        {
            // Must run first, since it creates the named elements these handlers reference.
            InitializeComponent();
        }
        void ShowListGV_Tapped(object sender, EventArgs e)
        {
            lstFileGV.IsVisible = !lstFileGV.IsVisible;
        }
        void click_HideModalFile(object sender, EventArgs e)
        {
            // Sets false rather than toggling, so closing never reopens the modal.
            mdl_taptin.IsVisible = false;
        }
        void click_Chonfile(object sender, EventArgs e)
        {
            mdl_taptin.IsVisible = !mdl_taptin.IsVisible;
        }

        /// <summary>A row of the task's files (GiaoViecItem.attachFileEntrys).</summary>
        object LoadFileGiaoViecTemplate() => CreateAttachmentTemplate().CreateContent();

        /// <summary>A row of the files being attached to the report (ListFileUpLoad).</summary>
        object LoadFileUpLoadTemplate() => LoadDataTemplate().CreateContent();
    }
}
