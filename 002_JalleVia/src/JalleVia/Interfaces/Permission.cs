namespace JalleVia.Interfaces
{
    /// <summary>
    /// Device permissions the app asks IPermissions about.
    /// </summary>
    public enum Permission
    {
        Camera,
        Photos,
        Phone
    }
}
