// The phone's screen: reads the visible page of the running Xamarin.Forms app (on the main thread) into text lines,
// and keeps what each line shows as a target for the commands (tap, type, toggle, pick, scan).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using Android.App;
using Android.Widget;
using AndroidHUD;
using CarouselView.FormsPlugin.Abstractions;
using Syncfusion.SfChart.XForms;
using Xamarin.Forms;
using Xamarin.Forms.GoogleMaps;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Platform.Android;
using ZXing.Net.Mobile.Forms;
using Application = Xamarin.Forms.Application;
using Map = Xamarin.Forms.GoogleMaps.Map;

namespace Phone
{
    class Target
    {
        public string Name;
        public readonly List<string> Texts = new List<string>();
        public object Key;
        public Action Tap;
        public Action<string> Type;
        public Action Toggle;
        public ListView List;
        public ZXingScannerView Scanner;
    }

    class ScreenReader
    {
        readonly Dictionary<object, string> names = new Dictionary<object, string>(ReferenceEqualityComparer.Instance);

        public readonly List<string> Lines = new List<string>();
        public readonly List<Target> Targets = new List<Target>();

        // The pages on screen, from the main page down to the one the user sees.
        public readonly List<Page> Chain = new List<Page>();

        public static ScreenReader Read(Application app)
        {
            var reader = new ScreenReader();
            reader.ReadApp(app);
            return reader;
        }

        public static Page VisiblePage(Page page, List<Page> chain)
        {
            while (page != null)
            {
                chain?.Add(page);
                // An open menu replaces the detail page entirely in this reader, unlike an Android
                // phone, where the master slides over the detail and the detail stays partly
                // visible behind it.
                if (page is MasterDetailPage masterDetail)
                    page = masterDetail.IsPresented ? masterDetail.Master : masterDetail.Detail;
                else if (page is NavigationPage navigation)
                    page = navigation.CurrentPage;
                else if (page is TabbedPage tabbed)
                    page = tabbed.CurrentPage;
                else
                    return page;
            }
            return null;
        }

        void ReadApp(Application app)
        {
            var root = app?.MainPage;
            if (root != null && root.Navigation.ModalStack.Count > 0)
                root = root.Navigation.ModalStack.Last();
            var page = VisiblePage(root, Chain);
            if (page != null)
            {
                CollectNames(page);
                Lines.Add("=== " + page.Title + " ===");
                ReadToolbar();
                Walk(page);
            }
            else
            {
                Lines.Add("=== ===");
            }
            foreach (var dialog in Dialog.Shown.OfType<AlertDialog>())
            {
                Lines.Add("dialog: " + dialog.Title + " | " + dialog.Message + " | " + string.Join(" ", dialog.Choices.Select(c => "[" + c + "]")));
                if (dialog.View is EditText field)
                    Lines.Add("dialog entry: " + field.Text);
            }
            if (AndHUD.Shared.IsShowing)
                Lines.Add(("hud: " + AndHUD.Shared.Status).TrimEnd());
            foreach (var notification in NotificationManager.Posted)
                Lines.Add("notification: " + notification.Title + " | " + notification.Text);
            foreach (var uri in PhonePlatform.TakeOpenedUris())
                Lines.Add("opened: " + uri);
            if (PhonePlatform.HasQuit)
                Lines.Add("app closed");
        }

        // x:Name fields (and other fields) of the pages on screen, then their XAML name scopes.
        void CollectNames(Page page)
        {
            foreach (var owner in Chain.AsEnumerable().Reverse())
            {
                for (var type = owner.GetType(); type != null && type.Assembly != typeof(Page).Assembly; type = type.BaseType)
                {
                    foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (field.GetValue(owner) is Element element && !names.ContainsKey(element))
                            names[element] = field.Name.StartsWith("<") ? field.Name.Substring(1, field.Name.IndexOf('>') - 1) : field.Name;
                    }
                }
                var scope = NameScope.GetNameScope(owner) as NameScope;
                var values = scope == null ? null : typeof(NameScope).GetField("_values", BindingFlags.Instance | BindingFlags.NonPublic)?.GetValue(scope) as IDictionary;
                if (values == null)
                    continue;
                foreach (DictionaryEntry entry in values)
                {
                    if (!names.ContainsKey(entry.Key))
                        names[entry.Key] = (string)entry.Value;
                }
            }
        }

        string NameOf(object element)
        {
            string name;
            return element != null && names.TryGetValue(element, out name) ? name : null;
        }

