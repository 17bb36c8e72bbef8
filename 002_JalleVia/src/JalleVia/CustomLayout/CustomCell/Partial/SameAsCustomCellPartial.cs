namespace JalleVia.CustomLayout.CustomCell.Partial
{
    // The chat pages of the older version name these parts of JalleVia.CustomCell.Partial under
    // this namespace; each name here is the same part.
    public class ModalCopy : JalleVia.CustomCell.Partial.ModalCopy { }
    public class ModalOptionRight : JalleVia.CustomCell.Partial.ModalOptionRight { }
    public class ModalTapTin : JalleVia.CustomCell.Partial.ModalTapTin { }
    public class ModalViewer : JalleVia.CustomCell.Partial.ModalViewer { }
}
