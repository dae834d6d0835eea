/*
 * Leanback details fragment whose overrides pass straight through to DetailsSupportFragment. It
 * therefore shows the base details screen with no rows or adapter of its own.
 */
using Android.OS;
using AndroidX.Core.Content;
using AndroidX.Fragment.App;
using AndroidX.Leanback.App;
using AndroidX.Leanback.Widget;
using Java.Lang;
using Exception = Java.Lang.Exception;
using Object = Java.Lang.Object;
using View = Android.Views.View;

namespace FenbeVio
{
    public class DetailFragment : DetailsSupportFragment
    {
        private void SetupAdapter()
        {
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);
        }
    }
}
