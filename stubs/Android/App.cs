// Stand-in for Android.App (not Android's code): only what FenbeVio calls, done plainly by AndroidStub.Device.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using AndroidStub;
using AndroidX.Fragment.App;

namespace Android.App
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : Attribute
    {
        public bool Exported { get; set; }
        public bool MainLauncher { get; set; }
        public string Theme { get; set; }
        public ScreenOrientation ScreenOrientation { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class IntentFilterAttribute : Attribute
    {
        public IntentFilterAttribute(string[] actions) => Actions = actions;
        public string[] Actions { get; }
        public string[] Categories { get; set; }
    }

    public enum Result
    {
        Canceled = 0,
        Ok = -1,
    }

    public class Application : Context
    {
        public static Context Context { get; } = new Application();
    }

    public class Activity : Context
    {
        public Window Window { get; } = new();

        protected virtual void OnCreate(Bundle savedInstanceState)
        {
        }

        protected virtual void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
        }

        public virtual void OnRequestPermissionsResult(int requestCode, string[] permissions, Permission[] grantResults)
        {
        }

        internal void Create() => OnCreate(null);

        internal void Result(int requestCode, Result resultCode, Intent data) => OnActivityResult(requestCode, resultCode, data);

        public void RunOnUiThread(Action action)
        {
            if (Device.OnUiThread) action();
            else Device.Post(action);
        }

        /// <summary>Inflates the layout: each fragment element is created by its class name and added.</summary>
        public void SetContentView(int layoutResID)
        {
            XNamespace android = "http://schemas.android.com/apk/res/android";
            foreach (var element in XDocument.Load(Device.Resolve(layoutResID)).Descendants("fragment"))
            {
                var fragment = (Fragment)System.Activator.CreateInstance(Device.App.GetType((string)element.Attribute(android + "name"), true));
                ((FragmentActivity)this).SupportFragmentManager.Add(fragment);
            }
        }

        public void StartActivityForResult(Intent intent, int requestCode)
        {
            // Only the package is checked, so an implicit intent with neither package nor
            // component always throws here, where Android resolves it through intent filters.
            if (!Device.Installed.Contains(intent.Component?.PackageName ?? intent.Package))
                throw new ActivityNotFoundException($"No Activity found to handle {intent}");
            Device.Start(this, intent, requestCode);
        }
    }

    public class AlertDialog : Java.Lang.Object
    {
        private readonly Builder _builder;

        private AlertDialog(Builder builder) => _builder = builder;

        internal void Press(string label)
        {
            var button = _builder.Buttons.FirstOrDefault(b => b.Label.StartsWith(label, StringComparison.OrdinalIgnoreCase));
            if (button.Label == null && label != "cancel") throw new ArgumentException($"No button {label}");
            Device.Dialog = null;
            button.Handler?.Invoke(this, new DialogClickEventArgs(button.Which));
        }

        public class Builder : Java.Lang.Object
        {
            private string _title, _message;
            internal readonly List<(string Label, EventHandler<DialogClickEventArgs> Handler, int Which)> Buttons = new();

            public Builder(Context context)
            {
            }

            public Builder SetTitle(string title) { _title = title; return this; }

            public Builder SetMessage(string message) { _message = message; return this; }

            public Builder SetPositiveButton(string text, EventHandler<DialogClickEventArgs> handler) => Button(text, handler, -1);

            public Builder SetNegativeButton(string text, EventHandler<DialogClickEventArgs> handler) => Button(text, handler, -2);

            public Builder SetNeutralButton(string text, EventHandler<DialogClickEventArgs> handler) => Button(text, handler, -3);

            private Builder Button(string text, EventHandler<DialogClickEventArgs> handler, int which)
            {
                Buttons.Add((text, handler, which));
                return this;
            }

            public AlertDialog Show()
            {
                // Only one dialog is kept, so a second Show replaces the first, where Android can
                // show both.
                Device.Dialog = new AlertDialog(this);
                Device.Show($"[{_title}] {_message}\n   " + string.Join("  ", Buttons.Select(b => $"({b.Label})")));
                return Device.Dialog;
            }
        }
    }
}
