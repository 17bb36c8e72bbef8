/*
 * Declares one async check-and-request step for any Xamarin.Essentials permission type, returning
 * a bool.
 */
using System.Threading.Tasks;
using static Xamarin.Essentials.Permissions;

namespace QLXayDungModule.ConfigSettings
{
    public interface IConfigPermission
    {
        Task<bool> CheckAndRequestPermissionAsync<T>(T permission)
                                              where T : BasePermission;
    }
}
