// Stand-in for Plugin.MediaManager (core): the phone stand-in's media player. It shows on the phone
// stand-in's screen what it plays; with no picture or sound here, an item plays through at once, so its
// end is reported right after it starts.
using System;
using System.Threading.Tasks;
using MediaManager.Media;
using MediaManager.Playback;
using Phone.Device;

namespace MediaManager
{
    public static class CrossMediaManager
    {
        public static MediaManagerImplementation Current { get; } = new MediaManagerImplementation();
    }

    public class MediaManagerImplementation
    {
        /// <summary>The item the player holds, which <see cref="Play()"/> plays (set by a VideoView's Source).</summary>
        public string Source { get; set; }

        public MediaPlayerState State { get; private set; } = MediaPlayerState.Stopped;

        public event EventHandler<StateChangedEventArgs> StateChanged;
        public event EventHandler<MediaItemEventArgs> MediaItemFinished;

        /// <summary>Plays <see cref="Source"/> from its start; with none, nothing plays.</summary>
        public Task Play()
        {
            if (string.IsNullOrEmpty(Source))
                return Task.CompletedTask;
            Screen.Notice("media", Source);
            SetState(MediaPlayerState.Playing);
            MediaItemFinished?.Invoke(this, new MediaItemEventArgs());
            SetState(MediaPlayerState.Stopped);
            return Task.CompletedTask;
        }

        public Task Stop()
        {
            SetState(MediaPlayerState.Stopped);
            return Task.CompletedTask;
        }

        void SetState(MediaPlayerState state)
        {
            if (State == state)
                return;
            State = state;
            StateChanged?.Invoke(this, new StateChangedEventArgs(state));
        }
    }
}

namespace MediaManager.Playback
{
    public enum MediaPlayerState { Stopped, Playing }

    public class StateChangedEventArgs : EventArgs
    {
        public StateChangedEventArgs(MediaPlayerState state) => State = state;
        public MediaPlayerState State { get; }
    }
}

namespace MediaManager.Media
{
    public class MediaItemEventArgs : EventArgs { }
}
