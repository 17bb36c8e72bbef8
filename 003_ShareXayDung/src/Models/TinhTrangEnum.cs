/*
 * BoSung (0) and BO_SUNG (5) are distinct values, and the default is BoSung.
 */
namespace ShareXayDung.Models
{
    public enum TinhTrangEnum
    {
        BoSung = 0,
        Huy = 1,
        ThamDinh = 2,
        Duyet = 3,
        TLD = 4,
        BO_SUNG = 5
    }
}
