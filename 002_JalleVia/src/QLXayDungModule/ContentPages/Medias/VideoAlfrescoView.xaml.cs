/*
 * Runs a video page on the shared CrossMediaManager player. A play button starts playback. A
 * StateChanged handler is attached when the page is built and when it appears, and removed when it
 * disappears.
 */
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
            /// Subscribes to the shared MediaManager instance, which outlives this page; the
            /// handler is detached while the page is not shown.
            /// </summary>
            public VideoAlfrescoView()
            {
                InitializeComponent();
                CrossMediaManager.Current.StateChanged += OnCrossMediaManager;
            }

            protected override void OnAppearing()
            {
                base.OnAppearing();
                // Removing before adding keeps one subscription, because the constructor has
                // already attached the handler before the first OnAppearing runs.
                CrossMediaManager.Current.StateChanged -= OnCrossMediaManager;
                CrossMediaManager.Current.StateChanged += OnCrossMediaManager;
            }

            protected override void OnDisappearing()
            {
                CrossMediaManager.Current.StateChanged -= OnCrossMediaManager;
                base.OnDisappearing();
            }

            private void OnCrossMediaManager(object sender, MediaManager.Playback.StateChangedEventArgs e)
            {
            }

            private async void btnPlay_Clicked(object sender, EventArgs e)
            {
                var img = (ImageButton)sender;
                // Play is called with no media source, so it acts on whatever the shared player
                // already holds.
                await CrossMediaManager.Current.Play();
            }
	}
}
