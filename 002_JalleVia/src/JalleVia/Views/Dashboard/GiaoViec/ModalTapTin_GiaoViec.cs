using JalleVia.CustomCell.Partial;

namespace JalleVia.Views.Modal
{
    /// <summary>
    /// The panel that picks a file to attach to a task, a report or a delegation: the app's file
    /// panel (camera, gallery, video, file), under the name the task pages use.
    /// </summary>
    public class ModalTapTin_GiaoViec : ModalTapTin
    {
    }
}
