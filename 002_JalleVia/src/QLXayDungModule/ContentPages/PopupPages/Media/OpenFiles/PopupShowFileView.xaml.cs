/*
 * Builds a popup page bound to a PopupShowFileViewModel made from either one file or a list of
 * files, then sizes the file grid from that view model's list. Both constructors call
 * InitializeComponent before InitPopup, because InitPopup sets the height of filesView.
 */
using ShareXayDung.Models;
using System;
using System.Collections.Generic;
using System.Windows.Input;

using System.Windows.Input;

using Rg.Plugins.Popup.Animations;
using Rg.Plugins.Popup.Enums;
using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Pages;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
namespace QLXayDungModule.ContentPages.PopupPages.Media.OpenFiles
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PopupShowFileView : PopupPage
    {
        public PopupShowFileView(ICommand ShowFileCommand,string file = null,int loaiTep = -1)
        {
            InitializeComponent();
            var popup = new PopupShowFileViewModel( ShowFileCommand, file,  loaiTep);
            InitPopup(popup);
        }
        public PopupShowFileView(ICommand ShowFileCommand, List<TepDinhKemResult> files = null, int loaiTep = -1)
        {
            InitializeComponent();
            var popup = new PopupShowFileViewModel(ShowFileCommand, files, loaiTep);
            InitPopup(popup);
        }

        private void InitPopup(PopupShowFileViewModel popup)
        {
            this.BindingContext = popup;

            var list = popup.ListFile;
            // A null list leaves only the 20-unit padding, the same height an empty list gets.
            if (list == null)
            {
                filesView.HeightRequest = 20;
                return;
            }
            // The height counts rows of three files at 100 units each, plus 20. For example, 7
            // files give 7/3 = 2 with a remainder, so 3 rows and a height of 320, while 6 files
            // give 2 rows and a height of 220.
            if (list.Count % 3 != 0)
            {
                filesView.HeightRequest = ((list.Count) / 3 + 1) * 100 + 20;
            } else
            {
                filesView.HeightRequest = ((list.Count) / 3) * 100 + 20;
            }
        }
    }
}
