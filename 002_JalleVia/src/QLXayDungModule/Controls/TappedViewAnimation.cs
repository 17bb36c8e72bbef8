/*
 * A single TapGestureRecognizer, added in the constructor, sends every tap to OnTapped. OnTapped
 * first plays the optional press animation, then raises TappedView, then runs Command if it can
 * execute. The event and the command can therefore both be used on the same view, and they fire in
 * that order.
 */
using System;
using System.Windows.Input;
using Xamarin.Forms;

namespace QLXayDungModule.Controls
{
    /// <summary>
    /// Makes its content a button: a tap raises TappedView and runs Command with CommandParameter,
    /// after a short press animation unless IsAnimation is false.
    /// </summary>
    public class TappedViewAnimation : ContentView
    {
        public static readonly BindableProperty CommandProperty =
            BindableProperty.Create(nameof(Command), typeof(ICommand), typeof(TappedViewAnimation), null);

        public static readonly BindableProperty CommandParameterProperty =
            BindableProperty.Create(nameof(CommandParameter), typeof(object), typeof(TappedViewAnimation), null);

        /// <summary>
        /// Defaults to true, so a view animates unless it opts out.
        /// </summary>
        public static readonly BindableProperty IsAnimationProperty =
            BindableProperty.Create(nameof(IsAnimation), typeof(bool), typeof(TappedViewAnimation), true);

        public event EventHandler TappedView;

        public TappedViewAnimation()
        {
            var tap = new TapGestureRecognizer();
            tap.Tapped += OnTapped;
            GestureRecognizers.Add(tap);
        }

        public ICommand Command
        {
            get => (ICommand)GetValue(CommandProperty);
            set => SetValue(CommandProperty, value);
        }

        public object CommandParameter
        {
            get => GetValue(CommandParameterProperty);
            set => SetValue(CommandParameterProperty, value);
        }

        public bool IsAnimation
        {
            get => (bool)GetValue(IsAnimationProperty);
            set => SetValue(IsAnimationProperty, value);
        }

        /// <summary>
        /// Because the method awaits the animation, the event and the command run about 100 ms
        /// after the tap. A second tap in that time starts another OnTapped.
        /// </summary>
        private async void OnTapped(object sender, EventArgs e)
        {
            if (IsAnimation)
            {
                // Shrinks to 95% over 50 ms, then grows back to full size over another 50 ms.
                await this.ScaleTo(0.95, 50);
                await this.ScaleTo(1, 50);
            }
            TappedView?.Invoke(this, e);
            // A null Command, or a CanExecute of false, skips the call. Both the check and the
            // call use CommandParameter as it stands after the animation.
            if (Command?.CanExecute(CommandParameter) == true)
            {
                Command.Execute(CommandParameter);
            }
        }
    }
}
