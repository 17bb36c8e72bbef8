/*
 * Denied is the zero value, so an uninitialised status reads Denied.
 */
namespace JalleVia.Interfaces
{
    public enum PermissionStatus
    {
        Denied,
        Disabled,
        Granted,
        Restricted,
        Unknown
    }
}
