/*
 * Picks a template from the item's Key: "DGHL" and "DGHLCongAn" both get DGHL, and any other key
 * gets LIST_DGKHL.
 */
using JalleVia.Models.Main;
using PanCardView;
using Xamarin.Forms;

namespace JalleVia.Views.Main
{
    public class HaiLongDataTemplateSelector : DataTemplateSelector
    {
        public DataTemplate DGHL { get; set; }
        public DataTemplate LIST_DGKHL { get; set; }

        protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
        {
            var element = (DanhGiaHaiLongObj)item;

            // A null item gives a null Key, which falls through to LIST_DGKHL.
            switch(element?.Key)
            {
                case "DGHL":
                    return DGHL;
                case "DGHLCongAn":
                    return DGHL;
            }
            return LIST_DGKHL;

        }
    }
}
