namespace JalleVia.Models.MapRealtime
{
    /// <summary>
    /// What a screen sends through the realtime hub: loai "CHAT" with the group and the reader
    /// (a message was read), "GV" with the task id and the list of receivers ("CN_" + user id).
    /// </summary>
    public class DataRealtime
    {
        public string loai { get; set; }
        public long Id { get; set; }
        public long groupId { get; set; }
        public string list { get; set; }
        public long userId { get; set; }
        public long donviId { get; set; }
    }
}
