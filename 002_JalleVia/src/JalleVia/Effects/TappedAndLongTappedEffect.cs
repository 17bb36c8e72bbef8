using System.Windows.Input;
using Xamarin.Forms;

namespace JalleVia.Effects
{
    /// <summary>
    /// Tap and long tap on a view that has no gestures of its own (a label, a chat bubble). The
    /// view carries the effect and the attached commands: TappedCommand (with
    /// TappedCommandParameter) for a tap, Command (with CommandParameter) for a long tap. The
    /// platform effect ("JalleVia.TappedAndLongTappedEffect") detects the long tap; a tap is taken
    /// by a tap gesture added to the view once a TappedCommand is set.
    /// </summary>
    public class TappedAndLongTappedEffect : RoutingEffect
    {
        public static readonly BindableProperty CommandProperty =
            BindableProperty.CreateAttached("Command", typeof(ICommand), typeof(TappedAndLongTappedEffect), null);

        public static readonly BindableProperty CommandParameterProperty =
            BindableProperty.CreateAttached("CommandParameter", typeof(object), typeof(TappedAndLongTappedEffect), null);

        public static readonly BindableProperty TappedCommandProperty =
            BindableProperty.CreateAttached("TappedCommand", typeof(ICommand), typeof(TappedAndLongTappedEffect), null, propertyChanged: TappedCommandChanged);

        public static readonly BindableProperty TappedCommandParameterProperty =
            BindableProperty.CreateAttached("TappedCommandParameter", typeof(object), typeof(TappedAndLongTappedEffect), null);

        public TappedAndLongTappedEffect() : base("JalleVia.TappedAndLongTappedEffect")
        {
        }

        public static ICommand GetCommand(BindableObject view) => (ICommand)view.GetValue(CommandProperty);

        public static void SetCommand(BindableObject view, ICommand value) => view.SetValue(CommandProperty, value);

        public static object GetCommandParameter(BindableObject view) => view.GetValue(CommandParameterProperty);

        public static void SetCommandParameter(BindableObject view, object value) => view.SetValue(CommandParameterProperty, value);

        public static ICommand GetTappedCommand(BindableObject view) => (ICommand)view.GetValue(TappedCommandProperty);

        public static void SetTappedCommand(BindableObject view, ICommand value) => view.SetValue(TappedCommandProperty, value);

        public static object GetTappedCommandParameter(BindableObject view) => view.GetValue(TappedCommandParameterProperty);

        public static void SetTappedCommandParameter(BindableObject view, object value) => view.SetValue(TappedCommandParameterProperty, value);

        private static void TappedCommandChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (!(bindable is View view) || oldValue != null || newValue == null)
            {
                return;
            }
            var tap = new TapGestureRecognizer();
            tap.Tapped += (sender, e) =>
            {
                var command = GetTappedCommand(view);
                var parameter = GetTappedCommandParameter(view);
                if (command?.CanExecute(parameter) == true)
                {
                    command.Execute(parameter);
                }
            };
            view.GestureRecognizers.Add(tap);
        }
    }
}
