using ShareXayDung.Models;

namespace QLXayDungModule.Models
{
    /// <summary>
    /// A repair work item being appraised: isCheck is the rating (null until rated) and
    /// NoiDungHangMuc the appraiser's note.
    /// </summary>
    public class DVC_FieldHangMuc : HangMucModel
    {
        public bool? isCheck { get; set; }
        public string NoiDungHangMuc { get; set; }
    }
}
