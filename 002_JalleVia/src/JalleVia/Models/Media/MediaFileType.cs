/*
 * Media kinds Image, Video and File; Image is the zero value.
 */
namespace JalleVia.Models.Media
{
    public enum MediaFileType
    {
        Image,
        Video,
        File
    }
}
