/*
 * Sets up a list page whose rows come from an item template loader, and on iOS re-measures a row's
 * cell when a grid or label inside it raises an event.
 */
using System;
using JalleVia.CustomCell.ListItemTemplate;
using Xamarin.Forms;

namespace JalleVia.Views.Dashboard.GiaoViec
{
    public partial class GiaoViec_CV_ListView : ContentPage
    {
        public GiaoViec_CV_ListView()
        {
            InitializeComponent();
            // DataTemplate calls LoadDataTemplate whenever the list needs a new row.
            listGiaoViec.ItemTemplate = new DataTemplate(new ItemTemplateLoader { root = this, parentValues = new object[] { listGiaoViec }, kind = "CV", attachmentTemplate = CreateAttachmentTemplate() }.LoadDataTemplate);
        }

        void forceUpdateGrid(System.Object sender, System.EventArgs e)
        {
            // The grid is expected to sit five parents below its ViewCell.
            if (Device.RuntimePlatform == "iOS")
            {
                ((sender as Grid).Parent.Parent.Parent.Parent.Parent as ViewCell).ForceUpdateSize();
            }

        }

        void forceUpdateLabel(System.Object sender, System.EventArgs e)
        {
            // Labels sit one level shallower than grids, four parents below the ViewCell.
            if (Device.RuntimePlatform == "iOS")
            {
                ((sender as Label).Parent.Parent.Parent.Parent as ViewCell).ForceUpdateSize();
            }
        }
    }
}
