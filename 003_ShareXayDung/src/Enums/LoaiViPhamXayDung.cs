/*
 * Declares three enum members, implicitly numbered 0, 1 and 2 in order.
 */
namespace ShareXayDung.Enums
{
    public enum LoaiViPhamXayDung
    {
        XDKP,
        XDSP,
        xu_phat_khong_phep
    }
}
