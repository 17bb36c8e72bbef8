/*
 * All four pin kinds have negative values, -1 through -4.
 */
namespace QLXayDungModule.Models
{
    public enum LoaiCustomPin
    {
        LocationCurrent = -1,
        XDKP = -2,
        XDSP = -3,
        PhanAnhXDKP = -4,
    }
}
