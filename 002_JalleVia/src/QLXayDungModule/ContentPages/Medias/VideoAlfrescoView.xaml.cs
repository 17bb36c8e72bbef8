using MediaManager;
using MediaManager.Forms;
using QLXayDungModule.Models;
using System;
using System.Runtime.CompilerServices;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
namespace QLXayDungModule.ContentPages.Medias {
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class VideoAlfrescoView : ContentPage
        {
            /// <summary>
            /// Subscribes to the shared MediaManager instance, which outlives this page, so the
            /// handler stays attached after the page closes.
            /// </summary>
            public VideoAlfrescoView()
            {
                InitializeComponent();
                CrossMediaManager.Current.StateChanged += OnCrossMediaManager;
            }

            private void OnCrossMediaManager(object sender, MediaManager.Playback.StateChangedEventArgs e)
            {
            }

            /// <summary>
            /// Playback starts only here, because the VideoView has AutoPlay off and only loads the
            /// bound ImageURL.
            /// </summary>
            private async void btnPlay_Clicked(object sender, EventArgs e)
            {
                var img = (ImageButton)sender;
                await CrossMediaManager.Current.Play();
            }
	}
}
