/*
 * Plain data holder with three flags, an Id and a LoaiBienDong text. They default to false, zero
 * and empty.
 */
namespace JalleVia.Views.Original.BienDong
{
    public class BienDongModel
    {
        public bool InitDele { get; set; } = false;
        public bool IsAdd { get; set; } = false;
        public bool IsEdit { get; set; } = false;
        public long Id { get; set; } = 0;
        public string LoaiBienDong { get; set; } = string.Empty;
    }
}
