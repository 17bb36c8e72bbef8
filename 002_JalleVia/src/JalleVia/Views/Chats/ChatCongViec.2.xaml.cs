/*
 * Builds a chat page whose constructor only loads its XAML layout, which is compiled at build
 * time.
 */
using JalleVia.Controls;
using JalleVia.CustomLayout.CustomCell;
using JalleVia.CustomLayout.CustomCell.Partial;
using JalleVia.Helpers;
using JalleVia.Models;
using JalleVia.SqliteHelper;
using JalleVia.ViewModels.Chats;
using JalleVia.ViewModels.Chats.Partial;
using Newtonsoft.Json;
using Plugin.FileManager;
using Plugin.Media;
using Plugin.Media.Abstractions;
using Plugin.Permissions;
using Plugin.Permissions.Abstractions;
using Prism.Navigation;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalleVia.Views.Chats
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ChatCongViec : KeyboardResizingAwareContentPage
    {
        /// <summary>
        /// The base constructor of KeyboardResizingAwareContentPage runs before this body, so its
        /// setup is done before any XAML controls exist.
        /// </summary>
        public ChatCongViec() : base()
        {
            // Named XAML elements stay null until this call returns, so any code added here that
            // uses them must come after it.
            InitializeComponent();

        }
    }
}
