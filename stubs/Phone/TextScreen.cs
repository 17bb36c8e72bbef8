// Phone stand-in: the phone's display. What the Android renderers would draw of the page on top is
// written as text in visual order, and every thing a finger can tap gets a number (#N).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Phone
{
    /// <summary>A thing on the screen that a tap reaches.</summary>
    public sealed class Target
    {
        public int Number;
        public string Text;
        public Action Tap;
    }

    sealed class TextScreen
    {
        // Rows realized from item templates, kept so that a row keeps its state between screens, as a
        // renderer keeps its cells.
        static readonly ConditionalWeakTable<View, Dictionary<object, View>> rows = new ConditionalWeakTable<View, Dictionary<object, View>>();

        readonly StringBuilder text = new StringBuilder();
        public readonly List<Target> Targets = new List<Target>();
        public string Text => text.ToString();

        /// <summary>The pages on the way to the one on top: the top modal (or MainPage), then through
        /// flyout (its Flyout while presented, else its Detail), navigation and tabbed pages.</summary>
        public static List<Page> Chain(Application app, bool drawn = true)
        {
            var chain = new List<Page>();
            var page = app?.MainPage?.Navigation.ModalStack.LastOrDefault() ?? app?.MainPage;
            while (page != null)
            {
                chain.Add(page);
                if (page is FlyoutPage flyout) page = drawn && flyout.IsPresented ? flyout.Flyout : flyout.Detail;
                else if (page is IPageContainer<Page> container) page = container.CurrentPage;
                else page = null;
            }
            return chain;
        }

        /// <summary>The pages a phone has on its window: the chain, with a flyout's menu page beside its detail.</summary>
        public static List<Page> Shown(Application app)
        {
            var shown = Chain(app, false);
            foreach (var flyout in shown.OfType<FlyoutPage>().ToList())
                if (flyout.Flyout != null) shown.Insert(shown.IndexOf(flyout) + 1, flyout.Flyout);
            return shown;
        }

        public void Draw(Application app)
        {
            var chain = Chain(app);
            var top = chain.LastOrDefault();
            if (top == null) { Line("(no page)"); return; }
            Line("== " + (string.IsNullOrEmpty(top.Title) ? "" : top.Title + "  ") + "[" + top.GetType().Name + "]");
            if (chain.OfType<FlyoutPage>().Any()) Line("menu: " + (chain.OfType<FlyoutPage>().First().IsPresented ? "open" : "closed"));
            foreach (var tabbed in chain.OfType<TabbedPage>())
                Line("tabs: " + string.Join(" | ", tabbed.Children.Select(tab => (Name: !string.IsNullOrEmpty(tab.Title) ? tab.Title : (tab.IconImageSource as FileImageSource)?.File ?? "[" + tab.GetType().Name + "]", Tab: tab))
                    .Select(t => Number(t.Name, () => tabbed.CurrentPage = t.Tab) + " " + t.Name + (t.Tab == tabbed.CurrentPage ? " (current)" : ""))));
            // The navigation bar's own view (a page's NavigationPage.TitleView), as the bar shows it.
            if (NavigationPage.GetTitleView(top) is View titleView) Walk(titleView);
            var tools = chain.SelectMany(p => p.ToolbarItems).Select(item => (Item: item, Name: !string.IsNullOrEmpty(item.Text) ? item.Text : (item.IconImageSource as FileImageSource)?.File ?? "icon")).ToList();
            if (tools.Count > 0)
                Line("toolbar: " + string.Join(" | ", tools.Select(tool => tool.Item.IsEnabled
                    ? Number(tool.Name, () => ((IMenuItemController)tool.Item).Activate()) + " " + tool.Name
                    : tool.Name + " (disabled)")));
            try { Walk(top); }
            catch (Exception e) { Failure = e; }
        }

        /// <summary>An exception the app's code threw while the page was drawn (a row's template, a binding).</summary>
        public Exception Failure { get; private set; }

        public void Line(string line) => text.AppendLine(line);

        public void Tappable(string line, Action tap) => Line(Number(line, tap) + " " + line);

        string Number(string plain, Action tap) => "#" + Add(plain, tap).Number;

        Target Add(string plain, Action tap)
        {
            var target = new Target { Number = Targets.Count + 1, Text = plain ?? "", Tap = tap };
            Targets.Add(target);
            return target;
        }

        Action beside;

        void Walk(Element element)
        {
            if (element is VisualElement visual && !visual.IsVisible) return;
            if (element is ListView list) { ListRows(list); return; }
            if (element is ItemsView items) { ItemRows(items); return; }
            if (element is Xamarin.Forms.Maps.Map map)
            {
                foreach (var pin in map.Pins.ToList())
                    Tappable("pin " + pin.Label + (string.IsNullOrEmpty(pin.Address) ? "" : ": " + pin.Address), () => pin.SendMarkerClick());
                return;
            }
            if (element is View view && !(element is Label || element is Button || element is ImageButton))
            {
                var tap = TapOf(view);
                // A tappable container that holds a list (a chat page's message area) is drawn as a
                // container, so that the list's rows are drawn.
                if (tap != null && !IsImage(view) && !view.Descendants().Any(d => d is ListView || d is ItemsView)) { Row("", tap, Children(view)); return; }
                // An overlay (a content view) holding a list that takes a tap itself: a finger on its
                // texts beside the list reaches that tap.
                if (tap != null && view is ContentView) { beside = tap; foreach (var child in Children(view)) Walk(child); beside = null; return; }
                if (IsTemplatedList(view)) { TemplatedRows(view); return; }
            }
            if (beside != null && element is Label text && TapOf(text) == null) { Tappable(Readable(text.Text ?? text.FormattedText?.ToString()), beside); return; }
            var token = Token(element);
            if (token != null) { if (token.Length > 0) Line(token); return; }
            foreach (var child in Children(element)) Walk(child);
        }

        /// <summary>One thing's text, or null for a container; tappable things get their number.</summary>
        string Token(Element element)
        {
            switch (element)
            {
                case Label label:
                    {
                        var text = Readable(label.Text ?? label.FormattedText?.ToString() ?? "");
                        var tap = TapOf(label);
                        return tap != null ? Number(text, tap) + " " + text : text;
                    }
                case Button button:
                    {
                        var text = Readable(button.Text);
                        return button.IsEnabled
                            ? Number(text, () => { var c = (IButtonController)button; c.SendPressed(); c.SendReleased(); c.SendClicked(); }) + " [" + text + "]"
                            : "[" + text + "] (disabled)";
                    }
                case ImageButton imageButton:
                    return imageButton.IsEnabled
                        ? Number(NameOf(imageButton), () => { var c = (IButtonController)imageButton; c.SendPressed(); c.SendReleased(); c.SendClicked(); }) + " [" + NameOf(imageButton) + "]"
                        : "[" + NameOf(imageButton) + "] (disabled)";
                case InputView input:
                    {
                        var kind = input is SearchBar ? "search" : input is Editor ? "editor" : "entry";
                        var value = input.Text ?? "";
                        if (input is Entry entry && entry.IsPassword) value = new string('*', value.Length);
                        return Field(kind, input, (input as Entry)?.Placeholder ?? (input as Editor)?.Placeholder ?? (input as SearchBar)?.Placeholder) + (value.Length > 0 ? value : "_")
                            + (input.IsReadOnly || !input.IsEnabled ? " (read-only)" : "");
                    }
                case Picker picker:
                    {
                        // Up to twelve choices are written beside the selected one, with the total
                        // when there are more. An Android picker shows only its selected item
                        // until it is tapped, and then its dialog lists every choice.
                        var items = picker.Items.Take(12).ToList();
                        return Field("picker", picker, picker.Title) + (picker.SelectedIndex >= 0 && picker.SelectedIndex < picker.Items.Count ? picker.Items[picker.SelectedIndex] : "_")
                            + "  [" + string.Join(" | ", items) + (picker.Items.Count > items.Count ? " | ... " + picker.Items.Count + " in all" : "") + "]";
                    }
                case DatePicker date:
                    // An empty or "d" format gives a fixed dd/MM/yyyy here, whatever the culture.
                    // Xamarin.Forms formats "d" with the current culture's short date pattern.
                    return Field("date", date, null) + date.Date.ToString(string.IsNullOrEmpty(date.Format) || date.Format == "d" ? "dd/MM/yyyy" : date.Format);
                case TimePicker time:
                    // In the same way, an empty or "t" format gives a fixed 24-hour HH:mm.
                    // Xamarin.Forms would use the current culture's short time pattern.
                    return Field("time", time, null) + DateTime.Today.Add(time.Time).ToString(string.IsNullOrEmpty(time.Format) || time.Format == "t" ? "HH:mm" : time.Format);
                case Switch toggle:
                    return Number(NameOf(toggle), () => toggle.IsToggled = !toggle.IsToggled) + " " + Field("switch", toggle, null) + (toggle.IsToggled ? "on" : "off");
                case CheckBox check:
                    return Number(NameOf(check), () => check.IsChecked = !check.IsChecked) + " " + Field("check", check, null) + (check.IsChecked ? "on" : "off");
                case RadioButton radio:
                    return Number(radio.Content?.ToString(), () => radio.IsChecked = true) + " radio " + radio.Content + ": " + (radio.IsChecked ? "on" : "off");
                case ActivityIndicator busy:
                    return busy.IsRunning ? "(loading)" : "";
                case WebView web:
                    return "web: " + ((web.Source as UrlWebViewSource)?.Url ?? "(html)") + (WebViews.TextOf(web) is string page ? "\n" + page : "");
                case View view when IsImage(view):
                    {
                        var tap = TapOf(view);
                        return tap != null ? Number(NameOf(view), tap) + " image " + NameOf(view) : "";
                    }
            }
            return null;
        }

        // An icon font's glyph (a private-use character) is written as icon-XXXX.
        static string Readable(string text)
            => text == null ? "" : string.Concat(text.Select(c => c >= '\uE000' && c <= '\uF8FF' ? "icon-" + ((int)c).ToString("x4") : c.ToString()));

        static string Field(string kind, View view, string placeholder)
        {
            var name = view.StyleId ?? view.AutomationId;
            return kind + (name != null ? " " + name : "") + (!string.IsNullOrEmpty(placeholder) ? " (" + placeholder + ")" : "") + ": ";
        }

        /// <summary>A row or a tappable container on one line: its number, then its texts.</summary>
        void Row(string indent, Action tap, IEnumerable<Element> parts, IEnumerable<string> extra = null)
        {
            var target = tap != null ? Add("", tap) : null;
            var display = new List<string>();
            var plain = new List<string>();
            foreach (var part in parts) Inline(part, display, plain);
            if (extra != null) display.AddRange(extra);
            if (target != null) target.Text = string.Join(" | ", plain);
            if (target == null && display.Count == 0) return;
            Line(indent + (target != null ? "#" + target.Number + " " : "") + string.Join(" | ", display));
        }

        void Inline(Element element, List<string> display, List<string> plain)
        {
            if (element == null || element is VisualElement visual && !visual.IsVisible) return;
            if (element is View view && !(element is Label || element is Button || element is ImageButton) && !IsImage(view))
            {
                var tap = TapOf(view);
                if (tap != null)
                {
                    var target = Add("", tap);
                    var innerDisplay = new List<string>();
                    var innerPlain = new List<string>();
                    foreach (var child in Children(element)) Inline(child, innerDisplay, innerPlain);
                    target.Text = string.Join(" | ", innerPlain);
                    display.Add("#" + target.Number + " " + string.Join(" | ", innerDisplay));
                    plain.AddRange(innerPlain);
                    return;
                }
            }
            var before = Targets.Count;
            var token = Token(element);
            if (token != null)
            {
                if (token.Length == 0) return;
                display.Add(token);
                plain.Add(Targets.Count > before ? Targets[before].Text : token);
                return;
            }
            foreach (var child in Children(element)) Inline(child, display, plain);
        }

        void ListRows(ListView list)
        {
            var controller = (IListViewController)list;
            if (controller.HeaderElement != null) Walk(controller.HeaderElement);
            var templated = ((ITemplatedItemsView<Cell>)list).TemplatedItems;
            if (list.IsGroupingEnabled)
                for (int g = 0; g < templated.Count; g++)
                {
                    var group = templated.GetGroup(g);
                    Line("-- " + CellText(group.HeaderContent) + " --");
                    for (int i = 0; i < group.Count; i++)
                    {
                        int gi = g, ii = i;
                        var cell = group[i];
                        CellRow(cell, () => controller.NotifyRowTapped(gi, ii, cell), list.SelectedItem);
                    }
                }
            else
                for (int i = 0; i < templated.Count; i++)
                {
                    int ii = i;
                    var cell = templated[i];
                    CellRow(cell, () => controller.NotifyRowTapped(ii, cell), list.SelectedItem);
                }
            if (controller.FooterElement != null) Walk(controller.FooterElement);
        }

        // Rows already drawn: a list tells its page of a row's appearance once, as a list on a phone
        // does when the row scrolls into view.
        static readonly ConditionalWeakTable<Cell, object> appeared = new ConditionalWeakTable<Cell, object>();

        void CellRow(Cell cell, Action tap, object selected)
        {
            // A cell is reported as appearing only once here, and disappearing is never sent. On a
            // phone, a row raises ItemDisappearing when it scrolls off and raises ItemAppearing
            // again when it comes back.
            if (!appeared.TryGetValue(cell, out _) && cell.Parent is ListView list)
            {
                appeared.Add(cell, null);
                ((IListViewController)list).SendCellAppearing(cell);
            }
            // Context actions are numbered and written on the row itself, so a single tap runs
            // one. On Android they appear only after a long press on the row.
            var actions = cell.ContextActions.Select(item => Number(item.Text, () => ((IMenuItemController)item).Activate()) + " ⋮" + item.Text).ToList();
            if (selected != null && Equals(selected, cell.BindingContext)) actions.Add("(selected)");
            if (cell is ViewCell viewCell)
            {
                if (viewCell.View == null || !viewCell.View.IsVisible) return;
                RowOf(viewCell.View, cell.IsEnabled ? tap : null, actions);
                return;
            }
            var line = CellText(cell);
            Line("  " + (cell.IsEnabled ? Number(line, tap) + " " : "") + line + string.Concat(actions.Select(a => " | " + a)));
        }

        static string CellText(Cell cell)
        {
            switch (cell)
            {
                case TextCell textCell: return textCell.Text + (string.IsNullOrEmpty(textCell.Detail) ? "" : " | " + textCell.Detail);
                case SwitchCell switchCell: return switchCell.Text + ": " + (switchCell.On ? "on" : "off");
                case EntryCell entryCell: return entryCell.Label + ": " + entryCell.Text;
                case ViewCell viewCell: return string.Join(" | ", viewCell.View?.Descendants().OfType<Label>().Select(l => l.Text) ?? Enumerable.Empty<string>());
                default: return cell?.ToString() ?? "";
            }
        }

        void ItemRows(ItemsView items)
        {
            var structured = items as StructuredItemsView;
            if (structured?.Header != null) Part(items, structured.Header, structured.HeaderTemplate);
            var source = items.ItemsSource?.Cast<object>().ToList() ?? new List<object>();
            if (source.Count == 0 && items.EmptyView != null) Part(items, items.EmptyView, items.EmptyViewTemplate);
            var grouped = items is GroupableItemsView groupable && groupable.IsGrouped ? groupable : null;
            // Every item is realized and drawn here, however long the list is, so each row's
            // template and bindings run on the first draw. A CollectionView on a phone creates
            // views only for the rows in or near view.
            foreach (var item in source)
            {
                if (grouped != null)
                {
                    if (grouped.GroupHeaderTemplate != null) Row("", null, new[] { Realize(items, grouped.GroupHeaderTemplate, item) });
                    foreach (var inner in (item as IEnumerable)?.Cast<object>() ?? Enumerable.Empty<object>()) ItemRow(items, inner);
                }
                else ItemRow(items, item);
            }
            if (structured?.Footer != null) Part(items, structured.Footer, structured.FooterTemplate);
        }

        void ItemRow(ItemsView items, object item)
        {
            Action tap = null;
            if (items is SelectableItemsView selectable && selectable.SelectionMode != SelectionMode.None)
                tap = () =>
                {
                    if (selectable.SelectionMode == SelectionMode.Single) selectable.SelectedItem = item;
                    else if (selectable.SelectedItems.Contains(item)) selectable.SelectedItems.Remove(item);
                    else selectable.SelectedItems.Add(item);
                };
            var selected = items is SelectableItemsView chosen && (Equals(chosen.SelectedItem, item) || chosen.SelectedItems?.Contains(item) == true)
                ? new[] { "(selected)" } : null;
            if (items.ItemTemplate == null) { Line("  " + (tap != null ? Number(item?.ToString(), tap) + " " : "") + item + (selected != null ? " | (selected)" : "")); return; }
            RowOf(Realize(items, items.ItemTemplate, item), tap, selected);
        }

        // A row whose whole content takes the tap itself (a tap gesture on the row's root): that is the
        // row's tap, as the finger on the row reaches the content first.
        void RowOf(View view, Action tap, IEnumerable<string> extra)
        {
            var root = view;
            while (root is Layout && TapOf(root) == null && Children(root).OfType<View>().Count(v => v.IsVisible) == 1)
                root = Children(root).OfType<View>().First(v => v.IsVisible);
            var own = root is Layout ? TapOf(root) : null;
            if (own != null) Row("  ", own, Children(root), extra);
            else Row("  ", tap, new[] { view }, extra);
        }

        void Part(ItemsView items, object part, DataTemplate template)
        {
            if (part is View view) Walk(view);
            else if (template != null) Walk(Realize(items, template, part));
            else Line(part.ToString());
        }

        static bool IsTemplatedList(View view)
            => view.GetType().GetProperty("ItemsSource")?.GetValue(view) is IEnumerable
               && view.GetType().GetProperty("ItemTemplate")?.GetValue(view) is DataTemplate
               && Children(view).Count == 0;

        // A list drawn by its own renderer (Syncfusion's and the like): each row from its template.
        void TemplatedRows(View view)
        {
            var template = (DataTemplate)view.GetType().GetProperty("ItemTemplate").GetValue(view);
            foreach (var item in ((IEnumerable)view.GetType().GetProperty("ItemsSource").GetValue(view)).Cast<object>())
                Row("  ", null, new[] { Realize(view, template, item) });
        }

        static View Realize(View container, DataTemplate template, object item)
        {
            var made = rows.GetOrCreateValue(container);
            if (made.TryGetValue(item ?? container, out var view)) return view;
            var content = template.SelectDataTemplate(item, container).CreateContent();
            view = content as View ?? (content as ViewCell)?.View;
            if (view == null) return null;
            view.BindingContext = item;
            if (container is ItemsView items) items.AddLogicalChild(view);
            else view.Parent = container;
            made[item ?? container] = view;
            return view;
        }

        static IReadOnlyList<Element> Children(Element element)
        {
            IReadOnlyList<Element> children = ((IElementController)element).LogicalChildren;
            if (element is Grid)
                children = children.Where((c, i) => !children.Skip(i + 1).Any(s => Covers(s, c)))
                    .Select((c, i) => (c, i)).OrderBy(x => Grid.GetRow(x.c)).ThenBy(x => Grid.GetColumn(x.c)).ThenBy(x => x.i).Select(x => x.c).ToList();
            return children;
        }

        /// <summary>A later child of a grid, shown and filling the same cells with an opaque background
        /// (its own or its scroll or content view's), is drawn over the earlier one, which is not seen.</summary>
        static bool Covers(Element later, Element child) => later is View s && s.IsVisible && child is View c
            && Grid.GetRow(s) <= Grid.GetRow(c) && Grid.GetRow(s) + Grid.GetRowSpan(s) >= Grid.GetRow(c) + Grid.GetRowSpan(c)
            && Grid.GetColumn(s) <= Grid.GetColumn(c) && Grid.GetColumn(s) + Grid.GetColumnSpan(s) >= Grid.GetColumn(c) + Grid.GetColumnSpan(c)
            && s.HorizontalOptions.Alignment == LayoutAlignment.Fill && s.VerticalOptions.Alignment == LayoutAlignment.Fill && Opaque(s);

        static bool Opaque(View view) => view != null && (view.BackgroundColor.A >= 1
            || view is ScrollView scroll && Opaque(scroll.Content) || view is ContentView content && Opaque(content.Content));

        static bool IsImage(View view) => view is Image || view.GetType().GetProperty("Source")?.PropertyType == typeof(ImageSource);

        /// <summary>A view's name on the screen: AutomationId, x:Name, else its image's file name.</summary>
        public static string NameOf(View view)
        {
            if (!string.IsNullOrEmpty(view.AutomationId)) return view.AutomationId;
            if (!string.IsNullOrEmpty(view.StyleId)) return view.StyleId;
            switch (view.GetType().GetProperty("Source")?.GetValue(view))
            {
                case FileImageSource file: return file.File;
                case UriImageSource uri: return uri.Uri?.Segments.LastOrDefault() ?? "image";
                case null: return view is Switch || view is CheckBox ? "" : "image";
                default: return "image";
            }
        }

        /// <summary>What a tap on the view does: its tap gesture recognizers, or a tap effect's command
        /// (an effect's attached TappedCommand, as the effect's Android side would run it).</summary>
        public static Action TapOf(View view)
        {
            var tap = view.GestureRecognizers.OfType<TapGestureRecognizer>().OrderBy(g => g.NumberOfTapsRequired).FirstOrDefault();
            if (tap != null) return () => tap.SendTapped(view);
            foreach (var effect in view.Effects)
            {
                var property = effect.GetType().GetField("TappedCommandProperty")?.GetValue(null) as BindableProperty;
                if (property == null || !(view.GetValue(property) is ICommand command)) continue;
                var parameter = effect.GetType().GetField("TappedCommandParameterProperty")?.GetValue(null) as BindableProperty;
                return () =>
                {
                    var value = parameter != null ? view.GetValue(parameter) : null;
                    if (command.CanExecute(value)) command.Execute(value);
                };
            }
            return null;
        }
    }
}
