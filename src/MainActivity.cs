/*
 * Leanback launcher entry point. OnCreate prepares shared state in Statics before it inflates the
 * layout: it initialises Essentials, records this activity as Statics.Main, loads saved video
 * positions and starts one HTTP server on port 8888 if none exists yet. Results coming back from
 * external players become stored playback positions keyed by the request code.
 */
using System;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Views;
using AndroidX.Core.Content;
using AndroidX.Fragment.App;
using Xamarin.Essentials;

namespace FenbeVio
{
    [Activity(Exported = true, MainLauncher = true, Theme = "@style/MyUpdateTheme", ScreenOrientation = Android.Content.PM.ScreenOrientation.Landscape)]
    [IntentFilter(new[] { Intent.ActionMain }, Categories = new[] { Intent.CategoryLeanbackLauncher })]
    public class MainActivity : FragmentActivity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            // Fullscreen is requested before base.OnCreate so that the flag applies when the
            // window is first laid out.
            Window?.SetFlags(WindowManagerFlags.Fullscreen, WindowManagerFlags.Fullscreen);
            base.OnCreate(savedInstanceState);

            // Essentials needs this call before any of its APIs run, and the permission override
            // below forwards results to it.
            Platform.Init(this, savedInstanceState);

            // MainFragment uses Statics.Main as the context for its main-thread executor.
            Statics.Main = this;
            Statics.VideoPositions.LoadVideoPosition();

            // The server lives in a static field, so recreating or relaunching the activity does
            // not bind port 8888 twice. MainFragment's constructor subscribes to this server, so
            // it must exist before that fragment is built.
            if (Statics.Server == null)
            {
                Statics.Server = new HttpServerListener("http://*:8888/");
                Statics.Server.StartAsync();
            }

            SetContentView(Resource.Layout.activity_main);
        }

        public void ReattachFragment()
        {
            try
            {
                // The work is posted to the main executor, so the fragment transaction runs on the
                // UI thread whatever thread calls this method.
                var executor = ContextCompat.GetMainExecutor(this);
                executor.Execute(new Java.Lang.Runnable(() =>
                {
                    SupportFragmentManager.BeginTransaction().Attach(SupportFragmentManager.Fragments[0]).Commit();
                }));
            }
            catch (Exception e)
            {
                Statics.Log($"Error on MainAcrivity - ReattachFragment -> {e}");
            }
        }

        protected override void OnActivityResult(int requestCode, Result resultCode, Intent? data)
        {
            base.OnActivityResult(requestCode, resultCode, data);
            try
            {
                // Without an intent there is no position to read, so nothing is written.
                if (data == null) return;
                // The two result actions report differently: one comes with Ok and a long
                // "extra_position", the other with Canceled and an int "position". Request code
                // 12, for example, stores the position under the key "12".
                switch (resultCode)
                {
                    case Result.Ok:

                        if (data.Action == "org.videolan.vlc.player.result")
                            Statics.VideoPositions.WriteVideoPositions(requestCode.ToString(), 
                                data.GetLongExtra("extra_position", 0));
                        break;

                    case Result.Canceled:

                        if (data.Action == "net.gtvbox.vimuhd.result")
                            Statics.VideoPositions.WriteVideoPositions(requestCode.ToString(), 
                                data.GetIntExtra("position", 0));
                        break;
                }
            }
            catch (Exception e)
            {
                Statics.Log("Error on MainActivity - OnActivityResult -> " + e.Message);
            }
        }

        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Permission[] grantResults)
        {
            // Forwarding to Essentials lets its pending permission requests complete.
            Platform.OnRequestPermissionsResult(requestCode, permissions, grantResults);
            base.OnRequestPermissionsResult(requestCode, permissions, grantResults);
        }
    }
}