        void ReadToolbar()
        {
            var items = Chain.SelectMany(p => p.ToolbarItems).ToList();
            if (items.Count == 0)
                return;
            var texts = new List<string>();
            foreach (var item in items)
            {
                var text = string.IsNullOrEmpty(item.Text) ? ImageName(item.IconImageSource) : item.Text;
                texts.Add("[" + text + "]");
                var target = Add(item, text);
                target.Tap = ((IMenuItemController)item).Activate;
            }
            Lines.Add("toolbar: " + string.Join(" ", texts));
        }

        Target Add(object key, params string[] texts)
        {
            var target = new Target { Key = key, Name = NameOf(key) };
            target.Texts.AddRange(texts.Where(t => !string.IsNullOrEmpty(t)));
            Targets.Add(target);
            return target;
        }

        void Walk(Element element)
        {
            if (element is VisualElement visual && !visual.IsVisible)
                return;
            var name = NameOf(element);
            var label = name == null ? "" : " " + name;
            switch (element)
            {
                case Label labelView:
                    var value = Flat(labelView.Text ?? labelView.FormattedText?.ToString());
                    if (!string.IsNullOrEmpty(value))
                        Lines.Add(value);
                    Tappable(Add(labelView, value), labelView);
                    return;
                case Button button:
                    var caption = string.IsNullOrEmpty(button.Text) ? ImageName(button.ImageSource) : button.Text;
                    Lines.Add("[" + caption + "]" + (button.IsEnabled ? "" : " (disabled)"));
                    var clickable = Add(button, caption);
                    if (button.IsEnabled)
                        clickable.Tap = ((IButtonController)button).SendClicked;
                    return;
                case Entry entry:
                    ReadInput(entry, label, entry.Text, entry.Placeholder, t => entry.Text = t);
                    return;
                case SearchBar search:
                    ReadInput(search, label, search.Text, search.Placeholder, t => search.Text = t);
                    return;
                case Editor editor:
                    ReadInput(editor, label, editor.Text, editor.Placeholder, t => editor.Text = t);
                    return;
                case Switch toggle:
                    Lines.Add("switch" + label + ": " + (toggle.IsToggled ? "on" : "off"));
                    var switchTarget = Add(toggle);
                    switchTarget.Toggle = () => toggle.IsToggled = !toggle.IsToggled;
                    switchTarget.Tap = switchTarget.Toggle;
                    return;
                case ZXingBarcodeImageView qr:
                    Lines.Add("qr: " + qr.BarcodeValue);
                    Tappable(Add(qr, qr.BarcodeValue), qr);
                    return;
                case Image image:
                    var source = ImageName(image.Source);
                    if (source != null)
                        Lines.Add("image: " + source);
                    Tappable(Add(image, source), image);
                    return;
                case ZXingScannerView scanner:
                    Lines.Add("camera: " + (scanner.IsScanning && scanner.IsAnalyzing ? "scanning" : "paused"));
                    Add(scanner).Scanner = scanner;
                    return;
                case ListView list:
                    ReadList(list, label);
                    return;
                case Map map:
                    ReadMap(map, label);
                    return;
                case SfChart chart:
                    ReadChart(chart, label);
                    return;
                case CarouselViewControl carousel:
                    ReadCarousel(carousel, label);
                    return;
                case WebView web:
                    Lines.Add("web: " + ((web.Source as UrlWebViewSource)?.Url ?? "html"));
                    return;
                case ActivityIndicator indicator:
                    if (indicator.IsRunning)
                        Lines.Add("spinner");
                    return;
            }
            if (name != null)
                Tappable(Add(element), element);
            foreach (var child in ((IElementController)element).LogicalChildren.ToList())
                Walk(child);
        }

        void ReadInput(View input, string label, string text, string placeholder, Action<string> type)
        {
            Lines.Add("entry" + label + ": " + (string.IsNullOrEmpty(text) ? (string.IsNullOrEmpty(placeholder) ? "" : "[" + placeholder + "]") : text));
            var target = Add(input, placeholder, text);
            target.Type = type;
            Tappable(target, input);
        }

        // A tap on a view runs the tap gestures of the view or of the nearest layout around it that has some.
        static void Tappable(Target target, Element element)
        {
            for (var e = element; e != null && !(e is Page); e = e.Parent)
            {
                var taps = (e as View)?.GestureRecognizers.OfType<TapGestureRecognizer>().ToList();
                if (taps == null || taps.Count == 0)
                    continue;
                var view = (View)e;
                target.Key = view;
                target.Tap = () =>
                {
                    foreach (var tap in taps)
                        tap.SendTapped(view);
                };
                return;
            }
        }

