/*
 * Three file kinds: Image 0, Video 1, Documents 2; Image is the zero default.
 */
namespace QLXayDungModule.Models
{
    public enum LoaiTapTin
    {
        Image = 0,
        Video = 1,
        Documents = 2
    }
}
