/*
 * Role values: TP to PX are set to 0 through 3, and the rest are numbered on from there.
 */
namespace ShareXayDung.Enums
{
    public enum UserRole
    {
        TP = 0,
        SN = 1,
        QH = 2,
        PX = 3,
        /// <summary>
        /// The implicit numbering gives 4 here and ends at 11 for Phuongxa. admin and Admin are
        /// distinct members.
        /// </summary>
        admin,
        quan,
        phuong,
        nguoidan,
        Admin,
        Lanhdao,
        Quanhuyen,
        Phuongxa
    }
}
