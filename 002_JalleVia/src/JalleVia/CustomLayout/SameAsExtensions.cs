namespace JalleVia.CustomLayout
{
    // Pages name these views of JalleVia.Extensions under JalleVia.CustomLayout too; each name
    // here is the same view.
    public class ChiTietVPTTView : Extensions.ChiTietVPTTView { }
    public class CopyTextModal : Extensions.CopyTextModal { }
    public class ItemListVPTTViewCell : Extensions.ItemListVPTTViewCell { }
    public class TongView : Extensions.TongView { }
}