        void ReadList(ListView list, string label)
        {
            Lines.Add("list" + label + ":");
            Add(list).List = list;
            if (list.Header is View header)
                Walk(header);
            var cells = ((ITemplatedItemsView<Cell>)list).TemplatedItems;
            for (var i = 0; i < cells.Count; i++)
            {
                var cell = cells[i];
                var texts = CellTexts(cell);
                var row = string.Join(" | ", texts);
                Lines.Add("  " + (i + 1) + ". " + row);
                var index = i;
                var target = Add(Tuple.Create(list, i), texts.Concat(new[] { row }).ToArray());
                target.Tap = () => list.NotifyRowTapped(index, cell);
            }
            if (list.Footer is View footer)
                Walk(footer);
        }

        void ReadCarousel(CarouselViewControl carousel, string label)
        {
            Lines.Add("carousel" + label + ":");
            var i = 0;
            // Every item is listed here, each with new content from the template, unlike
            // CarouselViewControl, which shows one item at a time, the one at its Position.
            foreach (var item in carousel.ItemsSource ?? new object[0])
            {
                var content = item is View ? item : carousel.ItemTemplate?.CreateContent();
                if (content is BindableObject bindable && content != item)
                    bindable.BindingContext = item;
                var texts = content is Cell cell ? CellTexts(cell) : content is View view ? ViewTexts(view, true) : new List<string> { item?.ToString() };
                Lines.Add("  " + (++i) + ". " + string.Join(" | ", texts));
            }
        }

        static List<string> CellTexts(Cell cell)
        {
            switch (cell)
            {
                case ViewCell viewCell:
                    return ViewTexts(viewCell.View);
                case TextCell textCell:
                    return new[] { textCell.Text, textCell.Detail }.Where(t => !string.IsNullOrEmpty(t)).ToList();
                case SwitchCell switchCell:
                    return new List<string> { switchCell.Text, switchCell.On ? "on" : "off" };
                case EntryCell entryCell:
                    return new List<string> { entryCell.Label, entryCell.Text };
            }
            return new List<string>();
        }

        // The texts a cell's view shows: its labels and buttons, in order.
        static List<string> ViewTexts(Element element, bool images = false)
        {
            var texts = new List<string>();
            if (element is VisualElement visual && !visual.IsVisible)
                return texts;
            if (element is Image image && images)
                texts.Add("image: " + ImageName(image.Source));
            else if (element is Label label)
                texts.Add(Flat(label.Text ?? label.FormattedText?.ToString()));
            else if (element is Button button)
                texts.Add("[" + button.Text + "]");
            else if (element != null)
            {
                foreach (var child in ((IElementController)element).LogicalChildren)
                    texts.AddRange(ViewTexts(child, images));
            }
            return texts.Where(t => !string.IsNullOrEmpty(t)).ToList();
        }

        void ReadMap(Map map, string label)
        {
            var region = map.Region == null ? "no region" : string.Format(CultureInfo.InvariantCulture, "region {0:0.00000},{1:0.00000} radius {2:0} m",
                map.Region.Center.Latitude, map.Region.Center.Longitude, map.Region.Radius.Meters);
            Lines.Add("map" + label + ": " + region);
            Add(map).Tap = map.SendMapClicked;
            foreach (var pin in map.Pins.ToList())
            {
                Lines.Add(string.Format(CultureInfo.InvariantCulture, "  pin: {0} | {1} @ {2:0.00000},{3:0.00000}",
                    pin.Label, pin.Address, pin.Position.Latitude, pin.Position.Longitude));
                Add(pin, pin.Label).Tap = () => map.SendPinClicked(pin);
            }
        }

        void ReadChart(SfChart chart, string label)
        {
            Lines.Add("chart" + label + ":");
            Add(chart);
            foreach (var series in chart.Series)
            {
                var points = new List<string>();
                foreach (var item in series.ItemsSource ?? new object[0])
                    points.Add(Value(item, series.XBindingPath) + "=" + Value(item, series.YBindingPath));
                Lines.Add("  series: " + string.Join(", ", points));
            }
        }

        static string Value(object item, string path)
        {
            var value = path == null ? item : item?.GetType().GetProperty(path)?.GetValue(item);
            if (value is DateTime date)
                return date.TimeOfDay == TimeSpan.Zero ? date.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture) : date.ToString("yyyy-MM-dd HH:mm", CultureInfo.InvariantCulture);
            return Convert.ToString(value, CultureInfo.InvariantCulture);
        }

        static string ImageName(ImageSource source)
        {
            switch (source)
            {
                case FileImageSource file:
                    return file.File;
                case UriImageSource uri:
                    return uri.Uri?.ToString();
                case FontImageSource font:
                    return font.Glyph;
                case null:
                    return null;
            }
            return "image";
        }

        static string Flat(string text)
        {
            return text?.Replace("\r\n", "\n").Replace("\n", " / ");
        }
    }
}
