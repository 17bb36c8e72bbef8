/*
 * Folder path provider; CreateDirectoryHelper passes "VelroVelVideo" to DirectoryPath and
 * "/VelroVelVideo" to PictureDirectoryPath.
 */
using System.Threading.Tasks;

namespace JalleVia.Interfaces
{
    public interface ICreateDirectory
    {
        string DirectoryPath(string directoryName);

        Task<string> WriteDirectoryPathAsync(string directoryName, byte[] datafile);

        string PictureDirectoryPath(string pictureDirectoryPath);

    }
}
