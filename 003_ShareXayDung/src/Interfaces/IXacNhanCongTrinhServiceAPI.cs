/*
 * Both methods take the same XacNhanParam and return an int.
 */
using System.Threading.Tasks;
using ShareXayDung.Models;

namespace ShareXayDung.Interfaces
{
    public interface IXacNhanCongTrinhServiceAPI
    {
        Task<int> XacNhanCongTrinh(XacNhanParam param);
        Task<int> HenLichXacMinhCongTrinh(XacNhanParam param);
    }
}
