namespace JalleVia.Models.Main
{
    /// <summary>
    /// The detail of an urgent news item; the work-group chat keeps one beside its other record
    /// details (ChatCongViecViewModel.ChiTietTN).
    /// </summary>
    public class ChiTietTinNongModel : ObservableProperty
    {
    }
}
