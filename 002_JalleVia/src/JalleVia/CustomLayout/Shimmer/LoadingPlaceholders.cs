namespace JalleVia.CustomLayout.Shimmer
{
    // Loading placeholders the older detail and look-up pages name; each shows the same grey bars
    // as Layout_ListMain while its page loads.
    public class Layout_ChiTiet : Layout_ListMain { }
    public class Layout_ChiTietISO : Layout_ListMain { }
    public class Layout_ListTraCuuVP : Layout_ListMain { }
}
