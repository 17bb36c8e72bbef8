namespace JalleVia.Controls
{
    // The app's custom controls are named in XAML and code under two namespaces: the pages of the
    // current version use JalleVia.CustomRenderers, where they are written; the older pages (and
    // ChatCongViec, ChatingPrivated, ChatNhomCaNhan, which derive from the page below) use
    // JalleVia.Controls. Each name here is the same control under the older namespace.
    public class CustomEditor : CustomRenderers.CustomEditor { }
    public class CustomFoceUpdateCell : CustomRenderers.CustomFoceUpdateCell { }
    public class DatePickerBorderlessCustom : CustomRenderers.DatePickerBorderlessCustom { }
    public class EntryChatCustom : CustomRenderers.EntryChatCustom { }
    public class EntryCustom : CustomRenderers.EntryCustom { }
    public class ExpandableEditorCustom : CustomRenderers.ExpandableEditorCustom { }
    public class KeyboardResizingAwareContentPage : CustomRenderers.KeyboardResizingAwareContentPage { }
    public class MaterialFrame : CustomRenderers.MaterialFrame { }
}
