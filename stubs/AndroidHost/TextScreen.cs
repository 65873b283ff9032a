// The screen stand-in: prints the page on top, its visible elements and list rows, and any open
// dialog or notice, and carries out the user's commands the way a finger on the device would.
using System;
using System.Collections;
using System.Collections.Generic;
using DiagnosticListener = System.Diagnostics.DiagnosticListener;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Threading;
using Android.App;
using Android.OS;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace AndroidHost
{
    public class TextScreen
    {
        readonly Activity _activity;
        readonly List<Item> _items = new List<Item>();
        int _httpInFlight;
        VisualElement _focused;
        readonly HashSet<VisualElement> _shown = new HashSet<VisualElement>();

        class Item
        {
            public string Text;
            public Element Element;
            public ListView List;
            public int Row;
            public Cell Cell;
        }

        public Activity Activity => _activity;

        public TextScreen(Activity activity)
        {
            _activity = activity;
            DiagnosticListener.AllListeners.Subscribe(new Observer<DiagnosticListener>(listener =>
            {
                if (listener.Name == "HttpHandlerDiagnosticListener")
                {
                    listener.Subscribe(new Observer<KeyValuePair<string, object>>(e =>
                    {
                        if (e.Key.EndsWith(".Start"))
                        {
                            Interlocked.Increment(ref _httpInFlight);
                        }
                        else if (e.Key.EndsWith(".Stop"))
                        {
                            Interlocked.Decrement(ref _httpInFlight);
                        }
                    }));
                }
            }));
        }

        /// <summary>Pumps the main loop until the app has been idle, with no request out, for a while.</summary>
        public void Settle()
        {
            var quiet = TimeSpan.FromMilliseconds(int.TryParse(Environment.GetEnvironmentVariable("SCREEN_SETTLE_MS"), out var ms) ? ms : 400);
            var end = DateTime.UtcNow.AddSeconds(30);
            do
            {
                Looper.MainLooper.RunUntilIdle(quiet, end - DateTime.UtcNow);
            }
            while (_httpInFlight > 0 && DateTime.UtcNow < end);
        }

        public string Run(string command)
        {
            string message = null;
            Looper.MainLooper.Post(() => message = Execute(command));
            Settle();
            return (message == null ? "" : "! " + message + "\n") + Render();
        }

        string Execute(string command)
        {
            var verb = command.Split(' ')[0].ToLowerInvariant();
            var rest = command.Substring(verb.Length).Trim();
            var parts = rest.Split(new[] { '=' }, 2);
            var target = parts[0].Trim();
            var value = parts.Length > 1 ? parts[1].Trim() : null;
            switch (verb)
            {
                case "tap":
                    return Tap(target);
                case "type":
                    return Type(target, value ?? "");
                case "done":
                    (_focused as Entry)?.SendCompleted();
                    Focus(null);
                    return null;
                case "pick":
                    return Pick(target, value);
                case "toggle":
                    return Toggle(target);
                case "answer":
                    return Stubs.Screen.Answer(target) ? null : "no open dialog has the answer " + target;
                case "back":
                    _activity.OnBackPressed();
                    return null;
                case "wait":
                    var until = DateTime.UtcNow.AddSeconds(double.Parse(target, CultureInfo.InvariantCulture));
                    Looper.MainLooper.Post(() => Looper.MainLooper.RunUntilIdle(until - DateTime.UtcNow, until - DateTime.UtcNow));
                    return null;
                case "background":
                    _activity.PerformSaveInstanceState(new Bundle());
                    // Backgrounding here only saves state and then resumes. The pause and stop
                    // callbacks that Android runs when an app leaves the screen are never called,
                    // nor are the restart and start callbacks it runs on return.
                    Looper.MainLooper.Post(_activity.PerformResume);
                    return null;
                default:
                    return "unknown command: " + verb;
            }
        }

        #region Finding what the user means

        Item Find(string target, Func<Item, bool> kind = null)
        {
            Render();
            var candidates = _items.Where(i => kind == null || kind(i)).ToList();
            if (target.StartsWith("#") && int.TryParse(target.Substring(1), out var number))
            {
                return candidates.FirstOrDefault(i => _items.IndexOf(i) + 1 == number);
            }
            return candidates.FirstOrDefault(i => string.Equals(i.Text, target, StringComparison.OrdinalIgnoreCase))
                ?? candidates.FirstOrDefault(i => Words(i.Text).Contains(target, StringComparer.OrdinalIgnoreCase))
                ?? candidates.FirstOrDefault(i => i.Text?.IndexOf(target, StringComparison.OrdinalIgnoreCase) >= 0);
        }

        static IEnumerable<string> Words(string text) => (text ?? "").Trim('[', ']', '<', '>', '(', ')').Split(new[] { ": ", " | " }, StringSplitOptions.None);

        string Tap(string target)
        {
            var page = TopPage(out var tabs);
            var tab = tabs?.Children.FirstOrDefault(c => string.Equals(c.Title, target, StringComparison.OrdinalIgnoreCase));
            if (tab != null)
            {
                tabs.CurrentPage = tab;
                return null;
            }
            var item = Find(target);
            if (item == null)
            {
                return "nothing on the screen reads " + target;
            }
            if (item.List != null)
            {
                item.List.NotifyRowTapped(item.Row, item.Cell);
                return null;
            }
            for (var element = item.Element; element != null; element = element.Parent)
            {
                if (element is Button button)
                {
                    if (!button.IsEnabled)
                    {
                        return "the button is disabled";
                    }
                    ((IButtonController)button).SendClicked();
                    return null;
                }
                var tap = (element as View)?.GestureRecognizers.OfType<TapGestureRecognizer>().FirstOrDefault();
                if (tap != null)
                {
                    tap.SendTapped((View)element);
                    return null;
                }
            }
            return target + " does not answer a tap";
        }

        /// <summary>Moves the focus, as a finger on another field or the keyboard's Done does.</summary>
        void Focus(VisualElement element)
        {
            if (_focused != null && _focused != element)
            {
                ((IVisualElementController)_focused).SetValueFromRenderer(VisualElement.IsFocusedPropertyKey, false);
            }
            _focused = element;
            if (element != null)
            {
                ((IVisualElementController)element).SetValueFromRenderer(VisualElement.IsFocusedPropertyKey, true);
            }
        }

        string Type(string target, string text)
        {
            var item = Find(target, i => i.Element is InputView);
            if (item == null)
            {
                return "no entry reads " + target;
            }
            var input = (InputView)item.Element;
            Focus(input);
            // The whole text lands in one assignment, so TextChanged fires once with the final
            // value. It is set even on a disabled entry. Typing on an Android keyboard instead
            // changes the text a key at a time, and only where the field accepts input.
            input.Text = text;
            return null;
        }

        string Pick(string target, string value)
        {
            var item = Find(target, i => i.Element is Picker || i.Element is DatePicker || i.Element is TimePicker);
            if (item == null || value == null)
            {
                return "no picker reads " + target;
            }
            var element = (VisualElement)item.Element;
            Focus(element);
            switch (element)
            {
                case Picker picker:
                    var index = picker.Items.IndexOf(picker.Items.FirstOrDefault(i => string.Equals(i, value, StringComparison.OrdinalIgnoreCase)));
                    if (index < 0)
                    {
                        Focus(null);
                        return "the picker has no " + value;
                    }
                    picker.SelectedIndex = index;
                    break;
                case DatePicker datePicker:
                    datePicker.Date = DateTime.Parse(value, CultureInfo.InvariantCulture);
                    break;
                case TimePicker timePicker:
                    timePicker.Time = TimeSpan.Parse(value, CultureInfo.InvariantCulture);
                    break;
            }
            Focus(null);
            return null;
        }

        string Toggle(string target)
        {
            var item = Find(target);
            var index = item == null ? -1 : _items.IndexOf(item);
            var toggle = _items.Skip(Math.Max(index, 0)).FirstOrDefault(i => i.Element is Switch);
            if (item == null || toggle == null)
            {
                return "no switch at " + target;
            }
            var view = (Switch)toggle.Element;
            // The switch flips by setting IsToggled, with no touch on the control, so it flips
            // even when the Switch is disabled, which a finger on the device could not do.
            view.IsToggled = !view.IsToggled;
            return null;
        }

        #endregion

        #region Printing

        Page TopPage(out TabbedPage tabs)
        {
            tabs = null;
            var main = Xamarin.Forms.Application.Current?.MainPage;
            Page page = main?.Navigation.ModalStack.LastOrDefault() ?? main;
            while (page is IPageContainer<Page> container && !(page is TabbedPage))
            {
                page = container.CurrentPage;
            }
            if (page is TabbedPage tabbed)
            {
                tabs = tabbed;
                page = tabbed.CurrentPage;
            }
            return page;
        }

        public string Render()
        {
            _items.Clear();
            var output = new StringBuilder();
            var page = TopPage(out var tabs);
            output.AppendLine("==== " + (string.IsNullOrEmpty(page?.Title) ? page?.GetType().Name : page.Title) + " ====");
            var window = _activity.Window;
            output.AppendLine("status bar: " + (window.LightStatusBar ? "light" : "dark") + ((window.Flags & Android.Views.WindowManagerFlags.Fullscreen) != 0 ? ", hidden" : ""));
            if (tabs != null)
            {
                output.AppendLine("tabs: " + string.Join("  ", tabs.Children.Select(c => c == tabs.CurrentPage ? "[" + c.Title + "]" : c.Title)));
            }
            if (page != null)
            {
                Walk(page, output);
            }
            foreach (var notice in Stubs.Screen.TakeNotices())
            {
                output.AppendLine(notice);
            }
            var dialog = Stubs.Screen.OpenDialog;
            if (dialog != null)
            {
                output.AppendLine(dialog.Text + "  answers: " + string.Join(" / ", dialog.Choices));
            }
            return output.ToString().TrimEnd('\n');
        }

        void Add(StringBuilder output, string text, Element element, ListView list = null, int row = 0, Cell cell = null)
        {
            if (string.IsNullOrWhiteSpace(text))
            {
                return;
            }
            _items.Add(new Item { Text = text, Element = element, List = list, Row = row, Cell = cell });
            output.AppendLine($"{_items.Count,3}. {text}");
        }

        void Walk(Element element, StringBuilder output)
        {
            if (element is VisualElement visual && !visual.IsVisible)
            {
                return;
            }
            if (element is VisualElement shown && _shown.Add(shown))
            {
                // As a renderer does: the app's Focus() and Unfocus() calls move the focus.
                shown.FocusChangeRequested += (sender, e) =>
                {
                    Focus(e.Focus ? shown : _focused == shown ? null : _focused);
                    // Every focus request is granted here, whereas on Android a view that cannot
                    // take focus, such as a disabled one, refuses it and the request fails.
                    e.Result = true;
                };
            }
            switch (element)
            {
                case Label label:
                    Add(output, label.FormattedText?.ToString() ?? label.Text, label);
                    return;
                case Button button:
                    Add(output, "[" + (button.Text ?? (button.ImageSource as FileImageSource)?.File) + "]", button);
                    return;
                case Entry entry:
                    Add(output, $"<{entry.Placeholder}: {entry.Text}>", entry);
                    return;
                case Editor editor:
                    Add(output, $"<editor: {editor.Text}>", editor);
                    return;
                case Picker picker:
                    Add(output, $"(picker {picker.Title}: {picker.SelectedItem}) of " + string.Join(", ", picker.Items), picker);
                    return;
                case DatePicker datePicker:
                    Add(output, "(date " + datePicker.Date.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture) + ")", datePicker);
                    return;
                case TimePicker timePicker:
                    Add(output, "(time " + timePicker.Time.ToString(@"hh\:mm", CultureInfo.InvariantCulture) + ")", timePicker);
                    return;
                case Switch toggle:
                    Add(output, "(switch " + (toggle.IsToggled ? "on" : "off") + ")", toggle);
                    return;
                case Image image:
                    Add(output, "(image " + (image.Source as FileImageSource)?.File + ")", image);
                    return;
                case ListView list:
                    var cells = ((ITemplatedItemsView<Cell>)list).TemplatedItems;
                    // Every row of the list is printed and can be tapped however long the list is,
                    // while a device shows only the rows that fit on the screen and the rest must
                    // be scrolled to.
                    for (var i = 0; i < cells.Count; i++)
                    {
                        var cell = cells[i];
                        var rowOutput = new StringBuilder();
                        var before = _items.Count;
                        if (cell is TextCell textCell)
                        {
                            rowOutput.Append(textCell.Text);
                        }
                        else if (cell is ViewCell viewCell)
                        {
                            Walk(viewCell.View, new StringBuilder());
                            rowOutput.Append(string.Join(" | ", _items.Skip(before).Select(x => x.Text)));
                            _items.RemoveRange(before, _items.Count - before);
                        }
                        Add(output, "row: " + rowOutput, list, list, i, cell);
                    }
                    return;
            }
            foreach (var child in ((IElementController)element).LogicalChildren)
            {
                Walk(child, output);
            }
        }

        #endregion

        class Observer<T> : IObserver<T>
        {
            readonly Action<T> _onNext;

            public Observer(Action<T> onNext)
            {
                _onNext = onNext;
            }

            public void OnCompleted()
            {
            }

            public void OnError(Exception error)
            {
            }

            public void OnNext(T value) => _onNext(value);
        }
    }
}
