// Stand-in for Android.Content (not Android's code): only what FenbeVio calls, done plainly.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Android.Content.Res;
using Android.Graphics.Drawables;
using AndroidStub;

namespace Android.Content
{
    public class Context : Java.Lang.Object
    {
        public Resources Resources => Resources.System;

        /// <summary>The app's files folder: ANDROID_FILES_DIR, else a folder under the temp dir.</summary>
        public Java.IO.File GetExternalFilesDir(string type)
        {
            // A null type throws ArgumentNullException from Path.Combine, where Android returns
            // the root files folder; the folder is always made, where Android may return null when
            // storage is unavailable.
            var folder = Path.Combine(Environment.GetEnvironmentVariable("ANDROID_FILES_DIR")
                                      ?? Path.Combine(Path.GetTempPath(), "android-files"), type);
            Directory.CreateDirectory(folder);
            return new Java.IO.File(folder);
        }
    }

    public class Intent : Java.Lang.Object
    {
        public const string ActionMain = "android.intent.action.MAIN";
        public const string ActionView = "android.intent.action.VIEW";
        public const string CategoryLauncher = "android.intent.category.LAUNCHER";
        public const string CategoryLeanbackLauncher = "android.intent.category.LEANBACK_LAUNCHER";

        private readonly Dictionary<string, object> _extras = new();
        private Android.Net.Uri _data;
        private string _type;

        public Intent(string action) => Action = action;

        public string Action { get; }
        public string Package { get; private set; }
        public ComponentName Component { get; private set; }

        /// <summary>Sets data and type, normalized as Android does: lower-case scheme, type without parameters.</summary>
        public Intent SetDataAndTypeAndNormalize(Android.Net.Uri data, string type)
        {
            var text = data.ToString();
            var colon = text.IndexOf(':');
            _data = Android.Net.Uri.Parse(colon > 0 ? text[..colon].ToLowerInvariant() + text[colon..] : text);
            _type = type.Split(';')[0].Trim().ToLowerInvariant();
            return this;
        }

        public Intent SetPackage(string packageName) { Package = packageName; return this; }

        public Intent SetComponent(ComponentName component) { Component = component; return this; }

        public Intent PutExtra(string name, string value) => Put(name, value);
        public Intent PutExtra(string name, int value) => Put(name, value);
        public Intent PutExtra(string name, long value) => Put(name, value);
        public Intent PutExtra(string name, bool value) => Put(name, value);

        private Intent Put(string name, object value)
        {
            _extras[name] = value;
            return this;
        }

        /// <summary>As on Android, an extra of another type reads as the default.</summary>
        public long GetLongExtra(string name, long defaultValue) =>
            _extras.TryGetValue(name, out var value) && value is long l ? l : defaultValue;

        public int GetIntExtra(string name, int defaultValue) =>
            _extras.TryGetValue(name, out var value) && value is int i ? i : defaultValue;

        /// <summary>
        /// Every extra is written out with its value, where Android writes only "(has extras)".
        /// </summary>
        public override string ToString() =>
            "Intent { act=" + Action + (_data == null ? "" : $" dat={_data}") + (_type == null ? "" : $" typ={_type}")
            + (Package == null ? "" : $" pkg={Package}") + (Component == null ? "" : $" cmp={Component.PackageName}/{Component.ClassName}")
            + " extras={" + string.Join(", ", _extras.Select(e => $"{e.Key}={(e.Value is bool b ? b ? "true" : "false" : e.Value)}")) + "} }";
    }

    public class ComponentName : Java.Lang.Object
    {
        public ComponentName(string pkg, string cls) => (PackageName, ClassName) = (pkg, cls);

        public string PackageName { get; }
        public string ClassName { get; }
    }

    public class ActivityNotFoundException : Java.Lang.Exception
    {
        public ActivityNotFoundException(string message) : base(message)
        {
        }
    }

    public class DialogClickEventArgs : EventArgs
    {
        public DialogClickEventArgs(int which) => Which = which;

        public int Which { get; }
    }
}

namespace Android.Content.PM
{
    public enum ScreenOrientation
    {
        Landscape = 0,
    }

    public enum Permission
    {
        Denied = -1,
        Granted = 0,
    }
}

namespace Android.Content.Res
{
    /// <summary>The app's resources, each id found through the app's Resource designer classes.</summary>
    public class Resources : Java.Lang.Object
    {
        /// <summary>
        /// One instance serves every context and resolves the app's own ids, where Android's system
        /// resources hold only the framework's resources.
        /// </summary>
        public static Resources System { get; } = new();

        public Drawable GetDrawable(int id, Theme theme) => new(Path.GetFileNameWithoutExtension(Device.Resolve(id)));

        public class Theme : Java.Lang.Object
        {
        }
    }
}
