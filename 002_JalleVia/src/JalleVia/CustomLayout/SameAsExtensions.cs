namespace JalleVia.CustomLayout
{
    // Pages name these views of JalleVia.Extensions (and the card bar of
    // QLXayDungModule.CommonsView) under JalleVia.CustomLayout too; each name here is the same view.
    public class ChiTietVPTTView : Extensions.ChiTietVPTTView { }
    public class CopyTextModal : Extensions.CopyTextModal { }
    public class ItemListVPTTViewCell : Extensions.ItemListVPTTViewCell { }
    public class TongView : Extensions.TongView { }
    public class CustomBarChucNang : QLXayDungModule.CommonsView.CustomBarChucNang { }
}
