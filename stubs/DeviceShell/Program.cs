// Launcher of the device stand-in: does the host's part (starts the village API replacement on 127.0.0.1,
// points the app at it, boots the app on the device stand-in) and then reads typed commands, a line each.
// Run: bash tools/start.sh [--keep] [--device DIR] [--port N]
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Android.App;
using Android.Support.V4.Widget;
using Android.Views;
using Android.Widget;
using DeviceStandIn;

namespace DeviceShell
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            var output = Console.Out;
            Console.SetOut(Console.Error); // the app's and the SDKs' own console lines are not the screen
            string Option(string name, string fallback) => Array.IndexOf(args, name) is int i && i >= 0 && i + 1 < args.Length ? args[i + 1] : fallback;
            var device = Path.GetFullPath(Option("--device", ".device"));
            if (!args.Contains("--keep") && Directory.Exists(device))
            {
                Directory.Delete(device, true);
            }
            var api = VillageApi.Program.Build(new[] { "--urls", "http://127.0.0.1:" + Option("--port", "0") }, Path.Combine(AppContext.BaseDirectory, "villagedata.json"));
            api.StartAsync().Wait();
            output.WriteLine("device " + Path.GetFileName(device) + " started");
            Shell.Boot(api.Urls.First(), device, output);
            string line;
            while ((line = Console.In.ReadLine()) != null && line.Trim() != "quit")
            {
                Shell.Execute(line, output);
            }
            Device.Stop();
            api.StopAsync().Wait();
        }
    }

    /// <summary>The person at the phone: types commands and reads the screen through the stand-in's public members.</summary>
    public static class Shell
    {
        private static int shownSeen, crashesSeen;
        private static string api, folder;

        /// <summary>Points the app at the API (before the app first reads the two settings), boots it and writes what it showed.</summary>
        public static void Boot(string apiUrl, string deviceFolder, TextWriter output = null)
        {
            api = apiUrl;
            folder = deviceFolder;
            Environment.SetEnvironmentVariable("IXMETOR_API_URL", apiUrl);
            Environment.SetEnvironmentVariable("IXMETOR_LINK_API_URL", apiUrl + "/v1/url");
            shownSeen = crashesSeen = 0;
            Device.Start(typeof(IxmeTor.Android.ApplicationController), deviceFolder);
            Device.RunUntilIdle();
            output?.Write(Plain(Flush(new StringWriter()).ToString()));
        }

        /// <summary>Runs one command line, lets the device run until idle, and writes what it showed.</summary>
        public static void Execute(string line, TextWriter output)
        {
            var buffer = new StringWriter();
            Run(line, buffer);
            output.Write(Plain(buffer.ToString()));
        }

        /// <summary>The API's port and the ids the server makes differ each start: they are not shown.</summary>
        private static string Plain(string text)
        {
            return System.Text.RegularExpressions.Regex.Replace(text.Replace(api, "http://api"), "[0-9a-f]{8}(-[0-9a-f]{4}){3}-[0-9a-f]{12}", "<id>");
        }

        private static void Run(string line, TextWriter output)
        {
            var words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0 || words[0].StartsWith("#"))
            {
                return;
            }
            output.WriteLine("> " + line.Trim());
            string arg = words.Length > 1 ? words[1] : null;
            try
            {
                switch (words[0])
                {
                    case "screen": Device.Run(() => PrintScreen(output)); break;
                    case "tap": Device.Run(() => Tap(Find(arg, words.Length > 2 && int.TryParse(words[2], out int n) ? n : 0), words.Last() == "right")); break;
                    case "item": Device.Run(() => ((ListView)Find(arg)).PerformItemClick(int.Parse(words[2]))); break;
                    case "type": Device.Run(() => ((TextView)Find(arg)).Text = string.Join(" ", words.Skip(2))); break;
                    case "menu": Device.Run(() => Menu(arg)); break;
                    case "back": Device.Back(); break;
                    case "page": Device.Run(() => Page(arg)); break;
                    case "alert": Device.Run(() => { if (arg == "ok") Device.Alerts.Last().PressPositive(); else Device.Alerts.Last().Dismiss(); }); break;
                    case "push": Device.Push(words.Skip(1).Select(w => w.Split('=', 2)).ToDictionary(p => p[0], p => p.Length > 1 ? p[1].Replace('_', ' ').Replace("\\n", "\n") : string.Empty)); break;
                    case "notification": Device.TapNotification(int.Parse(arg)); break;
                    case "banner": Device.Run(() => Xamarin.Controls.AlertCenter.Default.LastTapAction()); break;
                    case "link": Device.OpenLink(arg); break;
                    case "network": Device.SetNetwork(arg == "on"); break;
                    case "wait": break;
                    case "restart": Device.RunUntilIdle(); Device.Stop(); Boot(api, folder, output); return;
                    default: output.WriteLine("unknown command: " + words[0]); return;
                }
            }
            catch (Exception ex)
            {
                output.WriteLine("cannot: " + (ex.InnerException ?? ex).Message);
            }
            Device.RunUntilIdle();
            Flush(output);
        }

        /// <summary>Writes what the device showed since the last call (toasts, alerts, pages, shares) and crashes.</summary>
        private static TextWriter Flush(TextWriter output)
        {
            lock (Device.Shown)
            {
                foreach (var shown in Device.Shown.Skip(shownSeen).Where(s => !s.StartsWith("progress")))
                {
                    output.WriteLine("  " + OneLine(shown));
                }
                shownSeen = Device.Shown.Count;
            }
            foreach (var crash in Device.Crashes.Skip(crashesSeen).ToList())
            {
                output.WriteLine("  CRASH " + crash.GetType().Name + ": " + crash.Message);
            }
            crashesSeen = Device.Crashes.Count;
            return output;
        }

        private static string Name(View view)
        {
            return view.Id == 0 ? null : Device.Resources.NameOf(view.Id);
        }

        /// <summary>The view and all views below it, list headers and rows included.</summary>
        private static IEnumerable<View> Walk(View view)
        {
            var children = view is ListView list ? list.HeaderViews.Concat(list.Rows)
                : view is ViewGroup group ? Enumerable.Range(0, group.ChildCount).Select(group.GetChildAt) : Enumerable.Empty<View>();
            return children.SelectMany(Walk).Prepend(view);
        }

        /// <summary>The visible views, front first: dialogs, then the screen (list rows repeat ids).</summary>
        private static IEnumerable<View> Visible()
        {
            var roots = Device.Dialogs.Select(d => d.Dialog?.ContentView).Reverse().Append(Device.CurrentActivity?.ContentView).Where(v => v != null);
            return roots.SelectMany(Walk).Where(v => v.Visibility == ViewStates.Visible);
        }

        /// <summary>The index-th visible view of that id name.</summary>
        private static View Find(string name, int index = 0)
        {
            return Visible().Where(v => Name(v) == name).ElementAtOrDefault(index) ?? throw new ArgumentException("no view " + name);
        }

        /// <summary>A finger's tap on the view: at its left end, or at its right end (where a clear icon sits).</summary>
        private static void Tap(View view, bool rightEnd)
        {
            view.DispatchTouchEvent(new MotionEvent(MotionEventActions.Up, rightEnd ? view.Width - 1 : 0));
        }

        /// <summary>The person on the page in front cancels it: the page calls the app's FinishPayment("fail", its signup id), as the payment page does.</summary>
        private static void Page(string action)
        {
            if (action != "cancel")
            {
                throw new ArgumentException("a person can only cancel the page");
            }
            var page = Visible().OfType<Android.Webkit.WebView>().FirstOrDefault() ?? throw new ArgumentException("no page");
            var bridge = page.JavascriptInterfaces["Android"];
            bridge.GetType().GetMethod("FinishPayment").Invoke(bridge, new object[] { "fail", page.Url.Split('/').Last() });
        }

        /// <summary>Selects a visible item of the options menu, or the toolbar's up button ("home").</summary>
        private static void Menu(string name)
        {
            var activity = Device.CurrentActivity;
            activity.OnOptionsItemSelected(name == "home" ? new HomeItem()
                : activity.OptionsMenu.Items.First(i => i.IsVisible && Device.Resources.NameOf(i.ItemId) == name));
        }

        private static void PrintScreen(TextWriter output)
        {
            var activity = Device.CurrentActivity;
            if (activity == null)
            {
                output.WriteLine("(no screen: the app is in the background)");
                return;
            }
            output.WriteLine("screen " + activity.GetType().Name);
            var menu = activity.OptionsMenu?.Items.Where(i => i.IsVisible).Select(i => Device.Resources.NameOf(i.ItemId));
            if (menu?.Any() == true)
            {
                output.WriteLine("  menu: " + string.Join(", ", menu));
            }
            PrintView(activity.ContentView, output);
            foreach (var dialog in Device.Dialogs.Where(d => d.Dialog?.ContentView != null))
            {
                output.WriteLine("dialog " + dialog.GetType().Name);
                PrintView(dialog.Dialog.ContentView, output);
            }
            foreach (var alert in Device.Alerts)
            {
                output.WriteLine("alert: " + (alert.Title != null ? alert.Title + " - " : string.Empty) + OneLine(alert.Message ?? string.Empty) + " [" + alert.PositiveText + "]");
            }
            lock (Device.Notifications)
            {
                output.Write(string.Concat(Device.Notifications.Select((n, i) => "notification " + i + ": " + OneLine(n.Title + " - " + n.Text) + "\n")));
            }
        }

        private static void PrintView(View view, TextWriter output)
        {
            if (view == null || view.Visibility != ViewStates.Visible)
            {
                return;
            }
            var list = view as ListView;
            if (list != null)
            {
                var drawer = list.Parent as DrawerLayout;
                bool closed = drawer != null && !drawer.IsDrawerOpen(list);
                output.WriteLine("  list " + Name(list) + (drawer == null ? string.Empty : closed ? " (drawer closed)" : " (drawer open)"));
                var rows = list.HeaderViews.Concat(list.Rows).ToList();
                for (int i = 0; i < rows.Count && !closed; i++)
                {
                    output.WriteLine("    [" + i + "] " + string.Join(" | ", Walk(rows[i]).Where(v => State(v) != null).Select(v => (Name(v) ?? "-") + ": " + State(v))));
                }
                return;
            }
            var state = State(view);
            if (state != null)
            {
                output.WriteLine("  " + (Name(view) ?? "-") + ": " + state);
            }
            if (view is Android.Webkit.WebView web)
            {
                output.WriteLine("  " + Name(web) + ": page " + web.Url);
                return;
            }
            var group = view as ViewGroup;
            for (int i = 0; group != null && i < group.ChildCount; i++)
            {
                PrintView(group.GetChildAt(i), output);
            }
        }

        /// <summary>What a visible view shows: its text, checked state and error flag; null when nothing.</summary>
        private static string State(View view)
        {
            if (view.Visibility != ViewStates.Visible || !(view is TextView text))
            {
                return null;
            }
            var state = text.Text.Length > 0 || view is EditText ? "\"" + OneLine(text.Text) + "\"" : view is Button ? "(button)" : null;
            state += view is CompoundButton check ? (check.Checked ? " [on]" : " [off]") : null;
            state += text.Error != null ? " error \"" + text.Error + "\"" : null;
            return state == string.Empty ? null : state;
        }

        private static string OneLine(string text)
        {
            return text.Replace("\r", string.Empty).Replace("\n", "\\n");
        }

        /// <summary>The toolbar's up button, as the framework's Home menu item.</summary>
        private class HomeItem : IMenuItem
        {
            public int ItemId => global::Android.Resource.Id.Home;
            public string Title => "home";
            public bool IsVisible => true;
            public View ActionView => null;
            public IMenuItem SetVisible(bool visible) => this;
        }
    }
}
