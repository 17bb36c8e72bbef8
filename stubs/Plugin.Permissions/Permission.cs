// Stand-in for Plugin.Permissions: the permission names the app passes to its own permission check.
namespace Plugin.Permissions.Abstractions
{
    public enum Permission
    {
        Calendar
    }
}
