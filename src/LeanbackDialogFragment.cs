/*
 * Dialog fragment built from a title and a description. Its view overrides defer to
 * DialogFragment, and the one-argument Show displays it without the caller having to supply a tag.
 */
using Android.OS;
using Android.Views;
using AndroidX.Fragment.App;

namespace FenbeVio
{
    public class LeanbackDialogFragment : DialogFragment
    {
        private readonly string _title;
        private readonly string _description;

        public LeanbackDialogFragment(string title, string description)
        {
            _title = title;
            _description = description;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            return base.OnCreateView(inflater, container, savedInstanceState);
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);
        }

        public void Show(FragmentManager manager)
        {
            // The tag is passed as an empty string, so callers need only the fragment manager.
            Show(manager, "");
        }
    }
}
