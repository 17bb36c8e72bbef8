/*
 * Platform permission contract: check one status, request several at once and get a status for
 * each, ask whether to show a rationale, and open the app settings.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace JalleVia.Interfaces
{
    public interface IPermissions
    {
        Task<bool> ShouldShowRequestPermissionRationaleAsync(Permission permission);

        Task<PermissionStatus> CheckPermissionStatusAsync(Permission permission);

        Task<Dictionary<Permission, PermissionStatus>> RequestPermissionsAsync(params Permission[] permissions);

        bool OpenAppSettings();
    }
}
