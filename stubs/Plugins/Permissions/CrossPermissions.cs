// Stand-in for Plugin.Permissions (not served here): every permission asked of the device stand-in is
// granted, as on a phone where the user has allowed camera and storage.
using System.Collections.Generic;
using System.Threading.Tasks;
using Plugin.Permissions.Abstractions;

namespace Plugin.Permissions.Abstractions
{
    public enum Permission
    {
        Unknown,
        Camera,
        Storage
    }

    public enum PermissionStatus
    {
        Denied,
        Disabled,
        Granted,
        Restricted,
        Unknown
    }

    public interface IPermissions
    {
        Task<PermissionStatus> CheckPermissionStatusAsync(Permission permission);
        Task<Dictionary<Permission, PermissionStatus>> RequestPermissionsAsync(params Permission[] permissions);
    }
}

namespace Plugin.Permissions
{
    public static class CrossPermissions
    {
        public static IPermissions Current { get; } = new PermissoesConcedidas();

        /// <summary>
        /// Both methods answer Granted with no prompt or OS check, where the real plugin reports
        /// and requests the device's actual status.
        /// </summary>
        private sealed class PermissoesConcedidas : IPermissions
        {
            public Task<PermissionStatus> CheckPermissionStatusAsync(Permission permission)
            {
                return Task.FromResult(PermissionStatus.Granted);
            }

            public Task<Dictionary<Permission, PermissionStatus>> RequestPermissionsAsync(params Permission[] permissions)
            {
                var respostas = new Dictionary<Permission, PermissionStatus>();
                foreach (var permissao in permissions)
                    respostas[permissao] = PermissionStatus.Granted;
                return Task.FromResult(respostas);
            }
        }
    }
}
