namespace ShareXayDung.Enums
{
    /// <summary>
    /// Handling stage. The numbers are fixed explicitly so stored values stay stable.
    /// </summary>
    public enum LoaiXuLyVP
    {
        /// <summary>
        /// Tiếp nhận
        /// </summary>
        TiepNhan = 0,
        /// <summary>
        /// Đang xử lý
        /// </summary>
        DangXuLy = 1,
        /// <summary>
        /// Hoàn tất
        /// </summary>
        HoanTat = 2,
    }
}
