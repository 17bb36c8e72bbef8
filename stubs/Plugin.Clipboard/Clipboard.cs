// Stand-in for Xam.Plugins.Clipboard: the phone stand-in's clipboard shows on its screen what is copied.
using Phone.Device;

namespace Plugin.Clipboard
{
    public static class CrossClipboard
    {
        public static ClipboardImplementation Current { get; } = new ClipboardImplementation();
    }

    public class ClipboardImplementation
    {
        public void SetText(string text) => Screen.Notice("clipboard", text);
    }
}
