/*
 * Stand-in for the phone's part of a Xamarin.Forms app: it starts the app on the main thread and
 * shows the current page as text instead of drawing it. Every text, button, switch, entry, list
 * row, picture and web view that is visible is printed; the ones a user can touch get a number.
 * Typed lines are the user's input: a number taps, "type N text" types into entry N (\n starts
 * a new line), "back", "sleep", "resume", "quit". Alerts and action sheets are shown alone until
 * answered; notifications are listed below the page.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using CarouselView.FormsPlugin.Abstractions;
using SkiaSharp;
using SkiaSharp.Views.Forms;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace FormsHost
{
    public static class Host
    {
        class Item
        {
            public string Text;
            public Action Tap;
            public Action<string> Type;
        }

        /// <summary>
        /// What a list shows: how many rows, and the views made for its items.
        /// </summary>
        class Rows
        {
            public int Shown = 8;
            public Dictionary<object, object> Views = new Dictionary<object, object>();
        }

        class Dialog
        {
            public string Title, Message;
            public List<(string text, Action answer)> Buttons = new List<(string, Action)>();
        }

        static readonly object subscriber = new object();
        static readonly List<Dialog> dialogs = new List<Dialog>();
        static readonly List<(string text, Action tap)> notifications = new List<(string, Action)>();
        static readonly ConditionalWeakTable<object, object> seen = new ConditionalWeakTable<object, object>();
        static readonly HashSet<Element> captioned = new HashSet<Element>();
        static readonly ConditionalWeakTable<View, Rows> lists = new ConditionalWeakTable<View, Rows>();
        static List<Item> items = new List<Item>();
        static Page shownPage;
        static string printed;
        static DateTime rendered;

        public static MainLoop Loop { get; private set; }
        public static Application App { get; private set; }

        /// <summary>
        /// Glyph names of the app's icon font, shown instead of the glyphs.
        /// </summary>
        public static IDictionary<string, string> IconNames { get; set; } = new Dictionary<string, string>();

        public static double Width => Xamarin.Essentials.DeviceDisplay.MainDisplayInfo.Width / Xamarin.Essentials.DeviceDisplay.MainDisplayInfo.Density;
        public static double Height => Xamarin.Essentials.DeviceDisplay.MainDisplayInfo.Height / Xamarin.Essentials.DeviceDisplay.MainDisplayInfo.Density;

        public static void Init()
        {
            Loop = new MainLoop { AfterEach = ShowPage };
            Device.PlatformServices = new PlatformServices(Loop);
            Device.Info = new ScreenInfo();
            DependencyService.Register<ISystemResourcesProvider, SystemResources>();
            MessagingCenter.Subscribe<Page, AlertArguments>(subscriber, Page.AlertSignalName, (page, a) =>
            {
                var d = new Dialog { Title = a.Title, Message = a.Message };
                if (a.Accept != null)
                    d.Buttons.Add((a.Accept, () => a.SetResult(true)));
                d.Buttons.Add((a.Cancel, () => a.SetResult(false)));
                dialogs.Add(d);
            });
            MessagingCenter.Subscribe<Page, ActionSheetArguments>(subscriber, Page.ActionSheetSignalName, (page, a) =>
            {
                var d = new Dialog { Title = a.Title };
                foreach (var b in new[] { a.Destruction }.Concat(a.Buttons ?? new string[0]).Concat(new[] { a.Cancel }).Where(b => b != null))
                    d.Buttons.Add((b, () => a.SetResult(b)));
                dialogs.Add(d);
            });
        }

        /// <summary>
        /// Creates the app on the main thread and starts it, as the phone does.
        /// </summary>
        public static void Start(Func<Application> create) => Loop.Invoke(() =>
        {
            App = create();
            App.SendStart();
        });

        /// <summary>
        /// Shows a notification; a tap on it runs onTap.
        /// </summary>
        public static void Notify(string title, string message, Action onTap) => Loop.Enqueue(() => notifications.Add((title + ": " + message, onTap)));

        /// <summary>
        /// The console: reads the user's lines and prints the screen whenever it has changed and
        /// the app has settled.
        /// </summary>
        public static void Run()
        {
            var reader = new Thread(() =>
            {
                string line;
                while ((line = Console.ReadLine()) != null)
                    Input(line);
                Environment.Exit(0);
            }) { IsBackground = true };
            reader.Start();
            while (true)
            {
                Thread.Sleep(100);
                // The screen prints only after 300 ms without main-loop work, so a state a phone
                // would show briefly before the next change is never printed.
                if (Loop.Idle && Loop.LastWork > rendered && DateTime.Now - Loop.LastWork > TimeSpan.FromMilliseconds(300))
                    Print(false);
            }
        }

        public static void Print(bool always)
        {
            string screen = Loop.Invoke(Render);
            rendered = DateTime.Now;
            lock (subscriber)
            {
                if (always || screen != printed)
                    Console.WriteLine(screen);
                printed = screen;
            }
        }

        /// <summary>
        /// Runs one line of user input on the main thread.
        /// </summary>
        public static void Input(string line)
        {
            line = line.Trim();
            if (line == "")
            {
                Print(true);
                return;
            }
            if (line == "quit")
                Environment.Exit(0);
            Loop.Enqueue(() =>
            {
                var m = Regex.Match(line, @"^(\d+)(?:\*(\d+))?$");
                var t = Regex.Match(line, @"^type (\d+) ?(.*)$");
                if (m.Success && Number(m.Groups[1].Value)?.Tap is Action tap)
                {
                    for (int i = m.Groups[2].Success ? int.Parse(m.Groups[2].Value) : 1; i > 0; i--)
                        tap();
                }
                else if (t.Success && Number(t.Groups[1].Value)?.Type is Action<string> type)
                    type(t.Groups[2].Value.Replace("\\n", "\n"));
                else if (line == "back")
                {
                    if (dialogs.Count > 0)
                        Answer(dialogs[0], dialogs[0].Buttons.Last().answer);
                    else
                        App.MainPage.SendBackButtonPressed();
                }
                else if (line == "sleep")
                    App.SendSleep();
                else if (line == "resume")
                    App.SendResume();
                else
                    Console.WriteLine("[host] no such input: " + line);
            });
        }

        static Item Number(string n)
        {
            int i = int.Parse(n) - 1;
            return i >= 0 && i < items.Count ? items[i] : null;
        }

        static void Answer(Dialog d, Action answer)
        {
            dialogs.Remove(d);
            answer();
        }

        public static Page CurrentPage
        {
            get
            {
                Page page = App?.MainPage;
                if (page == null)
                    return null;
                if (page.Navigation.ModalStack.Count > 0)
                    page = page.Navigation.ModalStack.Last();
                while (page is NavigationPage nav && nav.CurrentPage != null)
                    page = nav.CurrentPage;
                return page;
            }
        }

        /// <summary>
        /// Tells pages that they appear or disappear and lets them reach the screen.
        /// </summary>
        static void ShowPage()
        {
            Page main = App?.MainPage;
            if (main == null)
                return;
            foreach (var p in new[] { main }.Concat(main.Navigation.NavigationStack).Concat(main.Navigation.ModalStack))
                if (!p.IsPlatformEnabled)
                    p.IsPlatformEnabled = true;
            if (main is INavigationPageController nav && !seen.TryGetValue(main, out _))
            {
                seen.Add(main, main);
                nav.PushRequested += Transition;
                nav.PopRequested += Transition;
                nav.PopToRootRequested += Transition;
            }
            Page page = CurrentPage;
            if (page != shownPage)
            {
                var old = shownPage;
                shownPage = page;
                old?.SendDisappearing();
                page.SendAppearing();
            }
        }

        /// <summary>
        /// A push or pop ends as its transition does on a phone: after the work already queued on
        /// the main thread has run.
        /// </summary>
        static void Transition(object sender, NavigationRequestedEventArgs e)
        {
            var done = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);
            Loop.Enqueue(() => done.SetResult(true));
            e.Task = done.Task;
        }

        /// <summary>
        /// Shows the current page and sizes it to the screen.
        /// </summary>
        static void Sync()
        {
            ShowPage();
            Page main = App?.MainPage;
            if (main == null)
                return;
            try { main.Layout(new Rectangle(0, 0, Width, Height)); }
            catch (Exception e) { Console.WriteLine("[host] layout: " + e.Message); }
        }

        public static string Screen => Render();

        static string Render()
        {
            Sync();
            items = new List<Item>();
            var sb = new StringBuilder();
            Page page = CurrentPage;
            sb.AppendLine("==== " + (page?.Title ?? "") + " ====");
            if (dialogs.Count > 0)
            {
                var d = dialogs[0];
                sb.AppendLine("-- " + d.Title);
                if (!string.IsNullOrEmpty(d.Message))
                    sb.AppendLine(Shorten(d.Message, 600));
                foreach (var b in d.Buttons)
                    Add(sb, b.text, () => Answer(d, b.answer));
            }
            else if (page != null)
            {
                Load(page);
                var lines = new List<string>();
                Walk(page, lines);
                foreach (var l in lines.Where((l, i) => l != "" && (i == 0 || l != lines[i - 1])))
                    sb.AppendLine(l);
            }
            foreach (var n in notifications.ToList())
                Add(sb, "(notification) " + n.text, () => { notifications.Remove(n); n.tap(); });
            sb.Append("----");
            return sb.ToString();
        }

        static void Add(StringBuilder sb, string text, Action tap) => sb.AppendLine(Add(text, tap));

        static string Add(string text, Action tap = null, Action<string> type = null)
        {
            items.Add(new Item { Text = text, Tap = tap, Type = type });
            return "[" + items.Count + "] " + text;
        }

        static string Show(string text)
        {
            if (string.IsNullOrWhiteSpace(text))
                return "";
            var sb = new StringBuilder();
            foreach (char c in text)
            {
                // Characters of the private use area, where icon fonts keep their glyphs, print as
                // <name> from IconNames, or as <hex code> when no name is known, where a phone
                // draws the glyph itself.
                if (c >= '\ue000' && c <= '\uf8ff')
                    sb.Append("<" + (IconNames.TryGetValue(c.ToString(), out var name) ? name : ((int)c).ToString("x")) + ">");
                else
                    sb.Append(c);
            }
            return Regex.Replace(sb.ToString(), @"\s*[\r\n]+\s*", " | ").Trim();
        }

        static string Shorten(string text, int max) => text.Length > max ? text.Substring(0, max) + "..." : text;

        static bool Shown(Element e) => !(e is VisualElement v) || (v.IsVisible && v.Opacity > 0.05);

        static bool IsOverlay(View v) => v is Button b && v.IsEnabled && !v.InputTransparent && (string.IsNullOrEmpty(b.Text) || b.TextColor.A == 0);

        /// <summary>
        /// Which earlier siblings a button on top of them covers: the same grid cell, or all of
        /// them for a button that fills an absolute layout.
        /// </summary>
        static List<View> Covered(Layout<View> layout, View button)
        {
            // A phone passes a tap on a transparent or textless button straight to that button;
            // here such a button is listed under the text of the earlier siblings it sits on, and
            // those siblings are not listed alone.
            var before = layout.Children.TakeWhile(c => c != button);
            if (layout is Grid)
                return before.Where(c => Grid.GetRow(c) == Grid.GetRow(button) && Grid.GetColumn(c) == Grid.GetColumn(button)).ToList();
            if (layout is AbsoluteLayout && AbsoluteLayout.GetLayoutBounds(button) == new Rectangle(0, 0, 1, 1) && AbsoluteLayout.GetLayoutFlags(button) == AbsoluteLayoutFlags.All)
                return before.ToList();
            return new List<View>();
        }

        static string Caption(IEnumerable<Element> elements)
        {
            var lines = new List<string>();
            var keep = items;
            items = new List<Item>();
            foreach (var e in elements)
                Walk(e, lines);
            items = keep;
            return Shorten(string.Join(" / ", lines.Select(l => Regex.Replace(l, @"^\[\d+\] ", "")).Where(l => l != "").Distinct()), 160);
        }

        static void Tap(Button b)
        {
            IButtonController c = b;
            c.SendPressed();
            c.SendReleased();
            c.SendClicked();
        }

        static void Walk(Element e, List<string> lines)
        {
            if (!Shown(e))
                return;
            var taps = (e as View)?.GestureRecognizers.OfType<TapGestureRecognizer>().ToList() ?? new List<TapGestureRecognizer>();
            if (taps.Count > 0 && !(e as View).InputTransparent && captioned.Add(e))
            {
                var v = (View)e;
                string caption = Caption(new[] { e });
                captioned.Remove(e);
                lines.Add(Add(caption + " (tap)", () => taps.ForEach(t => t.SendTapped(v))));
                if (!(e is Layout))
                    return;
            }
            switch (e)
            {
                case WebView web:
                    lines.Add(Add("(web) " + Browse(web), null, url => web.Source = new UrlWebViewSource { Url = url }));
                    return;
                case SKCanvasView canvas:
                    // A canvas shows only the colour of the centre pixel of its Snapshot, and
                    // nothing when that pixel is transparent or there is no snapshot; a phone
                    // shows the whole drawing.
                    var s = canvas.Snapshot;
                    if (s != null)
                        using (var bitmap = SKBitmap.FromImage(s))
                        {
                            var c = bitmap.GetPixel(bitmap.Width / 2, bitmap.Height / 2);
                            if (c.Alpha > 0)
                                lines.Add("(picture #" + c.Red.ToString("x2") + c.Green.ToString("x2") + c.Blue.ToString("x2") + ")");
                        }
                    return;
                case InputView input:
                    string text = (input as Entry)?.Text ?? (input as Editor)?.Text ?? (input as SearchBar)?.Text;
                    string hint = (input as Entry)?.Placeholder ?? (input as SearchBar)?.Placeholder;
                    // Typed text replaces the whole text in one step and Completed, or the search,
                    // is raised at once, whereas a phone's keyboard changes Text per keystroke and
                    // raises Completed only when return is pressed.
                    lines.Add(Add("___" + Show(text) + "___" + (string.IsNullOrEmpty(hint) ? "" : " (" + hint + ")"), null, typed =>
                    {
                        if (input is Entry en) { en.Text = typed; ((IEntryController)en).SendCompleted(); }
                        else if (input is Editor ed) { ed.Text = Native(typed); ((IEditorController)ed).SendCompleted(); }
                        else if (input is SearchBar sb) { sb.Text = typed; sb.OnSearchButtonPressed(); }
                    }));
                    return;
                case Switch sw:
                    lines.Add(sw.IsEnabled ? Add("(switch " + (sw.IsToggled ? "on" : "off") + ")", () => sw.IsToggled = !sw.IsToggled) : "(switch " + (sw.IsToggled ? "on" : "off") + ", disabled)");
                    return;
                case Button button:
                    string caption = Show(button.Text);
                    lines.Add(button.IsEnabled ? Add(caption == "" ? "(button)" : caption, () => Tap(button)) : "(" + caption + ", disabled)");
                    return;
                case Label label:
                    lines.Add(Shorten(Show(label.FormattedText?.ToString() ?? label.Text), 300));
                    return;
                case ListView list:
                    ListRows(list, lines);
                    return;
                case CollectionView collection:
                    ListRows(collection, lines);
                    return;
                case CarouselViewControl carousel:
                    lines.Add(Add("(carousel " + (carousel.Position + 1) + " of " + carousel.Count + ", type a number to swipe)", null, n => carousel.Position = int.Parse(n) - 1));
                    break;
                case Layout<View> layout:
                    var covered = new HashSet<View>();
                    var captions = new Dictionary<View, List<View>>();
                    foreach (var child in layout.Children.Where(c => Shown(c) && IsOverlay(c)))
                    {
                        captions[child] = Covered(layout, child).Where(c => !covered.Contains(c)).ToList();
                        covered.UnionWith(captions[child]);
                    }
                    foreach (var child in layout.Children)
                    {
                        if (covered.Contains(child) || !Shown(child))
                            continue;
                        if (captions.TryGetValue(child, out var under))
                        {
                            var b = (Button)child;
                            string c = Caption(under);
                            lines.Add(Add(c == "" ? (Show(b.Text) == "" ? "(button)" : Show(b.Text)) : c, () => Tap(b)));
                        }
                        else
                            Walk(child, lines);
                    }
                    return;
            }
            foreach (var child in ((IElementController)e).LogicalChildren.ToList())
                Walk(child, lines);
        }

        /// <summary>
        /// Every web view of the page loads its source, shown or not, as a phone's would: it asks
        /// the page first (Navigating, which may cancel) and then reports the load (Navigated).
        /// The native text boxes give back their text as the platform keeps it.
        /// </summary>
        static void Load(Element e)
        {
            foreach (var child in ((IElementController)e).LogicalChildren.ToList())
                Load(child);
            if (e is Editor editor && editor.Text != Native(editor.Text))
                editor.Text = Native(editor.Text);
            if (!(e is WebView web) || !(web.Source is UrlWebViewSource))
                return;
            string url = ((UrlWebViewSource)web.Source).Url;
            seen.TryGetValue(web, out var loaded);
            if (url != null && url != (string)loaded)
            {
                var args = new WebNavigatingEventArgs(WebNavigationEvent.NewPage, web.Source, url);
                web.SendNavigating(args);
                if (args.Cancel)
                {
                    web.Source = loaded == null ? null : new UrlWebViewSource { Url = (string)loaded };
                    return;
                }
                seen.AddOrUpdate(web, url);
                web.SendNavigated(new WebNavigatedEventArgs(WebNavigationEvent.NewPage, web.Source, url, WebNavigationResult.Success));
            }
        }

        /// <summary>
        /// A UWP text box keeps its line breaks as \r.
        /// </summary>
        static string Native(string text) => Device.RuntimePlatform == Device.UWP ? text?.Replace("\r\n", "\r").Replace('\n', '\r') : text;

        static string Browse(WebView web)
        {
            if (web.Source is HtmlWebViewSource html)
                return Show(Regex.Replace(Regex.Replace(html.Html ?? "", "<br>", "\n"), "<[^>]+>", "").Replace("&nbsp;", " "));
            return (web.Source as UrlWebViewSource)?.Url ?? "";
        }

        /// <summary>
        /// The rows of a list: eight at first, eight more for each tap on "more", as a user scrolls.
        /// A row that comes into view is reported to the list.
        /// </summary>
        static void ListRows(View view, List<string> lines)
        {
            var list = view as ListView;
            // Only a ListView's header and footer are walked; a CollectionView's Header, Footer
            // and EmptyView, which a phone shows, are left out, and its grouping is not expanded.
            if (list?.Header is View header)
                Walk(header, lines);
            var state = lists.GetOrCreateValue(view);
            var source = (list?.ItemsSource ?? (view as CollectionView)?.ItemsSource)?.Cast<object>().ToList() ?? new List<object>();
            var rows = new List<(object item, DataTemplate template)>();
            foreach (var item in source)
            {
                if (list != null && list.IsGroupingEnabled)
                {
                    rows.Add((item, list.GroupHeaderTemplate));
                    rows.AddRange(((IEnumerable)item).Cast<object>().Select(i => (i, list.ItemTemplate)));
                }
                else
                    rows.Add((item, list?.ItemTemplate ?? (view as CollectionView).ItemTemplate));
            }
            int count = 0;
            foreach (var (item, template) in rows.Take(state.Shown))
            {
                // Row views are cached per item and never recycled, so each row keeps its view and
                // state across renders; a ListView with RecycleElement on a phone reuses cells.
                if (!state.Views.TryGetValue(item, out var row))
                {
                    var t = template is DataTemplateSelector selector ? selector.SelectTemplate(item, view) : template;
                    row = t?.CreateContent() ?? new TextCell { Text = item.ToString() };
                    ((BindableObject)row).BindingContext = item;
                    ((Element)row).Parent = view;
                    state.Views[item] = row;
                    // Only a ListView hears that a row appears, once per item when its view is
                    // first made; it never gets ItemDisappearing, and a CollectionView gets none
                    // of its scroll events, as it would on a phone.
                    if (row is Cell newCell && list != null && !(list.IsGroupingEnabled && template == list.GroupHeaderTemplate))
                        list.SendCellAppearing(newCell);
                }
                if (row is ViewCell vc)
                    Walk(vc.View, lines);
                else if (row is TextCell tc)
                    lines.Add(Show(tc.Text + " " + tc.Detail));
                else if (row is View v)
                    Walk(v, lines);
                count++;
            }
            if (rows.Count > count)
                lines.Add(Add("(" + (rows.Count - count) + " more)", () => state.Shown += 8));
            if (list?.Footer is View footer)
                Walk(footer, lines);
        }

        class ScreenInfo : Xamarin.Forms.Internals.DeviceInfo
        {
            public override Size PixelScreenSize => new Size(Xamarin.Essentials.DeviceDisplay.MainDisplayInfo.Width, Xamarin.Essentials.DeviceDisplay.MainDisplayInfo.Height);
            public override Size ScaledScreenSize => new Size(Width, Height);
            public override double ScalingFactor => Xamarin.Essentials.DeviceDisplay.MainDisplayInfo.Density;
        }
    }
}
