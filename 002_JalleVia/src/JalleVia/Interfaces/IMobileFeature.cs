/*
 * Compresses a video from an input path to an output path and reports success as a bool.
 */
using System.Threading.Tasks;

namespace JalleVia.Interfaces
{
    public interface IMobileFeature
    {
        Task<bool> CompressVideo(string inputPath, string outputPath);


    }
}
