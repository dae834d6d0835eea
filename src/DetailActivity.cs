/*
 * Landscape, fullscreen activity that inflates the details layout; it is not exported, so other
 * apps cannot start it.
 */
using Android.App;
using Android.OS;
using Android.Views;
using AndroidX.Fragment.App;

namespace FenbeVio
{
    [Activity(Exported = false, MainLauncher = false, ScreenOrientation = Android.Content.PM.ScreenOrientation.Landscape)]
    public class DetailActivity : FragmentActivity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            // The window flag is set before base.OnCreate and SetContentView, so the window is
            // fullscreen before any content is attached.
            Window?.SetFlags(WindowManagerFlags.Fullscreen, WindowManagerFlags.Fullscreen);
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.activity_details);
        }
    }
}
