// Stand-in for the Android device (not Android's code): the host's side of it. It starts the
// activity registered for a launcher, runs the one UI thread, shows the screen on standard output,
// finds the app's resources and takes the user's input (a card click, the search button, a dialog
// button, a player's result).
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Threading;
using Android.App;
using Android.Content;
using AndroidX.Fragment.App;
using AndroidX.Leanback.App;

namespace AndroidStub
{
    public static class Device
    {
        private static readonly BlockingCollection<Action> Queue = new();
        private static readonly Thread UiThread = new(Loop) { IsBackground = true, Name = "main" };
        private static readonly List<string> Shown = new();
        private static Activity _waiting;
        private static int _requestCode;

        /// <summary>Build.VERSION.SdkInt.</summary>
        public static int ApiLevel = 34;

        /// <summary>Packages of the other apps on the device: none unless the host names them.</summary>
        public static readonly HashSet<string> Installed = new();

        /// <summary>The browse screen as it was last drawn.</summary>
        public static string Screen { get; private set; } = "";

        /// <summary>The last intent an app started, with its request code.</summary>
        public static (Intent Intent, int RequestCode) Started { get; private set; }

        public static Activity Foreground { get; private set; }

        internal static Assembly App;
        internal static AlertDialog Dialog;

        static Device() => UiThread.Start();

        /// <summary>Every line the screen has shown.</summary>
        public static string[] Lines
        {
            get { lock (Shown) return Shown.ToArray(); }
        }

        /// <summary>What a launcher does: starts the app's activity whose intent filter has MAIN and the category.</summary>
        public static Activity Launch(Assembly app, string category)
        {
            App = app;
            var type = app.GetTypes().Single(t => t.GetCustomAttributes<IntentFilterAttribute>()
                .Any(f => f.Actions.Contains(Intent.ActionMain) && f.Categories?.Contains(category) == true));
            Console.Error.WriteLine($"I ActivityManager: START act={Intent.ActionMain} cat=[{category}] cmp={type.FullName}");
            Run(() =>
            {
                Foreground = (Activity)Activator.CreateInstance(type);
                Foreground.Create();
            });
            return Foreground;
        }

        public static void Click(int row, int column) => Run(() => Browse().Click(row, column));

        public static void Search() => Run(() => Browse().Search());

        /// <summary>Presses the shown dialog's button whose label starts with the text; "cancel" dismisses it.</summary>
        public static void Press(string button) =>
            Run(() => (Dialog ?? throw new InvalidOperationException("No dialog is shown")).Press(button));

        /// <summary>The started app finishes and hands the result back, once, to the activity that asked for it.</summary>
        public static void Return(Result resultCode, Intent data) => Run(() =>
        {
            var activity = _waiting ?? throw new InvalidOperationException("No activity waits for a result");
            _waiting = null;
            activity.Result(_requestCode, resultCode, data);
        });

        /// <summary>Runs the work on the UI thread and waits for it; its exception is the caller's.</summary>
        public static void Run(Action action)
        {
            if (OnUiThread) { action(); return; }
            ExceptionDispatchInfo error = null;
            using var done = new ManualResetEventSlim();
            Post(() =>
            {
                try { action(); }
                catch (Exception e) { error = ExceptionDispatchInfo.Capture(e); }
                finally { done.Set(); }
            });
            done.Wait();
            error?.Throw();
        }

        internal static bool OnUiThread => Thread.CurrentThread == UiThread;

        internal static void Post(Action action) => Queue.Add(action);

        private static void Loop()
        {
            foreach (var action in Queue.GetConsumingEnumerable())
            {
                try { action(); }
                catch (Exception e) { Console.Error.WriteLine($"E AndroidRuntime: FATAL EXCEPTION: main\n{e}"); }
            }
        }

        public static void Show(string text)
        {
            lock (Shown) Shown.Add(text);
            Console.WriteLine(text);
        }

        internal static void Draw(string screen)
        {
            if (screen == Screen) return;
            Screen = screen;
            Show(screen);
        }

        internal static void Start(Activity activity, Intent intent, int requestCode)
        {
            (_waiting, _requestCode, Started) = (activity, requestCode, (intent, requestCode));
            Show($"Start {intent} requestCode={requestCode}");
        }

        private static BrowseSupportFragment Browse() =>
            ((FragmentActivity)Foreground).SupportFragmentManager.Fragments.OfType<BrowseSupportFragment>().First();

        /// <summary>The file under the app's Resources folder for an id of its Resource designer classes.</summary>
        internal static string Resolve(int id)
        {
            var designer = App.GetTypes().First(t => t.Name == "Resource" && t.DeclaringType == null);
            foreach (var kind in designer.GetNestedTypes())
            foreach (var field in kind.GetFields().Where(f => f.IsLiteral && f.GetRawConstantValue() is int value && value == id))
            {
                var folder = Path.Combine(Path.GetDirectoryName(App.Location), "Resources",
                    kind.Name == "Animation" ? "anim" : kind.Name.ToLowerInvariant());
                return Directory.GetFiles(folder, field.Name + ".*").Single();
            }
            throw new FileNotFoundException($"Resource ID #0x{id:x8}");
        }
    }
}
