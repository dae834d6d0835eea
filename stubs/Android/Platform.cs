// Stand-in for the smaller parts of the Android SDK, the Java runtime's bindings and Xamarin.Essentials'
// Android part (not their code): only what FenbeVio calls, done plainly.
using System;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using AndroidStub;

namespace Android.OS
{
    public class Bundle : Java.Lang.Object
    {
    }

    public enum BuildVersionCodes
    {
        Tiramisu = 33,
    }

    public static class Build
    {
        public static class VERSION
        {
            public static BuildVersionCodes SdkInt => (BuildVersionCodes)Device.ApiLevel;
        }
    }
}

namespace Android.Net
{
    public class Uri : Java.Lang.Object
    {
        private readonly string _text;

        private Uri(string text) => _text = text;

        public static Uri Parse(string uriString) => new(uriString);

        public override string ToString() => _text;
    }
}

namespace Android.Util
{
    /// <summary>Logcat is the standard error stream.</summary>
    public static class Log
    {
        public static void Error(string tag, string msg) => Console.Error.WriteLine($"E {tag}: {msg}");
    }

    public enum Base64Flags
    {
        Default = 0,
    }

    public static class Base64
    {
        public static byte[] Decode(string str, Base64Flags flags) => Convert.FromBase64String(str);
    }
}

namespace Android.Widget
{
    public enum ToastLength
    {
        Short = 0,
    }

    public class Toast : Java.Lang.Object
    {
        private readonly string _text;

        private Toast(string text) => _text = text;

        public static Toast MakeText(Context context, string text, ToastLength duration) => new(text);

        public void Show() => Device.Show($"Toast: {_text}");
    }
}

namespace Android.Runtime
{
    public enum JniHandleOwnership
    {
        DoNotTransfer = 0,
    }

    [AttributeUsage(AttributeTargets.Parameter | AttributeTargets.ReturnValue)]
    public sealed class GeneratedEnumAttribute : Attribute
    {
    }

    public static class ResourceIdManager
    {
        /// <summary>Remaps a library's ids into the app's; the app's own ids need none.</summary>
        public static void UpdateIdValues()
        {
        }
    }
}

namespace Java.Lang
{
    public class Object : IDisposable
    {
        /// <summary>
        /// Does nothing, where the Xamarin binding's Dispose releases the object's Java reference.
        /// </summary>
        public void Dispose()
        {
        }
    }

    public class Exception : System.Exception
    {
        public Exception(string message) : base(message)
        {
        }
    }

    public interface IRunnable
    {
        void Run();
    }

    public class Runnable : Object, IRunnable
    {
        private readonly Action _action;

        public Runnable(Action action) => _action = action;

        public void Run() => _action();
    }
}

namespace Java.Util.Concurrent
{
    public interface IExecutor
    {
        void Execute(Java.Lang.IRunnable command);
    }
}

namespace Java.IO
{
    public class File : Java.Lang.Object
    {
        public File(string path) => Path = path;

        public string Path { get; }
    }
}

namespace Xamarin.Essentials
{
    /// <summary>Essentials keeps the activity for its own APIs, none of which FenbeVio uses.</summary>
    public static class Platform
    {
        public static void Init(Activity activity, Bundle bundle)
        {
        }

        public static void OnRequestPermissionsResult(int requestCode, string[] permissions, Permission[] grantResults)
        {
        }
    }
}
