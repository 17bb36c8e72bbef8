/*
 * Chooses the data template for each list item from its MaLoaiChucNang string, returning the
 * property of the same name. Unknown codes, a null item and any exception all fall back to
 * QH_Temp, and exceptions are also reported to App Center.
 */
using Microsoft.AppCenter.Crashes;
using System;
using System.Collections.Generic;
using Xamarin.Forms;

namespace JalleVia.Views.Main
{
    public class MainDataTemplateSelector: DataTemplateSelector
    {
        public DataTemplate QH_ThongKeViPham { get; set; }
        public DataTemplate QH_DuongDayNong { get; set; }
        public DataTemplate QH_ThongKeDN { get; set; }
        public DataTemplate QH_ThongKeDD { get; set; }
        public DataTemplate QH_DGHL { get; set; }
        public DataTemplate QH_GiaoViec { get; set; }
        public DataTemplate QH_HoSoCongViec { get; set; }
        public DataTemplate QH_NhacViec { get; set; }
        /// <summary>
        /// Fallback template; if it is left unset, the fallback cases select null.
        /// </summary>
        public DataTemplate QH_Temp { get; set; }
        public DataTemplate QH_ThongKePhanAnh { get; set; }

        protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
        {
            try
            {
                // A null item casts to null, so ?. gives a null code that reaches default. An item
                // of another type throws InvalidCastException, which the catch handles. Matching
                // is exact and case-sensitive.
                switch (((Models.Main.MainLoadModel)item)?.MaLoaiChucNang)
                {
                    case "QH_ThongKeViPham":
                        return QH_ThongKeViPham;
                    case "QH_DuongDayNong":
                        return QH_DuongDayNong;
                    case "QH_ThongKeDN":
                        return QH_ThongKeDN;
                    case "QH_ThongKeDD":
                        return QH_ThongKeDD;
                    case "QH_DGHL":
                        return QH_DGHL;
                    case "QH_GiaoViec":
                        return QH_GiaoViec;
                    case "QH_HoSoCongViec":
                        return QH_HoSoCongViec;
                    case "QH_NhacViec":
                        return QH_NhacViec;
                    case "QH_ThongKePhanAnh":
                        return QH_ThongKePhanAnh;
                    default:
                        return QH_Temp;
                }
            }
            catch (Exception ex)
            {
                // The one property tags the report with this class name, so the error can be
                // traced to the selector.
                Dictionary<string, string> repPro = new Dictionary<string, string> { { "Erro", "MainDataTemplateSelector" } };
                Crashes.TrackError(ex, repPro);
                return QH_Temp;
            }
        }
    }
}
