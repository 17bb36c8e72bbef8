namespace JalleVia.Extensions
{
    // Pages name these views of JalleVia.CustomLayout under JalleVia.Extensions too; each name
    // here is the same view.
    public class ActivityView : CustomLayout.ActivityView { }
    public class ThoiGianCapNhatView : CustomLayout.ThoiGianCapNhatView { }
}
