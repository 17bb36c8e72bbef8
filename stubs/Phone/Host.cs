// Phone stand-in: the platform head (MainActivity and the phone around it). It sets up the platform, starts
// the app, shows its dialogs, toasts and loading, and turns touches (text commands) into what Android's
// renderers would raise. Forms keeps its state in statics: one Host per process (or load context).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Phone
{
    public sealed class Host : IDisposable
    {
        /// <summary>An open dialog: an alert, an action sheet, a prompt, or a question a device stand-in asks.</summary>
        sealed class Dialog
        {
            public string Text;
            public List<string> Buttons = new List<string>();
            public bool FreeText;
            public Action<string> Answer;   // a button's text or the typed text; null when dismissed with back
        }

        /// <summary>A notice that a tap reaches (a snackbar, a notification): shown on the next screen, gone after the command that follows.</summary>
        sealed class Banner
        {
            public string Text;
            public Action Tap, Gone;
            public bool Shown;
        }

        /// <summary>The host the app runs on (Forms allows one app per process or load context).</summary>
        public static Host Current { get; private set; }

        readonly Func<Application> makeApp;
        readonly List<Banner> banners = new List<Banner>();
        readonly List<Dialog> dialogs = new List<Dialog>();
        readonly List<string> notices = new List<string>();
        List<Page> shown = new List<Page>();
        TextScreen last;
        Application app;

        /// <summary>The longest wait for the app to settle after a command.</summary>
        public TimeSpan Limit { get; set; } = TimeSpan.FromSeconds(30);
        public MainLoop Loop { get; private set; }
        /// <summary>The screen as last drawn.</summary>
        public string Screen { get; private set; } = "";
        /// <summary>Exceptions that escaped the app on the UI thread (each would crash a phone).</summary>
        public List<Exception> Crashes { get; } = new List<Exception>();
        public bool Quit { get; private set; }

        public Host(Func<Application> makeApp) { this.makeApp = makeApp; }

        /// <summary>What MainActivity does: Forms.Init's platform, the platform parts, then LoadApplication(new App())
        /// and the start; returns the first screen once the app settles.</summary>
        public string Start()
        {
            Current = this;
            Loop = new MainLoop();
            Loop.Crashed += e =>
            {
                Console.Error.WriteLine(e);
                lock (notices) { Crashes.Add(e); notices.Add("! crash: " + e.GetBaseException().GetType().Name + ": " + e.GetBaseException().Message); }
            };
            Phone.Device.Screen.Noticed += Noticed;
            Phone.Device.Screen.Asker = Ask;
            Loop.Invoke(() =>
            {
                Xamarin.Forms.Device.PlatformServices = new PlatformServices(Loop);
                Xamarin.Forms.Device.Info = new PhoneInfo();
                Xamarin.Forms.Device.SetIdiom(TargetIdiom.Phone);
                Xamarin.Forms.Device.SetFlags(new string[0]);
                DependencyService.Register<ISystemResourcesProvider, SystemResources>();
                PlatformParts.Register();
                ListenForDialogs();
                try
                {
                    app = makeApp();
                    app.SendStart();
                }
                catch (Exception e) { Loop.Post(_ => throw new TargetInvocationException("the app's start", e), null); }
                return 0;
            });
            return Draw();
        }

        // Page.DisplayAlert, DisplayActionSheet and DisplayPromptAsync send these; Android's PopupManager shows them.
        void ListenForDialogs()
        {
            MessagingCenter.Subscribe<Page, AlertArguments>(this, Page.AlertSignalName, (page, args) => Open(new Dialog
            {
                Text = "alert: " + Join(args.Title, args.Message),
                Buttons = new[] { args.Accept, args.Cancel }.Where(b => b != null).ToList(),
                Answer = answer => args.SetResult(answer != null && answer == args.Accept),
            }));
            MessagingCenter.Subscribe<Page, ActionSheetArguments>(this, Page.ActionSheetSignalName, (page, args) => Open(new Dialog
            {
                Text = "action sheet: " + (args.Title ?? ""),
                Buttons = new[] { args.Destruction }.Concat(args.Buttons ?? new string[0]).Concat(new[] { args.Cancel }).Where(b => b != null).ToList(),
                Answer = answer => args.SetResult(answer ?? args.Cancel),
            }));
            MessagingCenter.Subscribe<Page, PromptArguments>(this, Page.PromptSignalName, (page, args) => Open(new Dialog
            {
                Text = "prompt: " + Join(args.Title, args.Message) + (string.IsNullOrEmpty(args.Placeholder) ? "" : " (" + args.Placeholder + ")") + ": " + args.InitialValue,
                Buttons = new[] { args.Accept, args.Cancel }.Where(b => b != null).ToList(),
                FreeText = true,
                Answer = answer => args.SetResult(answer == null || answer == args.Cancel ? null : answer == args.Accept ? args.InitialValue ?? "" : answer),
            }));
            // A busy page: Android spins an indicator in the action bar while it is busy.
            MessagingCenter.Subscribe<Page, bool>(this, Page.BusySetSignalName, (page, busy) =>
            {
                if (busy) Phone.Device.Screen.Open("busy", page.Title);
                else Phone.Device.Screen.Close("busy");
            });
        }

        // One-off notices; one that opens (a loading) is shown while it stays open instead.
        void Noticed(string kind, string text)
        {
            if (Phone.Device.Screen.OpenNotices.TryGetValue(kind, out var open) && open == (text ?? "")) return;
            lock (notices) notices.Add(kind + ": " + text);
        }

        static string Join(string title, string message) => string.IsNullOrEmpty(title) ? message : string.IsNullOrEmpty(message) ? title : title + " — " + message;

        void Open(Dialog dialog) { lock (dialogs) dialogs.Add(dialog); }

        // A device stand-in's question (a file path, a choice): the next input line answers it.
        Task<string> Ask(string prompt)
        {
            var answered = new TaskCompletionSource<string>(TaskCreationOptions.RunContinuationsAsynchronously);
            Open(new Dialog { Text = "question: " + prompt, FreeText = true, Answer = answer => answered.TrySetResult(answer) });
            return answered.Task;
        }

        /// <summary>Shows a tappable notice; tap runs on the UI thread if it is tapped, else gone once it has been seen.</summary>
        public void ShowBanner(string text, Action tap, Action gone)
        {
            lock (banners) banners.Add(new Banner { Text = text, Tap = tap, Gone = gone });
        }

        bool WaitingForUser() { lock (dialogs) return dialogs.Count > 0; }

        /// <summary>Runs one command (a touch, typing, back, an answer...) and returns the screen after it.</summary>
        public string Do(string command)
        {
            command = command.Trim();
            string said = null;
            if (command.Length > 0)
                said = Loop.Invoke(() =>
                {
                    List<Banner> seen;
                    lock (banners) seen = banners.Where(b => b.Shown).ToList();
                    try { return Act(command); }
                    catch (Exception e) { Loop.Post(_ => throw new TargetInvocationException(command, e), null); return null; }
                    finally
                    {
                        lock (banners) seen = seen.Where(banners.Remove).ToList();
                        foreach (var banner in seen) banner.Gone?.Invoke();
                    }
                });
            return Draw(said);
        }

        /// <summary>Redraws until the screen contains <paramref name="text"/>, or the time runs out.</summary>
        public string WaitFor(string text, TimeSpan timeout)
        {
            var until = DateTime.UtcNow + timeout;
            while (!Draw().Contains(text) && DateTime.UtcNow < until) Thread.Sleep(100);
            return Screen;
        }

        /// <summary>Runs a function on the UI thread (to read the app's state in a test).</summary>
        public T OnUi<T>(Func<T> function) => Loop.Invoke(function);

        /// <summary>Lets the app settle, keeps the pages' Appearing/Disappearing as the renderers would,
        /// and draws the page on top with its dialogs and notices.</summary>
        public string Draw(string said = null)
        {
            for (int round = 0; round < 5; round++)
            {
                Loop.Settle(WaitingForUser, () => Phone.Device.Screen.OpenNotices.Count > 0, Limit);
                if (!Loop.Invoke(ShowPages)) break;
            }
            var screen = Loop.Invoke(() => Compose(true));
            if (said != null) screen.Line("(" + said + ")");
            lock (notices) { foreach (var notice in notices) screen.Line(notice); notices.Clear(); }
            foreach (var notice in Phone.Device.Screen.OpenNotices) screen.Line(notice.Key + ": " + notice.Value);
            lock (dialogs)
                foreach (var dialog in dialogs)
                    screen.Line(dialog.Text + (dialog.Buttons.Count > 0 ? "  " + string.Join(" ", dialog.Buttons.Select(b => "[" + b + "]")) : ""));
            last = screen;
            return Screen = screen.Text;
        }

        static readonly PropertyInfo platformEnabled = typeof(VisualElement).GetProperty("IsPlatformEnabled", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);

        // On the UI thread: the page on top and the banners over it, with what can be tapped.
        TextScreen Compose(bool seen)
        {
            var screen = new TextScreen();
            screen.Draw(app);
            if (screen.Failure != null) Loop.Post(_ => throw new TargetInvocationException("drawing the page", screen.Failure), null);
            lock (banners)
                foreach (var banner in banners)
                {
                    var shown = banner;
                    shown.Shown |= seen;
                    screen.Tappable(banner.Text, () => { lock (banners) banners.Remove(shown); shown.Tap?.Invoke(); });
                }
            return screen;
        }

        // Sends Disappearing to pages that left the window and Appearing to those that came, and loads their web
        // views' new addresses; true if any did.
        bool ShowPages()
        {
            var now = TextScreen.Shown(app);
            var changed = false;
            foreach (var page in shown.Where(p => !now.Contains(p)).Reverse()) { page.SendDisappearing(); changed = true; }
            foreach (var page in now.Where(p => !shown.Contains(p)))
            {
                platformEnabled.SetValue(page, true);   // as its renderer does: alerts asked before now show
                page.SendAppearing();
                changed = true;
            }
            shown = now;
            return WebViews.Load(now) || changed;
        }

        // On the UI thread: does the command; returns a remark for the screen, or null.
        string Act(string command)
        {
            Dialog dialog;
            lock (dialogs) dialog = dialogs.LastOrDefault();
            if (command == "quit") { Quit = true; return "quit"; }
            if (command == "screen") return null;
            if (dialog != null)
            {
                string answer = null;
                if (command != "back")
                {
                    answer = dialog.FreeText ? command : dialog.Buttons.FirstOrDefault(b => string.Equals(b, command, StringComparison.OrdinalIgnoreCase))
                        ?? dialog.Buttons.FirstOrDefault(b => b.IndexOf(command, StringComparison.OrdinalIgnoreCase) >= 0);
                    if (answer == null) return "a dialog is open: answer " + string.Join(" or ", dialog.Buttons) + ", or back";
                }
                lock (dialogs) dialogs.Remove(dialog);
                dialog.Answer(answer);
                return null;
            }
            var space = command.IndexOf(' ');
            var verb = space < 0 ? command : command.Substring(0, space);
            var rest = space < 0 ? "" : command.Substring(space + 1).Trim();
            switch (verb)
            {
                case "tap": return Tap(rest);
                case "type": return TypeInto(rest);
                case "pick": return Pick(rest);
                case "enter": return Enter(rest);
                case "back": return Back();
                case "menu": return Menu();
                case "refresh": return Refresh(rest);
                case "scroll": return Scroll(rest);
                case "notify": return Notify(rest);
                case "hold": return Hold(rest);
                case "push": return Push(rest);
                default: return "unknown command: " + verb + " (tap, hold, type, pick, enter, back, menu, refresh, scroll, notify, push, screen, quit)";
            }
        }

        string Tap(string what)
        {
            if (what == "outside")
            {
                // Around a popup: the popup stand-in's background click.
                var popup = app?.MainPage?.Navigation.ModalStack.LastOrDefault();
                var click = popup?.GetType().GetMethod("SendBackgroundClick");
                if (click == null) return "no popup open";
                click.Invoke(popup, null);
                return null;
            }
            Target target;
            if (what.StartsWith("#") && int.TryParse(what.Substring(1), out var number))
                target = last?.Targets.FirstOrDefault(t => t.Number == number);
            else
            {
                var screen = Compose(false);
                target = screen.Targets.FirstOrDefault(t => string.Equals(t.Text.Trim(), what, StringComparison.OrdinalIgnoreCase))
                    ?? screen.Targets.FirstOrDefault(t => t.Text.IndexOf(what, StringComparison.OrdinalIgnoreCase) >= 0);
            }
            if (target == null) return "nothing to tap: " + what;
            target.Tap();
            return null;
        }

        // A long press on the view whose texts contain TEXT: a tap effect's long-press command (its attached
        // Command), as the effect's Android side runs it.
        string Hold(string what)
        {
            var rows = Views().OfType<ListView>().Where(Visible).SelectMany(l => ((ITemplatedItemsView<Cell>)l).TemplatedItems.OfType<ViewCell>())
                .Where(c => c.View != null).SelectMany(c => new Element[] { c.View }.Concat(c.View.Descendants()).OfType<View>());
            foreach (var view in Views().Where(Visible).Concat(rows.Where(v => v.IsVisible)))
                foreach (var effect in view.Effects)
                {
                    var command = effect.GetType().GetField("CommandProperty")?.GetValue(null) is BindableProperty property ? view.GetValue(property) as System.Windows.Input.ICommand : null;
                    var texts = new Element[] { view }.Concat(view.Descendants()).OfType<Label>().Select(l => l.Text ?? l.FormattedText?.ToString());
                    if (command == null || !texts.Any(t => t != null && t.IndexOf(what, StringComparison.OrdinalIgnoreCase) >= 0)) continue;
                    var parameter = effect.GetType().GetField("CommandParameterProperty")?.GetValue(null) is BindableProperty p ? view.GetValue(p) : null;
                    if (command.CanExecute(parameter)) command.Execute(parameter);
                    return null;
                }
            return "nothing to hold: " + what;
        }

        // The views of the page on top, hidden ones too, in visual order.
        List<View> Views()
        {
            var top = TextScreen.Chain(app).LastOrDefault();
            return top == null ? new List<View>() : top.Descendants().OfType<View>().ToList();
        }

        static bool Visible(View view)
        {
            for (Element e = view; e != null; e = e.Parent)
                if (e is VisualElement visual && !visual.IsVisible) return false;
            return true;
        }

        static bool Named(View view, string name, string title)
            => string.Equals(view.StyleId, name, StringComparison.OrdinalIgnoreCase)
               || string.Equals(view.AutomationId, name, StringComparison.OrdinalIgnoreCase)
               || !string.IsNullOrEmpty(title) && title.IndexOf(name, StringComparison.OrdinalIgnoreCase) >= 0
               || view.StyleId == null && view.AutomationId == null && string.IsNullOrEmpty(title) && string.Equals(Kind(view), name, StringComparison.OrdinalIgnoreCase);

        // A field with neither name nor placeholder is known by its kind, as the screen shows it.
        static string Kind(View view)
            => view is Editor ? "editor" : view is SearchBar ? "search" : view is Entry ? "entry" : view is DatePicker ? "date" : view is TimePicker ? "time" : view is Picker ? "picker" : null;

        static (string Field, string Value) Split(string rest)
        {
            var at = rest.IndexOf('=');
            return at < 0 ? (rest.Trim(), null) : (rest.Substring(0, at).Trim(), rest.Substring(at + 1).Trim());
        }

        static string Placeholder(View view) => (view as Entry)?.Placeholder ?? (view as Editor)?.Placeholder ?? (view as SearchBar)?.Placeholder;

        InputView Input(string name)
            => Views().OfType<InputView>().Where(Visible).FirstOrDefault(v => Named(v, name, Placeholder(v)));

        // Typing into a field: it takes the focus, gets the text as the keyboard gives it, and loses the focus.
        string TypeInto(string rest)
        {
            var (name, value) = Split(rest);
            var input = Input(name);
            if (input == null) return "no field " + name;
            if (!input.IsEnabled || input.IsReadOnly) return "field " + name + " is read-only";
            var focused = (BindablePropertyKey)typeof(VisualElement).GetField("IsFocusedPropertyKey", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
            var controller = (IElementController)input;
            controller.SetValueFromRenderer(focused, true);
            controller.SetValueFromRenderer(InputView.TextProperty, value ?? "");
            controller.SetValueFromRenderer(focused, false);
            return null;
        }

        // The keyboard's enter key on a field: Completed (and ReturnCommand), or a search bar's search.
        string Enter(string name)
        {
            var input = Input(name);
            if (input is SearchBar search) ((ISearchBarController)search).OnSearchButtonPressed();
            else if (input is Entry entry) ((IEntryController)entry).SendCompleted();
            else return "no field " + name;
            return null;
        }

        // FIELD#N: the N-th picker of that name or kind (from 1, in screen order).
        string Pick(string rest)
        {
            var (name, value) = Split(rest);
            var nth = 1;
            var hash = name.LastIndexOf('#');
            if (hash > 0 && int.TryParse(name.Substring(hash + 1), out var n) && n > 0) { nth = n; name = name.Substring(0, hash).Trim(); }
            var views = Views();
            var view = views.Where(Visible).Concat(views).Distinct().Where(v =>
                v is Picker picker && Named(v, name, picker.Title) || (v is DatePicker || v is TimePicker) && Named(v, name, null)).Skip(nth - 1).FirstOrDefault();
            var controller = (IElementController)view;
            if (view != null && !view.IsEnabled) return "picker " + name + " is disabled";
            switch (view)
            {
                case Picker picker:
                    var index = picker.Items.IndexOf(picker.Items.FirstOrDefault(i => string.Equals(i, value, StringComparison.OrdinalIgnoreCase))
                        ?? picker.Items.FirstOrDefault(i => i.IndexOf(value ?? "", StringComparison.OrdinalIgnoreCase) >= 0));
                    if (index < 0) return "no item " + value + " in " + name;
                    controller.SetValueFromRenderer(Picker.SelectedIndexProperty, index);
                    return null;
                case DatePicker date:
                    if (!DateTime.TryParseExact(value, new[] { "dd/MM/yyyy", "d/M/yyyy", "yyyy-MM-dd" }, CultureInfo.InvariantCulture, DateTimeStyles.None, out var day))
                        return "not a date (dd/MM/yyyy): " + value;
                    controller.SetValueFromRenderer(DatePicker.DateProperty, day);
                    return null;
                case TimePicker time:
                    if (!TimeSpan.TryParseExact(value, new[] { @"h\:mm", @"hh\:mm" }, CultureInfo.InvariantCulture, out var clock))
                        return "not a time (HH:mm): " + value;
                    controller.SetValueFromRenderer(TimePicker.TimeProperty, clock);
                    return null;
            }
            return "no picker " + name;
        }

        // Android's back key: the top modal's own handling, else its pop; else MainPage's (navigation pop, flyout close).
        string Back()
        {
            var main = app?.MainPage;
            var modal = main?.Navigation.ModalStack.LastOrDefault();
            if (modal != null)
            {
                if (!modal.SendBackButtonPressed()) main.Navigation.PopModalAsync();
                return null;
            }
            // An open side menu closes first, as the drawer does.
            var flyout = TextScreen.Chain(app).OfType<FlyoutPage>().FirstOrDefault(f => f.IsPresented);
            if (flyout != null)
            {
                if (!flyout.Flyout.SendBackButtonPressed()) flyout.IsPresented = false;
                return null;
            }
            if (main == null || !main.SendBackButtonPressed()) return "nothing to go back to: Android would close the app";
            return null;
        }

        string Menu()
        {
            var flyout = TextScreen.Chain(app).OfType<FlyoutPage>().FirstOrDefault();
            if (flyout == null) return "no menu on this page";
            flyout.IsPresented = !flyout.IsPresented;
            return null;
        }

        // Pull to refresh on the first (or the named) list that allows it.
        string Refresh(string name)
        {
            foreach (var view in Views().Where(Visible).Where(v => name.Length == 0 || Named(v, name, null)))
            {
                if (view is ListView list && list.IsPullToRefreshEnabled && ((IListViewController)list).RefreshAllowed) { list.BeginRefresh(); return null; }
                if (view is RefreshView refresh && refresh.IsEnabled) { refresh.IsRefreshing = true; return null; }
            }
            return "nothing to refresh";
        }

        // Scrolls the first (or the named) list to its end: each row appears in turn, as the finger scrolls.
        string Scroll(string name)
        {
            foreach (var view in Views().Where(Visible).Where(v => name.Length == 0 || Named(v, name, null)))
            {
                if (view is ListView list)
                {
                    var rows = ((ITemplatedItemsView<Cell>)list).TemplatedItems;
                    var cells = list.IsGroupingEnabled ? Enumerable.Range(0, rows.Count).SelectMany(g => rows.GetGroup(g)) : rows;
                    foreach (var cell in cells.ToList()) ((IListViewController)list).SendCellAppearing(cell);
                    return null;
                }
                if (view is ItemsView items)
                {
                    var count = items.ItemsSource?.Cast<object>().Count() ?? 0;
                    items.SendScrolled(new ItemsViewScrolledEventArgs { FirstVisibleItemIndex = Math.Max(0, count - 1), CenterItemIndex = Math.Max(0, count - 1), LastVisibleItemIndex = Math.Max(0, count - 1) });
                    if (items.RemainingItemsThreshold >= 0) items.SendRemainingItemsThresholdReached();
                    return null;
                }
            }
            return "nothing to scroll";
        }

        // A push received while the app runs: MainActivity's receiver hands its data to the app's
        // OnReceiverMessage (a static event handler of the app's class).
        string Push(string rest)
        {
            var receiver = app?.GetType().GetField("OnReceiverMessage", BindingFlags.Public | BindingFlags.Static)?.GetValue(null) as EventHandler;
            if (receiver == null) return "push: the app takes no pushes";
            var data = new Dictionary<string, string>();
            foreach (var pair in Words(rest))
            {
                var at = pair.IndexOf('=');
                if (at > 0) data[pair.Substring(0, at)] = pair.Substring(at + 1);
            }
            receiver(data, EventArgs.Empty);
            return null;
        }

        // A tapped push notification: the push plug-in's stand-in raises OnNotificationOpened with the data.
        string Notify(string rest)
        {
            var plugin = Type.GetType("Plugin.FirebasePushNotification.CrossFirebasePushNotification, Plugin.FirebasePushNotification");
            var current = plugin?.GetProperty("Current")?.GetValue(null);
            var raise = current?.GetType().GetMethod("RaiseNotificationOpened");
            if (raise == null) return "notify: the push notification stand-in is not available";
            var data = new Dictionary<string, object>();
            foreach (var pair in Words(rest))
            {
                var at = pair.IndexOf('=');
                if (at > 0) data[pair.Substring(0, at)] = pair.Substring(at + 1);
            }
            raise.Invoke(current, new object[] { data });
            return null;
        }

        // key=value words; a value may be quoted to hold spaces: title="Hai từ".
        static IEnumerable<string> Words(string text)
        {
            var word = new StringBuilder();
            var quoted = false;
            foreach (var c in text + " ")
            {
                if (c == '"') quoted = !quoted;
                else if (c == ' ' && !quoted) { if (word.Length > 0) yield return word.ToString(); word.Clear(); }
                else word.Append(c);
            }
        }

        public void Dispose()
        {
            Phone.Device.Screen.Noticed -= Noticed;
            Phone.Device.Screen.Asker = null;
            Loop?.Stop();
        }
    }
}
