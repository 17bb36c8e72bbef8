/*
 * Returns a path for a named directory, as given by the platform.
 */
namespace JalleVia.Interfaces
{
    public interface IOpenFileDir
    {
         string DirectoryPath(string directoryName);
    }
}
